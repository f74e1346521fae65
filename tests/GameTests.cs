/*
 * Plays the game end to end through `Host`: each test may write a save file into its own temp
 * folder, starts the host, taps cars or named buttons, lets time pass, then checks the active
 * scene objects, `GameVars`, `PlayerData` and the save file the game writes back. `GameVars`,
 * `PlayerData`, `IronSourceEvents` and console output are static and shared, so the tests rely on
 * the assembly running them one at a time. `WaitUntil` polls frame by frame and fails the test if
 * its condition never holds.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's jobs, played through the host's own scenes, taps and frames.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The JSON is left open so each test appends its own fields and the closing brace; with
    /// `firstOpen` false the tutorial is skipped.
    /// </summary>
    const string Returning = "{\"firstOpen\":false";

    /// <summary>
    /// xUnit makes a new instance for each test, so each test saves into its own folder, and a
    /// second `Start` within one test reads what the first run saved.
    /// </summary>
    readonly string dataPath = Directory.CreateTempSubdirectory("game").FullName;
    readonly StringWriter log = new StringWriter();

    Core core
    {
        get { return GameVars.CoreInstance; }
    }

    /// <summary>
    /// A new run of the host, with this save file if one is given.
    /// </summary>
    void Start(string save = null)
    {
        // This is set before `Host.Start` so the game loads and saves in this test's folder.
        Application.persistentDataPath = dataPath;
        if (save != null)
        {
            // With no argument nothing is written, so the run reads whatever is already in the
            // folder, or finds no save at all.
            File.WriteAllText(Path.Combine(dataPath, "savedGameX.gd"), save);
        }
        Console.SetOut(log);
        Host.Start();
        // This short wait lets loading pass; the first test checks that `LoadScreen` is gone by
        // then.
        Host.Wait(0.1);
    }

    SaveData Saved()
    {
        return JsonUtility.FromJson<SaveData>(File.ReadAllText(Path.Combine(dataPath, "savedGameX.gd")));
    }

    Car Car(int id)
    {
        // The first test shows the opening pair at pool indexes 0 (left or right) and 1 (up or
        // down).
        return core.carManager.cars[id].GetComponent<Car>();
    }

    static void TapCar(Car car)
    {
        Host.Tap(car.transform.position.x, car.transform.position.y);
    }

    static bool Open(string name)
    {
        // `GameObject.Find` returns only active objects, and Unity's implicit bool turns null into
        // false, so this tells whether a panel is showing.
        return GameObject.Find(name);
    }

    static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Txt>().text;
    }

    static void WaitUntil(Func<bool> done, double seconds)
    {
        // The loop waits at most `seconds * 60` frames and stops early once `done` holds; the
        // final assert turns a timeout into a failure.
        for (int i = 0; i < seconds * 60 && !done(); i++)
        {
            Host.Wait(1 / 60d);
        }
        Assert.True(done());
    }

    [Fact]
    public void StartLeadsToTheGameSceneWithThePoolAndTheFirstPair()
    {
        Start(Returning + ",\"best\":7}");

        Assert.False(Open("LoadScreen"));
        Assert.Equal(7, PlayerData.saveData.best);
        Assert.Equal(25, core.carManager.cars.Count);
        Assert.Equal(2, core.carManager.cars.Count(c => c.active));
        Assert.Contains(Car(0).direction, new[] { "left", "right" });
        Assert.Contains(Car(1).direction, new[] { "up", "down" });
        Assert.True(Open("MaxOverlay"));
        Assert.False(Open("GameOver"));
    }

    [Fact]
    public void AVehicleThatClearsTheCrossingScoresOnce()
    {
        Start(Returning + "}");
        Host.Wait(1);
        // Braking car 0 lets car 1 cross alone, and car 1 is the one marked as having given the
        // point.
        TapCar(Car(0));

        WaitUntil(() => GameVars.score == 1, 6);
        Assert.True(Car(1).hasGivenPoint);
        // The extra half second checks that the same crossing does not score again.
        Host.Wait(0.5);

        Assert.Equal(1, GameVars.score);
        Assert.Equal("1", core.score.text);
    }

    [Fact]
    public void ATapBrakesAVehicleAndASecondTapReleasesIt()
    {
        Start(Returning + "}");
        Host.Wait(1);
        Car car = Car(0);

        TapCar(car);
        Host.Wait(0.5);
        Vector3 stopped = car.transform.position;
        Host.Wait(0.5);
        Assert.True(car.wasTapped);
        Assert.Equal(stopped.x, car.transform.position.x, 2);

        TapCar(car);
        Host.Wait(0.5);
        Assert.False(car.wasTapped);
        Assert.Equal(car.savedVelocity.x, car.body.velocity.x, 2);
    }

    [Fact]
    public void ACrashBetweenTwoDirectionsEndsTheRoundAndSavesTheBest()
    {
        Start(Returning + ",\"best\":3,\"newsLoc\":9}");
        // A score of 4 set directly beats the saved best of 3, and with no taps the first pair
        // runs into each other.
        GameVars.score = 4;

        WaitUntil(() => core.gameIsOver, 6);
        Assert.True(Car(0).crashed && Car(1).crashed);
        // `GameOver` appears between 1.9 and 2.1 seconds after the crash.
        Host.Wait(1.9);
        Assert.False(Open("GameOver"));
        Host.Wait(0.2);

        Assert.True(Open("GameOver"));
        Assert.False(Open("ContinuePopup"));
        Assert.Equal("4", Text("GameOverScore"));
        Assert.Equal("4", Text("BestScore"));
        Assert.Equal(4, Saved().best);
        // The save written at game over carries `newsLoc` back to 0.
        Assert.Equal(0, Saved().newsLoc);
        Assert.DoesNotContain(core.carManager.cars, c => c.active);
    }

    /// <summary>
    /// A new run whose first round crashes at a score of 5, up to the continue offer.
    /// </summary>
    void ReachTheContinueOffer()
    {
        Start(Returning + "}");
        // At 5 the round ends with the continue offer instead of `GameOver`, unlike the score of 4
        // above.
        GameVars.score = 5;
        WaitUntil(() => core.gameIsOver, 6);
        Host.Wait(2.1);
        Assert.True(Open("ContinuePopup"));
    }

    [Fact]
    public void TheContinueOfferAtFiveKeepsTheScoreOnlyOnce()
    {
        ReachTheContinueOffer();
        Assert.False(Open("MaxOverlay"));

        // Continuing keeps the score at 5, and play resumes within 1.1 seconds.
        Host.Tap("tapToContinue");
        Assert.False(Open("ContinuePopup"));
        Assert.False(core.gameIsOver);
        Assert.Equal(5, GameVars.score);
        Host.Wait(1.1);
        Assert.Contains(core.carManager.cars, c => c.active);

        WaitUntil(() => core.gameIsOver, 10);
        Host.Wait(2.1);
        // The second crash in the same round goes straight to `GameOver`, so the offer comes once.
        Assert.False(Open("ContinuePopup"));
        Assert.True(Open("GameOver"));
    }

    [Fact]
    public void TheContinueWaitsForARewardAfterTheCloseAndEndsWhenTheVideoFailsToShow()
    {
        ReachTheContinueOffer();
        // The SDK sends the reward after the close.
        Action<IronSourcePlacement> rewarded = IronSourceEvents.onRewardedVideoAdRewardedEvent;
        // Holding the handler and clearing the event keeps the reward from arriving during the
        // tap; calling it afterwards delivers it late, and the round still resumes.
        IronSourceEvents.onRewardedVideoAdRewardedEvent = null;
        Host.Tap("tapToContinue");
        rewarded(new IronSourcePlacement());
        Host.Wait(1.1);
        Assert.False(Open("GameOver"));
        Assert.False(core.gameIsOver);

        // This starts a fresh run for the second case.
        ReachTheContinueOffer();
        // The video fails to show: no reward and no close, only the failed event.
        IronSourceEvents.onRewardedVideoAdRewardedEvent = null;
        IronSourceEvents.onRewardedVideoAdClosedEvent = null;
        Host.Tap("tapToContinue");
        IronSourceEvents.onRewardedVideoAdShowFailedEvent(new IronSourceError());
        Assert.True(Open("GameOver"));
        Assert.False(Open("ContinuePopup"));
    }

    [Fact]
    public void RetryStartsANewRoundAtZero()
    {
        Start(Returning + ",\"best\":9}");
        WaitUntil(() => core.gameIsOver, 6);
        Host.Wait(2.1);
        Assert.Equal("9", Text("BestScore"));

        // Retry resets the score to 0 and blanks its text, while the saved best stays 9 because
        // the round scored nothing higher.
        Host.Tap("retryBtn");
        Assert.False(Open("GameOver"));
        Assert.False(core.gameIsOver);
        Assert.Equal(0, GameVars.score);
        Assert.Equal(string.Empty, core.score.text);
        Assert.Contains(core.carManager.cars, c => c.active);
        Assert.Equal(9, Saved().best);

        WaitUntil(() => core.gameIsOver, 10);
        Host.Wait(2.1);
        Assert.True(Open("GameOver"));
        // The interstitial that retry asks for fails to show: no close follows.
        IronSourceEvents.onInterstitialAdShowFailedEvent(new IronSourceError());
        Assert.False(Open("GameOver"));
        Assert.False(core.gameIsOver);
    }

    [Fact]
    public void TheFirstRunTutorialEndsWithFirstOpenSavedFalse()
    {
        // With no save file the run counts as a first open and shows the tutorial.
        Start();
        Host.Wait(3);
        Assert.True(Open("tutorial0"));
        // The tutorial holds both cars braked; tapping car 1 leaves step 0 open, and only car 0
        // releases it.
        Assert.True(Car(0).wasTapped && Car(1).wasTapped);
        TapCar(Car(1));
        Assert.True(Open("tutorial0"));

        TapCar(Car(0));
        Assert.False(Open("tutorial0"));
        WaitUntil(() => GameVars.score == 1, 6);
        Host.Wait(2.1);
        Assert.True(Open("tutorial1"));

        TapCar(Car(0));
        WaitUntil(() => GameVars.score == 2, 6);
        Host.Wait(1.6);
        Assert.True(Open("tutorial2"));
        // The help button stays hidden until `tutorialDone` is tapped, which also saves
        // `firstOpen` as false.
        Assert.False(Open("questionButton"));

        Host.Tap("tutorialDone");
        Assert.False(Saved().firstOpen);
        Assert.True(Open("questionButton"));
    }

    [Fact]
    public void HelpIsLockedUntilTheTutorialIsDoneAndPausesTheGame()
    {
        Start();
        // The button is inactive during the tutorial, so `GameObject.Find` cannot reach it;
        // `Transform.Find` under `MaxOverlay` can, and the click is sent straight to it.
        core.MaxOverlay.transform.Find("questionButton").gameObject.SendMessage("OnMouseDown");
        Assert.False(Open("HelpPopup"));

        Start(Returning + "}");
        Host.Tap("questionButton");
        Assert.True(Open("HelpPopup"));
        Assert.False(Open("MaxOverlay"));
        Vector3 at = Car(0).transform.position;
        Host.Wait(1);
        // With help open, a car keeps the same position over a full second, so play is paused.
        Assert.Equal(at, Car(0).transform.position);

        Host.Tap("closeHelp");
        Assert.False(Open("HelpPopup"));
        Host.Wait(0.5);
        Assert.NotEqual(at, Car(0).transform.position);
    }

    [Fact]
    public void TheAudioAndHapticsTogglesAreSavedAndHapticsOffIsSilent()
    {
        Start(Returning + "}");
        Host.Tap("NoteButton");
        Assert.False(Saved().audioEnabled);
        Assert.True(AudioListener.pause);
        // Audio off shows the note button at half alpha.
        Assert.Equal(0.5f, GameObject.Find("NoteButton").GetComponent<Image>().color.a);

        Host.Tap("HapticsButton");
        Assert.False(Saved().haptics);
        // Clearing the log keeps only output from after haptics were turned off, so the audio
        // toggle must print no `Haptic:` line.
        log.GetStringBuilder().Clear();
        Host.Tap("NoteButton");
        Assert.True(Saved().audioEnabled);
        Assert.False(AudioListener.pause);
        Assert.DoesNotContain("Haptic:", log.ToString());

        Host.Tap("HapticsButton");
        Assert.True(Saved().haptics);
        // Turning haptics back on gives selection feedback at once.
        Assert.Contains("Haptic: Selection", log.ToString());
    }

    [Fact]
    public void RemovedAdsTakesTheButtonAwayNowAndAtTheNextLoad()
    {
        Start(Returning + "}");
        core.RemovedAds();
        Host.Wait(0.1);
        Assert.False(Open("RemoveAds"));
        Assert.True(Saved().removedAds);

        // This reloads the save just written, which keeps `removedAds` and `firstOpen` false, so
        // the help button shows while the remove-ads button stays gone.
        Start();
        Assert.False(Open("RemoveAds"));
        Assert.True(Open("questionButton"));
    }

    [Fact]
    public void TheLoggerPanelHoldsTheTracesAndOpensClearsAndCloses()
    {
        Start(Returning + "}");
        TMPro.TMP_Text text = core.logger.GetComponentsInChildren<TMPro.TextMeshProUGUI>()[0];
        Assert.False(Open("Logger"));
        // Read while the panel is closed, the text already holds the startup traces.
        Assert.Contains("Application Started", text.text);
        Assert.Contains("Services Inited", text.text);

        Host.Tap("openLogger");
        Assert.True(Open("Logger"));
        Host.Tap("clearLogger");
        Assert.Equal(string.Empty, text.text);
        Host.Tap("closeLogger");
        Assert.False(Open("Logger"));
    }

    [Fact]
    public void AnUnreadableSaveGivesAFreshOne()
    {
        Start("{ not json");

        // Bad JSON yields a fresh save with its defaults: a first open, a best of 0 and haptics
        // on.
        Assert.True(PlayerData.saveData.firstOpen);
        Assert.Equal(0, PlayerData.saveData.best);
        Assert.True(PlayerData.saveData.haptics);
    }
}
