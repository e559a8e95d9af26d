/*
 * Sets up a race scene from CommonData on Awake: it hides every trace object, loads the
 * sensitivity and music settings into the menu controls, activates the chosen motorcycle, then
 * picks lighting and a trace group from CommonData.selectedTrace before calling StaticData.Init.
 * selectedTrace packs two choices into one number: the remainder modulo 4 picks morning, day,
 * evening or night, and the quotient by 4 picks which index of the five traces arrays is shown.
 * For example, 9 gives day lighting (9 % 4 = 1) and traces index 2 (9 / 4 = 2).
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Init_Trace : MonoBehaviour
{
    /// <summary>
    /// Grey levels written into every listed material's RGB for each time of day; 1.0 is full
    /// white.
    /// </summary>
    private const float morningLight = 0.7f;
    private const float dayLight = 1.0f;
    private const float eveningLight = 0.5f;
    private const float nightLight = 0.3f;

    public Slider       sensivitySlider;
    public Toggle       toggleGameMusic;
    public Toggle       toggleMenuMusic;

    public Material     morning;
    public Material     day;
    public Material     evening;
    public Material     night;
    /// <summary>
    /// Materials whose colour is overwritten with the grey level of the chosen time of day.
    /// </summary>
    public Material[]   materials;

    public GameObject[]   motorcycles;

    /// <summary>
    /// Five parallel arrays indexed by trace group; each needs at least as many entries as traces1,
    /// because the hiding loop uses traces1.Length for all five.
    /// </summary>
    public GameObject[] traces1;
    public GameObject[] traces2;
    public GameObject[] traces3;
    public GameObject[] traces4;
    public GameObject[] traces5;

    public GameObject directionalLight1;
    public GameObject directionalLight2;
    public GameObject directionalLight3;

    void Awake()
    {
        _Initialize();
    }

    private void _Initialize()
    {
        // Everything starts hidden so that only the group chosen below ends up active.
        for (int i = 0; i < this.traces1.Length; i++)
        {
            this.traces1[i].SetActive(false);
            this.traces2[i].SetActive(false);
            this.traces3[i].SetActive(false);
            this.traces4[i].SetActive(false);
            this.traces5[i].SetActive(false);
        }

        this.sensivitySlider.value = CommonData.sensivity;
        this.toggleGameMusic.isOn = CommonData.gameMusic == 1;
        this.toggleMenuMusic.isOn = CommonData.menuMusic == 1;
        
        // selectedMotorcycle indexes motorcycles directly and must be within its bounds; the other
        // entries keep whatever active state the scene gives them.
        this.motorcycles[CommonData.selectedMotorcycle].SetActive(true);

        try
        {
            // Values 0 to 19 set a skybox, a grey level and one directional light; any other value
            // matches no case and leaves the lighting as the scene has it.
            switch (CommonData.selectedTrace)
            {
                case 0: case 4: case 8: case 12: case 16:
                    {
                        RenderSettings.skybox = morning;

                        foreach (Material material in this.materials)
                            material.color = new Color(morningLight, morningLight, morningLight);

                        // Morning and evening share directionalLight2, while day uses
                        // directionalLight1 and night uses directionalLight3.
                        this.directionalLight2.SetActive(true);
                        
                        break;
                    }
                case 1: case 5: case 9: case 13: case 17:
                    {
                        RenderSettings.skybox = day;

                        foreach (Material material in this.materials)
                            material.color = new Color(dayLight, dayLight, dayLight);

                        this.directionalLight1.SetActive(true);

                        break;
                    }
                case 2: case 6: case 10: case 14: case 18:
                    {
                        RenderSettings.skybox = evening;

                        foreach (Material material in this.materials)
                            material.color = new Color(eveningLight, eveningLight, eveningLight);

                        this.directionalLight2.SetActive(true);

                        break;
                    }
                case 3: case 7: case 11: case 15: case 19:
                    {
                        RenderSettings.skybox = night;

                        foreach (Material material in this.materials)
                            material.color = new Color(nightLight, nightLight, nightLight);

                        this.directionalLight3.SetActive(true);

                        break;
                    }
            }
        }
        catch (Exception ex)
        {
        }

        // Each run of four consecutive values maps to one traces index, and that index is switched
        // on in all five arrays.
        switch(CommonData.selectedTrace)
        {
            case 0: case 1: case 2: case 3: 
                {
                    this.traces1[0].SetActive(true);
                    this.traces2[0].SetActive(true);
                    this.traces3[0].SetActive(true);
                    this.traces4[0].SetActive(true);
                    this.traces5[0].SetActive(true);

                    break;
                }
            case 4: case 5: case 6: case 7: 
                {
                    this.traces1[1].SetActive(true);
                    this.traces2[1].SetActive(true);
                    this.traces3[1].SetActive(true);
                    this.traces4[1].SetActive(true);
                    this.traces5[1].SetActive(true);

                    break;
                }
            case 8: case 9: case 10: case 11:
                {
                    this.traces1[2].SetActive(true);
                    this.traces2[2].SetActive(true);
                    this.traces3[2].SetActive(true);
                    this.traces4[2].SetActive(true);
                    this.traces5[2].SetActive(true);

                    break;
                }
            case 12: case 13: case 14: case 15:
                {
                    this.traces1[3].SetActive(true);
                    this.traces2[3].SetActive(true);
                    this.traces3[3].SetActive(true);
                    this.traces4[3].SetActive(true);
                    this.traces5[3].SetActive(true);

                    break;
                }
            case 16: case 17: case 18: case 19:
                {
                    this.traces1[4].SetActive(true);
                    this.traces2[4].SetActive(true);
                    this.traces3[4].SetActive(true);
                    this.traces4[4].SetActive(true);
                    this.traces5[4].SetActive(true);

                    break;
                }
        }

        StaticData.Init();
    }
}
