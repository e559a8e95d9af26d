using UnityEngine;
using UnityEngine.UI;
using System;

public class ScoreSoluter : MonoBehaviour
{
    public Text textScore;

    /// <summary>
    /// Points are the cars passed, the near-miss bonuses, the distance in tenths as the HUD shows
    /// it and the whole seconds spent at 100 or more.
    /// </summary>
    public void Solute()
    {
        int points = StaticData.Score + StaticData.Bonuses + (int)Math.Round(StaticData.Distanse * 10.0f) + (int)StaticData.BigSpeedDistanse;

        textScore.text = "" + points;
    }
}
