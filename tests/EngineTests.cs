/*
 * Runs two components through fixed 1/60-second engine frames after `Engine.Reset`, checking a
 * cube's turn angle and a script's timed console line.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs that need no game scene, run through the engine stand-in's frames.
/// </summary>
public class EngineTests
{
    static void Run(double seconds)
    {
        // Rounding gives whole frames: `Run(1.9)` is 114 frames and `Run(0.2)` is 12, together 126
        // frames, or 2.1 seconds.
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Engine.Frame(1f / 60);
        }
    }

    [Fact]
    public void SpinningCubeTurnsItsSpeedEachSecondAndTogglesBack()
    {
        Engine.Reset();
        SpinningCube cube = new GameObject("cube").AddComponent<SpinningCube>();

        Run(1);
        // Sixty frames give 20 degrees; after the toggle, half a second brings the angle back to
        // 10, so the cube turns the other way at the same rate.
        Assert.Equal(20, cube.transform.eulerAngles.y, 2);

        cube.ToggleRotationDirection();
        Run(0.5);
        Assert.Equal(10, cube.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void ExampleScriptBragsTwoSecondsAfterItStarts()
    {
        Engine.Reset();
        StringWriter log = new StringWriter();
        // Console output is process-wide, which is one reason the assembly runs tests one at a
        // time.
        Console.SetOut(log);
        new GameObject("example").AddComponent<ExampleScript>();

        Run(1.9);
        Assert.DoesNotContain("brag", log.ToString());

        Run(0.2);
        Assert.Contains("brag", log.ToString());
    }
}
