/*
 * xUnit tests that build the Ride scene and play it at 60 frames a second, each test checking one
 * part of the ride against fixed numbers. _Scene resets the shared settings, seeds Random with 1,
 * builds the scene and runs the first frame. _Ride sets the tilt and calls the pedal before each
 * frame, and _Car clones car prefab 3 at a given distance ahead and z. Tests run one at a time
 * because the scene, the CommonData and StaticData fields and Random's state are shared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, through the scene that examples/Ride builds, with the menu's settings as given.
/// </summary>
public class JobTests
{
    private const float FRAME = 1.0f / 60.0f;
    /// <summary>
    /// Every spawned car must sit exactly on one of these z values. LANES[3] equals
    /// RideScene.LANE_Z.
    /// </summary>
    private static readonly float[] LANES = { 246.36f, 247.498f, 248.71f, 250.0f, 251.2f, 252.414f, 253.6f };

    /// <summary>
    /// Score starts at 5 so TraceSetup can see the first frame reset it. The generator is switched
    /// on or off before that frame.
    /// </summary>
    private static RideScene _Scene(int trace = 0, int bike = 0, bool traffic = false)
    {
        CommonData.gameMusic = 1;
        CommonData.menuMusic = 1;
        CommonData.sensivity = 1.0f;
        CommonData.selectedTrace = trace;
        CommonData.selectedMotorcycle = bike;
        StaticData.Score = 5;
        UnityEngine.Random.InitState(1);

        RideScene scene = new RideScene();
        scene.generator.gameObject.SetActive(traffic);
        Engine.RunFrame(FRAME);

        return scene;
    }

    /// <summary>
    /// Plays seconds of the ride with the pedal called every frame, as the on-screen pedals do.
    /// </summary>
    private static void _Ride(float seconds, Action pedal = null, float tilt = 0.0f)
    {
        Input.acceleration = new Vector3(tilt, 0.0f, 0.0f);
        // Rounding instead of truncating keeps a quotient just under a whole number from losing
        // its last frame. So 1 second is 60 frames, 0.4 is 24, and FRAME * 2 is 2.
        for (int frame = 0; frame < (int)Math.Round(seconds / FRAME); frame++)
        {
            pedal?.Invoke();
            Engine.RunFrame(FRAME);
        }
    }

    private static GameObject _Car(RideScene scene, float ahead, float z)
    {
        return UnityEngine.Object.Instantiate(scene.generator.prefabsCars[3], new Vector3(scene.moto.transform.position.x + ahead, 0.908f, z), Quaternion.Euler(0, 270, 0));
    }

    [Fact]
    public void TraceSetup()
    {
        CommonData.sensivity = 1.5f;
        // Trace 9 with bike 4, then trace 7 with bike 0, are checked for sky, material colour,
        // light, road set and model.
        RideScene scene = _Scene(9, 4);
        Init_Trace trace = scene.initTrace;

        Assert.Same(trace.day, RenderSettings.skybox);
        Assert.Equal(1.0f, trace.materials[1].color.g);
        Assert.True(trace.directionalLight1.activeSelf);
        Assert.False(trace.directionalLight3.activeSelf);
        Assert.True(trace.traces5[2].activeSelf);
        Assert.Single(trace.traces3, t => t.activeSelf);
        Assert.True(trace.motorcycles[4].activeSelf);
        Assert.Single(trace.motorcycles, m => m.activeSelf);
        Assert.True(trace.toggleGameMusic.isOn);
        Assert.Equal(0, StaticData.Score);

        scene = _Scene(7, 0);
        Assert.Same(scene.initTrace.night, RenderSettings.skybox);
        Assert.Equal(0.3f, scene.initTrace.materials[0].color.r);
        Assert.True(scene.initTrace.directionalLight3.activeSelf);
        Assert.True(scene.initTrace.traces1[1].activeSelf);
        Assert.Equal(1.0f, scene.initTrace.sensivitySlider.value);
    }

    [Fact]
    public void Riding()
    {
        RideScene scene = _Scene();
        MotoController moto = scene.moto;

        // One second of gas from rest gives 28 kmh, and sixteen seconds cap it at 120, where the
        // bike covers 40 units a second. The distance text is x / 400 formatted as #.#.
        _Ride(1.0f, () => moto.Accelerate(true));
        Assert.Equal(28.0f, moto.speed, 0.1f);
        Assert.Equal("0.0 s", scene.textHightSpeedTime.text);

        _Ride(15.0f, () => moto.Accelerate(true));
        Assert.Equal(120.0f, moto.speed);
        Assert.Equal("6 s", scene.textHightSpeedTime.text);
        float x = moto.transform.position.x;
        _Ride(1.0f, () => moto.Accelerate(true));
        Assert.Equal(x + 40.0f, moto.transform.position.x, 0.01f);
        Assert.Equal((moto.transform.position.x / 400.0f).ToString("#.#"), scene.textDistance.text);
        Assert.Equal("120 kmh", scene.textSpeed.text);
        Assert.Equal("0", scene.textCar.text);
        Assert.Equal(40.0f, scene.arrow.transform.localRotation.eulerAngles.z, 0.01f);
        Assert.Equal(moto.transform.position.x - 0.242f, scene.mainCamera.transform.position.x, 0.01f);
        Assert.Equal(1.0f, scene.audioUpdater.audios[0].volume);

        // Braking takes about 16 kmh a second and coasting about 4, and braking stops at 20. Bike
        // 4 later reaches 44 in one second and tops out at 210.
        _Ride(1.0f, () => moto.Accelerate(false));
        Assert.Equal(104.0f, moto.speed, 0.1f);
        _Ride(1.0f, moto.Decrease);
        Assert.Equal(100.0f, moto.speed, 0.1f);
        _Ride(10.0f, () => moto.Accelerate(false));
        Assert.Equal(20.0f, moto.speed);
        Assert.Equal("9 s", scene.textHightSpeedTime.text);

        scene = _Scene(0, 4);
        _Ride(1.0f, () => scene.moto.Accelerate(true));
        Assert.Equal(44.0f, scene.moto.speed, 0.1f);
        _Ride(9.0f, () => scene.moto.Accelerate(true));
        Assert.Equal(210.0f, scene.moto.speed);
    }

    [Fact]
    public void Steering()
    {
        RideScene scene = _Scene();
        MotoController moto = scene.moto;

        // With no pedal, positive tilt moves the bike toward lower z and negative tilt toward
        // higher z.
        _Ride(1.0f, null, 0.2f);
        Assert.InRange(moto.transform.position.z, 246.0f, 248.0f);
        _Ride(2.0f, null, -0.2f);
        Assert.InRange(moto.transform.position.z, 250.5f, 253.0f);

        _Ride(5.0f, () => moto.Accelerate(true));
        // Tilt 0.4 at speed stops the bike at or below z 245.431 and plays the collide sound. Held
        // there, z stays fixed and speed falls 24 kmh a second, never below 20, until the tilt
        // reverses.
        _Ride(2.0f, () => moto.Accelerate(true), 0.4f);
        Assert.True(moto.transform.position.z <= 245.431f);
        Assert.True(moto._collide.isPlaying);

        float z = moto.transform.position.z;
        float speed = moto.speed;
        _Ride(1.0f, () => moto.Accelerate(true), 0.4f);
        Assert.Equal(z, moto.transform.position.z);
        Assert.Equal(Math.Max(20.0f, speed - 24.0f), moto.speed, 0.1f);
        _Ride(1.0f, null, -0.2f);
        Assert.True(moto.transform.position.z > 245.431f);
    }

    [Fact]
    public void Collisions()
    {
        RideScene scene = _Scene();
        MotoController moto = scene.moto;

        _Ride(3.0f, () => moto.Accelerate(true));
        // After three seconds of gas, a car 2 ahead only drops the speed to 20. After eight more
        // seconds, the same setup is a crash that hides the rider and every model.
        GameObject car = _Car(scene, 2.0f, RideScene.LANE_Z);
        _Ride(FRAME * 2);
        Assert.Equal(20.0f, moto.speed);
        Assert.False(moto.canvasCrush.activeSelf);

        UnityEngine.Object.Destroy(car);
        _Ride(8.0f, () => moto.Accelerate(true));
        _Car(scene, 2.0f, RideScene.LANE_Z);
        _Ride(FRAME * 2);
        Assert.True(moto.canvasCrush.activeSelf);
        Assert.False(moto.men.activeSelf);
        Assert.DoesNotContain(moto.modelsMotos, m => m.activeSelf);
        Assert.False(scene.mainCamera.GetComponent<Rigidbody>().isKinematic);
        Assert.NotNull(moto.ss.textScore.text);

        // The lose screen must still be off 1.5 seconds after the crash and on by 2.1. It replaces
        // the crash canvas and sets the time scale to 0.
        _Ride(1.5f);
        Assert.False(moto.canvasLoose.activeSelf);
        _Ride(0.6f);
        Assert.True(moto.canvasLoose.activeSelf);
        Assert.False(moto.canvasCrush.activeSelf);
        Assert.Equal(0.0f, Time.timeScale);
    }

    [Fact]
    public void Spawning()
    {
        RideScene scene = _Scene(0, 0, true);
        MotoController moto = scene.moto;

        _Ride(3.0f, () => moto.Accelerate(true));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Prevent Transport"));

        HashSet<GameObject> seen = new HashSet<GameObject>();
        float lastSpawn = float.NaN;
        int doubles = 0;
        for (int frame = 0; frame < 600; frame++)
        {
            _Ride(FRAME, () => moto.Accelerate(true));
            List<GameObject> spawned = new List<GameObject>(GameObject.FindGameObjectsWithTag("Prevent Transport"));
            // HashSet.Add returns false for an object already seen, so only this frame's new cars
            // remain in the list.
            spawned.RemoveAll(c => !seen.Add(c));
            if (spawned.Count == 0)
                continue;

            float x = moto.transform.position.x;
            Assert.True(moto.speed >= 50.0f);
            // A new car appears 130 ahead of the bike, and spawns come 40 to 41 units of bike
            // travel apart.
            Assert.Equal(x + 130.0f, spawned[0].transform.position.x, 0.01f);
            if (!float.IsNaN(lastSpawn))
                Assert.InRange(x - lastSpawn, 40.0f, 41.0f);
            lastSpawn = x;

            int lane = Array.IndexOf(LANES, spawned[0].transform.position.z);
            Assert.True(lane >= 0);
            if (spawned.Count == 2)
            {
                doubles++;
                Assert.Equal(x + 135.0f, spawned[1].transform.position.x, 0.01f);
                // A second car comes 135 ahead, three lanes further round: lane 5 gives (5 + 3) %
                // 7 = 1.
                Assert.Equal(LANES[(lane + 3) % 7], spawned[1].transform.position.z);
            }
        }
        // The 600 frames must give 10 to 40 cars and at least one pair, with pairs at most half
        // the cars.
        Assert.InRange(seen.Count, 10, 40);
        Assert.InRange(doubles, 1, seen.Count / 2);
    }

    [Fact]
    public void Cars()
    {
        RideScene scene = _Scene();
        MotoController moto = scene.moto;

        // The first roll of seed 14 is 0: this car will try to change lane.
        UnityEngine.Random.InitState(14);
        // With cars on LANES[4] and LANES[2] beside it, the car holds its lane for the first
        // second. It moves 12.5 units a second along x and becomes a child of Terrain 1.
        GameObject car = _Car(scene, 5.0f, RideScene.LANE_Z);
        PreventTransportScript script = car.GetComponent<PreventTransportScript>();
        GameObject left = _Car(scene, 5.0f, LANES[4]);
        GameObject right = _Car(scene, 5.0f, LANES[2]);
        float x = car.transform.position.x;
        _Ride(1.0f);
        Assert.Equal(x + 12.5f, car.transform.position.x, 0.01f);
        Assert.Equal("Terrain 1", car.transform.parent.name);
        Assert.Equal(RideScene.LANE_Z, car.transform.position.z);

        // With both neighbours gone, the car must leave its lane by more than 0.5 within a second
        // and light a turn indicator on some frame. Passing it later adds one to Score and removes
        // it.
        UnityEngine.Object.Destroy(left);
        UnityEngine.Object.Destroy(right);
        bool blinked = false;
        for (int frame = 0; frame < 60; frame++)
        {
            _Ride(FRAME);
            blinked |= script.turnerLeft.activeSelf || script.turnerRight.activeSelf;
        }
        Assert.True(Math.Abs(car.transform.position.z - RideScene.LANE_Z) > 0.5f);
        Assert.True(blinked);

        Assert.Equal(0, StaticData.Score);
        _Ride(8.0f, () => moto.Accelerate(true));
        Assert.Equal(1, StaticData.Score);
        Assert.Equal("1", scene.textCar.text);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Prevent Transport"));
    }

    [Fact]
    public void NearMisses()
    {
        RideScene scene = _Scene(0, 4);
        MotoController moto = scene.moto;
        Transform label = scene.textBonuse.transform;

        // At rest, a car 1 ahead in the next lane gives no bonus. After eight seconds of gas, the
        // same setup gives one bonus, the danger sound and no crash.
        _Car(scene, 1.0f, LANES[4]);
        _Ride(FRAME * 2);
        Assert.Equal(0, StaticData.Bonuses);
        Assert.False(DangerousTextExtender.doId);

        _Ride(8.0f, () => moto.Accelerate(true));
        _Car(scene, 1.0f, LANES[4]);
        _Ride(FRAME * 2);
        Assert.Equal(1, StaticData.Bonuses);
        Assert.Equal("1", scene.textBonuse.text);
        Assert.True(scene.audioUpdater.audios[1].isPlaying);
        Assert.False(moto.canvasCrush.activeSelf);

        Assert.True(DangerousTextExtender.doId);
        // The label's scale passes 1.5 within 0.4 seconds. It is back near 1, with doId off, 1.4
        // seconds after the miss.
        _Ride(0.4f);
        Assert.True(label.localScale.x > 1.5f);
        _Ride(1.0f);
        Assert.False(DangerousTextExtender.doId);
        Assert.Equal(1.0f, label.localScale.x, 0.05f);
    }

    [Fact]
    public void WorldShift()
    {
        RideScene scene = _Scene(0, 4);
        MotoController moto = scene.moto;
        // lastPosition starts at 100 and must end at -400, a shift of 500 along x. The bike must
        // end between 0 and 100, with the camera still 0.242 behind.
        PreventTransportGenerator.lastPosition = 100.0f;

        while (moto.transform.position.x < 490.0f)
            _Ride(FRAME, () => moto.Accelerate(true));
        float distance = StaticData.Distanse;
        for (int frame = 0; frame < 60; frame++)
        {
            _Ride(FRAME, () => moto.Accelerate(true));
            // Distance may not drop or grow by more than 0.01 in any frame, so the shift itself
            // adds nothing.
            Assert.InRange(StaticData.Distanse - distance, 0.0f, 0.01f);
            distance = StaticData.Distanse;
        }

        Assert.InRange(moto.transform.position.x, 0.0f, 100.0f);
        Assert.Equal(moto.transform.position.x - 0.242f, scene.mainCamera.transform.position.x, 0.01f);
        Assert.Equal(-400.0f, PreventTransportGenerator.lastPosition);
        Assert.Equal(distance.ToString("#.#"), scene.textDistance.text);
    }

    [Fact]
    public void SoundSettings()
    {
        CommonData.gameMusic = 0;
        // The scene is built without _Scene so gameMusic 0 holds at the first frame. The other
        // settings stay as earlier tests left them.
        RideScene scene = new RideScene();
        MotoController moto = scene.moto;
        Engine.RunFrame(FRAME);

        Assert.False(scene.initTrace.toggleGameMusic.isOn);
        Assert.All(scene.audioUpdater.audios, a => Assert.Equal(0.0f, a.volume));
        // With game music off, every volume is 0, and hitting a car while tilted 0.4 plays
        // nothing.
        _Car(scene, 2.0f, RideScene.LANE_Z);
        _Ride(2.0f, () => moto.Accelerate(true), 0.4f);
        Assert.All(scene.audioUpdater.audios, a => Assert.False(a.isPlaying));

        CommonData.gameMusic = 1;
        scene.audioUpdater.SwitchMusic();
        Assert.All(scene.audioUpdater.audios, a => Assert.Equal(1.0f, a.volume));

        AudioSource motor = scene.audioUpdater.audios[0];
        // Sound off mutes the motor without stopping it. Sound on gives it 0.1 at rest.
        moto.API_SwitchOffSound();
        _Ride(FRAME);
        Assert.Equal(0.0f, motor.volume);
        Assert.True(motor.isPlaying);
        moto.API_SwitchOnSound();
        _Ride(FRAME);
        Assert.Equal(0.1f, motor.volume, 0.001f);
    }

    [Fact]
    public void FinalScore()
    {
        RideScene scene = _Scene(0, 4);

        // Six seconds of gas on bike 4, then Score 7 and Bonuses 3 set by hand and a crash. The
        // screen must show distance .5, 2.7 s above 100 and a score of 17.
        _Ride(6.0f, () => scene.moto.Accelerate(true));
        StaticData.Score = 7;
        StaticData.Bonuses = 3;
        _Car(scene, 2.0f, RideScene.LANE_Z);
        _Ride(FRAME * 2);

        Assert.Equal(".5", scene.textDistance.text);
        Assert.Equal("2.7 s", scene.textHightSpeedTime.text);
        Assert.Equal("17", scene.moto.ss.textScore.text);
    }
}
