/*
 * Makes in code the objects the ride's scripts use: the bike with its sounds, models and canvases,
 * the camera, HUD texts and arrow, two bonus checkers, a world shifter, a traffic generator with
 * fourteen car prefabs, the trace setup and the audio updater. References the editor would set are
 * written straight into the components' public fields. Nothing runs during construction; the first
 * Engine.RunFrame afterwards wakes the components.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the objects of the game's scene that the scripts find or hold, wired as the
/// engine would load them; the first frame wakes them.
/// </summary>
public class RideScene
{
    /// <summary>
    /// The z of the bike's start, the camera, the terrains and the car prefabs. The tests use it as
    /// the middle of their seven lanes.
    /// </summary>
    public const float LANE_Z = 250.0f;

    public MotoController               moto;
    public Init_Trace                   initTrace;
    public AudioUpdater                 audioUpdater;
    public PreventTransportGenerator    generator;
    public GameObject                   mainCamera;
    public GameObject                   arrow;

    public Text textSpeed;
    public Text textDistance;
    public Text textHightSpeedTime;
    public Text textCar;
    public Text textBonuse;

    public RideScene()
    {
        // Runs before anything is made, since one test may build several scenes in a row.
        Engine.Clear();

        // The motor sound is tagged so it can be found by tag, and it loops. It is also first in
        // the audio list, where tests read it as audios[0].
        AudioSource motorSound = _Sound("Motocycle motor");
        motorSound.gameObject.tag = "Motocycle motor";
        motorSound.loop = true;
        AudioSource danger = _Sound("Danger");

        GameObject bike = _Box("Motocycle", new Vector3(0.0f, 1.0f, LANE_Z), new Vector3(1.6f, 1.5f, 0.3f));
        bike.tag = "Motocycle";
        moto = bike.AddComponent<MotoController>();
        moto.useAccelerometr = true;
        moto._brokenGlass = _Sound("Broken Glass");
        moto._collide = _Sound("Collide");
        moto._sign1 = _Sound("Sign 1");
        moto._sign2 = _Sound("Sign 2");
        moto._sign3 = _Sound("Sign 3");
        moto.men = _Child("Men", bike, bike.transform.position, true);
        // All five models start off. Init_Trace gets this same array, and TraceSetup expects only
        // the chosen one to be on after the first frame.
        moto.modelsMotos = new GameObject[5];
        for (int i = 0; i < 5; i++)
            moto.modelsMotos[i] = _Child("Moto " + i, bike, bike.transform.position, false);

        // Both canvases start hidden. Program and the tests poll activeSelf on them to see the
        // crash and the lose screen.
        moto.canvasCrush = new GameObject("Canvas Crush");
        moto.canvasCrush.SetActive(false);
        moto.canvasLoose = new GameObject("Canvas Loose");
        moto.canvasLoose.SetActive(false);
        moto.ss = moto.canvasLoose.AddComponent<ScoreSoluter>();
        moto.ss.textScore = _Child("Text Score", moto.canvasLoose, new Vector3(), true).AddComponent<Text>();

        mainCamera = new GameObject("Main Camera");
        mainCamera.tag = "MainCamera";
        // The camera starts 0.242 behind the bike on x, and Riding and WorldShift expect that
        // offset to be kept. Collisions expects a crash to make the camera non-kinematic.
        mainCamera.transform.position = new Vector3(-0.242f, 2.0f, LANE_Z);
        mainCamera.AddComponent<Rigidbody>().isKinematic = true;

        // _Text uses its argument as both name and tag, so each of these objects is found by that
        // exact tag, "Text Hight" included.
        textSpeed = _Text("Text Speed");
        textDistance = _Text("Text Distance");
        textHightSpeedTime = _Text("Text Hight");
        textCar = _Text("Text Cars");
        arrow = new GameObject("Speedometer Arrow");
        arrow.tag = "Speedometer Arrow";

        // Made directly, so it has no tag. NearMisses checks the scaling its DangerousTextExtender
        // gives it.
        textBonuse = new GameObject("Text Bonuse").AddComponent<Text>();
        textBonuse.gameObject.AddComponent<DangerousTextExtender>();
        foreach (string side in new[] { "Left", "Right" })
        {
            // Both checkers sit at the bike's position with one size and share the same bike,
            // controller, text and danger sound; only their names differ.
            BonuseChecker checker = _Box("Bonuse Checker " + side, bike.transform.position, new Vector3(1.0f, 1.5f, 0.4f)).AddComponent<BonuseChecker>();
            checker.mc = moto;
            checker.m = bike;
            checker.textBonuse = textBonuse;
            checker._danger = danger;
        }

        // The terrains lie one after another along the road, each long enough to outlast many
        // world shifts.
        GlobalShifter shifter = new GameObject("Global Shifter").AddComponent<GlobalShifter>();
        shifter.shiftingObjects = new GameObject[7];
        shifter.shiftingObjects[0] = bike;
        shifter.shiftingObjects[1] = mainCamera;
        // Terrain centres are at 500 + 2000i and each is 2000 long. So terrain 1 spans x -500 to
        // 1500 and terrain 2 spans 1500 to 3500, leaving no gap.
        for (int i = 0; i < 5; i++)
            shifter.shiftingObjects[i + 2] = _Box("Terrain " + (i + 1), new Vector3(500.0f + i * 2000.0f, 0.0f, LANE_Z), new Vector3(2000.0f, 4.0f, 20.0f));

        generator = new GameObject("Prevent Transport Generator").AddComponent<PreventTransportGenerator>();
        generator.prefabsCars = new GameObject[14];
        for (int i = 0; i < 14; i++)
            generator.prefabsCars[i] = _Car("Car " + i, Quaternion.Euler(0, i == 1 ? 90 : 270, 0));

        initTrace = new GameObject("Init Trace").AddComponent<Init_Trace>();
        initTrace.sensivitySlider = new GameObject("Slider Sensivity").AddComponent<Slider>();
        initTrace.toggleGameMusic = new GameObject("Toggle Game Music").AddComponent<Toggle>();
        initTrace.toggleMenuMusic = new GameObject("Toggle Menu Music").AddComponent<Toggle>();
        initTrace.morning = new Material { name = "Morning" };
        initTrace.day = new Material { name = "Day" };
        initTrace.evening = new Material { name = "Evening" };
        initTrace.night = new Material { name = "Night" };
        initTrace.materials = new[] { new Material { name = "Road" }, new Material { name = "Houses" } };
        initTrace.motorcycles = moto.modelsMotos;
        initTrace.traces1 = _Traces(1);
        initTrace.traces2 = _Traces(2);
        initTrace.traces3 = _Traces(3);
        initTrace.traces4 = _Traces(4);
        initTrace.traces5 = _Traces(5);
        // A null parent leaves the lights at the root. All three start off, and the trace setup
        // picks one.
        initTrace.directionalLight1 = _Child("Directional Light 1", null, new Vector3(), false);
        initTrace.directionalLight2 = _Child("Directional Light 2", null, new Vector3(), false);
        initTrace.directionalLight3 = _Child("Directional Light 3", null, new Vector3(), false);

        audioUpdater = new GameObject("Audio Updater").AddComponent<AudioUpdater>();
        // This order fixes the indices the tests use: 0 is the motor and 1 is the danger sound.
        audioUpdater.audios = new[] { motorSound, danger, moto._brokenGlass, moto._collide, moto._sign1, moto._sign2, moto._sign3 };
    }

    /// <summary>
    /// A car prefab: inactive, with the side probes and the turn indicators as children.
    /// </summary>
    private static GameObject _Car(string name, Quaternion rotation)
    {
        // Each car carries the tag that Program counts and the tests search for. The prefab itself
        // stays inactive.
        GameObject car = _Box(name, new Vector3(0.0f, 1.0f, LANE_Z), new Vector3(3.0f, 1.2f, 1.0f));
        car.tag = "Prevent Transport";
        car.transform.rotation = rotation;
        car.SetActive(false);

        PreventTransportScript script = car.AddComponent<PreventTransportScript>();
        // These are world positions with the car at x 0. Left probes sit 0.6 above the lane on z
        // and right ones 0.6 below, each side at x -1.4, 0 and 1.4.
        script.checkerBackLeft = _Child("Checker Back Left", car, new Vector3(-1.4f, 1.0f, LANE_Z + 0.6f), true);
        script.checkerCenterLeft = _Child("Checker Center Left", car, new Vector3(0.0f, 1.0f, LANE_Z + 0.6f), true);
        script.checkerForwardLeft = _Child("Checker Forward Left", car, new Vector3(1.4f, 1.0f, LANE_Z + 0.6f), true);
        script.checkerBackRight = _Child("Checker Back Right", car, new Vector3(-1.4f, 1.0f, LANE_Z - 0.6f), true);
        script.checkerCenterRight = _Child("Checker Center Right", car, new Vector3(0.0f, 1.0f, LANE_Z - 0.6f), true);
        script.checkerForwardRight = _Child("Checker Forward Right", car, new Vector3(1.4f, 1.0f, LANE_Z - 0.6f), true);
        // Both turn indicators start off. Cars expects one to light while the car changes lane.
        script.turnerLeft = _Child("Turner Left", car, car.transform.position, false);
        script.turnerRight = _Child("Turner Right", car, car.transform.position, false);

        return car;
    }

    private static GameObject[] _Traces(int number)
    {
        GameObject[] traces = new GameObject[5];
        for (int i = 0; i < 5; i++)
            traces[i] = new GameObject("Traces" + number + " " + i);

        return traces;
    }

    private static GameObject _Box(string name, Vector3 position, Vector3 size)
    {
        GameObject box = new GameObject(name);
        box.transform.position = position;
        box.AddComponent<BoxCollider>().size = size;

        return box;
    }

    private static GameObject _Child(string name, GameObject parent, Vector3 position, bool active)
    {
        GameObject child = new GameObject(name);
        // The parent is set before the position, so the position is in world space. A null parent
        // leaves the object at the root.
        child.transform.parent = parent?.transform;
        child.transform.position = position;
        child.SetActive(active);

        return child;
    }

    private static AudioSource _Sound(string name)
    {
        return new GameObject(name).AddComponent<AudioSource>();
    }

    private static Text _Text(string tag)
    {
        GameObject text = new GameObject(tag);
        text.tag = tag;

        return text.AddComponent<Text>();
    }
}
