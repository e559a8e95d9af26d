using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, through the scene that examples/Ride builds, with the menu's settings as given.
/// </summary>
public class JobTests
{
    private const float FRAME = 1.0f / 60.0f;

    private static RideScene _Scene(int trace = 0, int bike = 0)
    {
        CommonData.gameMusic = 1;
        CommonData.menuMusic = 1;
        CommonData.sensivity = 1.0f;
        CommonData.selectedTrace = trace;
        CommonData.selectedMotorcycle = bike;
        StaticData.Score = 5;

        RideScene scene = new RideScene();
        Engine.RunFrame(FRAME);

        return scene;
    }

    [Fact]
    public void TraceSetup()
    {
        CommonData.sensivity = 1.5f;
        RideScene scene = _Scene(9, 4);
        Init_Trace trace = scene.initTrace;

        Assert.Same(trace.day, RenderSettings.skybox);
        Assert.Equal(1.0f, trace.materials[1].color.g);
        Assert.True(trace.directionalLight1.activeSelf);
        Assert.False(trace.directionalLight3.activeSelf);
        Assert.True(trace.traces5[2].activeSelf);
        Assert.Equal(1, Array.FindAll(trace.traces3, t => t.activeSelf).Length);
        Assert.True(trace.motorcycles[4].activeSelf);
        Assert.Equal(1, Array.FindAll(trace.motorcycles, m => m.activeSelf).Length);
        Assert.True(trace.toggleGameMusic.isOn);
        Assert.Equal(0, StaticData.Score);

        scene = _Scene(7, 0);
        Assert.Same(scene.initTrace.night, RenderSettings.skybox);
        Assert.Equal(0.3f, scene.initTrace.materials[0].color.r);
        Assert.True(scene.initTrace.directionalLight3.activeSelf);
        Assert.True(scene.initTrace.traces1[1].activeSelf);
        Assert.Equal(1.0f, scene.initTrace.sensivitySlider.value);
    }
}
