/*
 * Copies CommonData.gameMusic into each listed AudioSource's volume on Awake and whenever
 * SwitchMusic runs.
 */
using UnityEngine;

public class AudioUpdater : MonoBehaviour
{
    public AudioSource[] audios;

    public void SwitchMusic()
    {
        foreach (AudioSource audio in audios)
        {
            audio.volume = CommonData.gameMusic;
        }
	}

    private void Awake()
    {
        SwitchMusic();
    }
}
