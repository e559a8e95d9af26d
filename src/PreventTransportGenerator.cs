/*
 * Spawns traffic ahead of the motorcycle. Once the bike is at 50 or faster and has moved 40 units
 * on x since the last spawn, a random car prefab is placed 130 ahead in one of seven fixed z
 * lanes. With a 2 in 5 chance, a second car follows 135 ahead in another lane. The static
 * lastPosition holds the x of the last spawn and is shifted by GlobalShifter; a value of 0 counts
 * as unset and is replaced by the current x.
 */
using UnityEngine;
using System;

public class PreventTransportGenerator : MonoBehaviour
{
    private GameObject      _motocycle;
    private MotoController  _motoController;

    /// <summary>
    /// z lane of the most recent car, used to avoid the same lane twice in a row.
    /// </summary>
    private float           _lastPositionZ;

    public static float      lastPosition;

    public GameObject[]     prefabsCars;

    private void Awake()
    {
        try
        {
            _motocycle = GameObject.FindWithTag("Motocycle");
            _motoController = _motocycle.GetComponent<MotoController>();

            _lastPositionZ = 0.0f;
            lastPosition = 0.0f;
        }
        catch(Exception ex) { }
    }

    private void Update()
    {
        try
        {
            _Generate();
        }
        catch (Exception ex) { }
    }

    private void _Generate()
    {
        if (lastPosition == 0)
            lastPosition = _motocycle.transform.position.x;

        // Below 50 no car spawns and lastPosition is not advanced, so once speed returns to 50 a
        // spawn follows at once if the gap is already 40 or more.
        if(_motoController.speed >= 50.0f)
            if(_motocycle.transform.position.x - lastPosition >= 40.0f)
            {
                int random = UnityEngine.Random.Range(0, 7);

                float newPositionZ = 0.0f;

                // Each roll names a lane; if that lane was just used, a fixed alternative is taken
                // instead, e.g. roll 0 after 246.36 gives 248.71.
                switch(random)
                {
                    case 0: { newPositionZ = _lastPositionZ != 246.36f ? 246.36f : 248.71f; break; }
                    case 1: { newPositionZ = _lastPositionZ != 247.498f ? 247.498f : 250.0f; break; }
                    case 2: { newPositionZ = _lastPositionZ != 248.71f ? 248.71f : 251.2f; break; }
                    case 3: { newPositionZ = _lastPositionZ != 250.0f ? 250.0f : 252.414f; break; }
                    case 4: { newPositionZ = _lastPositionZ != 251.2f ? 251.2f : 253.6f; break; }
                    case 5: { newPositionZ = _lastPositionZ != 252.414f ? 252.414f : 246.36f; break; }
                    case 6: { newPositionZ = _lastPositionZ != 253.6f ? 253.6f : 247.498f; break; }
                }
                
                _lastPositionZ = newPositionZ;

                // Each prefab index has its own y; index 1 faces 90 degrees instead of 270, and
                // any index without a case keeps y 1.609.
                random = UnityEngine.Random.Range(0, prefabsCars.Length);
                float yVector = 1.609f;
                Quaternion rotator = Quaternion.Euler(0, 270, 0);
                switch (random)
                {
                    case 0: { yVector = 0.931f; break; }
                    case 1: { yVector = 0.898f; rotator = Quaternion.Euler(0, 90, 0); break; }
                    case 2: { yVector = 1.082f; break; }
                    case 3: { yVector = 0.908f; break; }
                    case 4: { yVector = 1.449f; break; }
                    case 5: { yVector = 1.221811f; break; }
                    case 6: { yVector = 0.573f; break; }
                    case 7: { yVector = 0.792f; break; }
                    case 8: { yVector = 1.481f; break; }
                    case 10: case 11: case 12: case 13: { yVector = 0.908f; break; }
                }

                Instantiate(prefabsCars[random], 
                    new Vector3(_motocycle.transform.position.x + 130.0f, yVector, _lastPositionZ), 
                    rotator);

                // Range(0, 5) gives 0 to 4, so the values 0 and 1 make a second car 40% of the
                // time.
                int changeOrNot = UnityEngine.Random.Range(0, 5);
                if (changeOrNot < 2)
                {
                    // The second car's lane is three steps further along the seven-lane list,
                    // wrapping round: 246.36 becomes 250.0, and 251.2 becomes 246.36.
                    if (_lastPositionZ == 246.36f)
                        newPositionZ = 250.0f;
                    if (_lastPositionZ == 247.498f)
                        newPositionZ = 251.2f;
                    if (_lastPositionZ == 248.71f)
                        newPositionZ = 252.414f;
                    if (_lastPositionZ == 250.0f)
                        newPositionZ = 253.6f;
                    if (_lastPositionZ == 251.2f)
                        newPositionZ = 246.36f;
                    if (_lastPositionZ == 252.414f)
                        newPositionZ = 247.498f;
                    if (_lastPositionZ == 253.6f)
                        newPositionZ = 248.71f;

                    random = UnityEngine.Random.Range(0, prefabsCars.Length);
                    yVector = 1.609f;
                    rotator = Quaternion.Euler(0, 270, 0);
                    switch (random)
                    {
                        case 0: { yVector = 0.931f; break; }
                        case 1: { yVector = 0.898f; rotator = Quaternion.Euler(0, 90, 0); break; }
                        case 2: { yVector = 1.082f; break; }
                        case 3: { yVector = 0.908f; break; }
                        case 4: { yVector = 1.449f; break; }
                        case 5: { yVector = 1.221811f; break; }
                        case 6: { yVector = 0.573f; break; }
                        case 7: { yVector = 0.792f; break; }
                        case 8: { yVector = 1.481f; break; }
                        case 10: case 11: case 12: case 13: { yVector = 0.908f; break; }
                    }

                    // The second car sits 5 beyond the first, and its lane becomes the one the
                    // next spawn avoids.
                    _lastPositionZ = newPositionZ;

                    Instantiate(prefabsCars[random], 
                        new Vector3(_motocycle.transform.position.x + 135.0f, yVector, _lastPositionZ), 
                        rotator);
                }

                // The next 40-unit gap is measured from the x at this spawn.
                lastPosition = _motocycle.transform.position.x;
            }
    }
}
