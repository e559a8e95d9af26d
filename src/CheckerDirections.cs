/// <summary>
/// Two directions, Left and Right, with the values 0 and 1.
/// </summary>
public enum CheckerDirections
{
    Left,
    Right
}
