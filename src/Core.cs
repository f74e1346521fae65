/*
 * Main scene controller. GameVars and PlayerData find it with Camera.main.GetComponent<Core>(), so
 * it must sit on the main camera. Start sets the frame rate, score text, tutorial objects, camera
 * shake and ad services, then loads the save. DataManager.Load calls back LoadComplete, which
 * starts the cars and, on a first open, the tutorial. Taps arrive as strings through ButtonClick.
 * GameEnd waits 2 seconds, then picks either the rewarded continue popup or the game-over screen.
 * tutorialState steps the first-run tutorial from 0 through 1, 1.5, 2 and 3 to 4.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.IO;
using MoreMountains.NiceVibrations;

public class Core : MonoBehaviour
{	
    /// <summary>
    /// Backing store for PlayerData.saveData. DataManager.Load replaces it as a whole object.
    /// </summary>
    public SaveData saveData;
    /// <summary>
    /// Start overwrites this with text built by Util.MakeText. FlashScore sets and animates it.
    /// </summary>
    public Txt score;

    public CamShakeSimple camShake; 

    /// <summary>
    /// InitServices replaces this with a newly constructed AdManager.
    /// </summary>
    public AdManager ISRef;
    public ThirdPartyService TJRef;

    public CarManager carManager;
    public Logger logger;

    public Canvas GameOver;
    public Sprite Board;
    public Canvas MaxOverlay;
    public GameObject HelpPopup;
    public GameObject ContinuePopup;

    public List<BaseObj> balls;
    public int ballLoc;
    public int ballAmt;

    /// <summary>
    /// Handle of the latest music fade. RestartMusic cancels it by id, so it relies on ToggleMusic
    /// having run first.
    /// </summary>
    public LTDescr audioID;
    public LTDescr repeatLooperID;

    public GameObject tutorial0;
    public GameObject tutorial1;
    public GameObject tutorial2;
    public GameObject handPointer;
    /// <summary>
    /// Stored as a double so that the in-between step 1.5 fits. That step means the first tutorial
    /// tap is done and the game is waiting for the first score flash. A value of 4 means the
    /// tutorial is finished.
    /// </summary>
    double tutorialState;

    List<string> headlines;

    static Dictionary<string, int> dq;

    /// <summary>
    /// DecideContinue offers the rewarded continue only while this is false.
    /// </summary>
    public bool hasUsedContinue = false;
    /// <summary>
    /// Makes GameEnd run once even if several crashes report it.
    /// </summary>
    public bool gameIsOver = false;

    public Core()
    {
        // The headline texts themselves are not read here. Only the list's Count is used, to wrap
        // saveData.newsLoc in ShowGameOver.
        headlines = new List<string>();
        headlines.Add("CAR CRASH ON WILLOW DR");
        headlines.Add("MORE CRASHES EVERY DAY");
        headlines.Add("MAYOR SAYS STOP SIGNS TOO EXPENSIVE");
        headlines.Add("REPAIR SHOP MAKING MILLIONS");
        headlines.Add("KIDS TO MOM: PUT DOWN THE PHONE!");
        headlines.Add("MAN ATE CEREAL WHILE DRIVING");
        headlines.Add("DOG FOUND IN DRIVERS SEAT");
        headlines.Add("SMART CARS NOT WORKING AS PLANNED");
        headlines.Add("VOTED WORST INTERSECTION IN TOWN");
        headlines.Add("BAN ON CARS PROPOSED");
    }

    // Start is called before the first frame update
    void Start()
    {
        GameAnalyticsSDK.GameAnalytics.Initialize();
        Application.targetFrameRate = 60;
        // Unity ignores targetFrameRate while vSync is on, so vSync is turned off for the 60 fps
        // cap to take effect.
        QualitySettings.vSyncCount = 0;

        logger.Setup();
        
        Util.trace("Application Started", true);

        InitServices();

        var scoreHolder = GameObject.Find("ScoreHolder");

        hasUsedContinue = false;

        score = Util.MakeText(scoreHolder, Fonts.Base, 140, Util.GetColor("FFFFFF", 1d), TextAlignmentOptions.Center);

        score.y = 0.35d;
        score.text = string.Empty;

        score.txt.characterSpacing = -6;

        // A dark grey at 0.1 alpha, which leaves the score faint until FlashScore tweens its
        // colour.
        score.txt.color = Util.GetColor("3a3434", 0.1);
        // A renderQueue of -1 makes the material fall back to its shader's own render queue.
        score.txt.material.renderQueue = -1;

        tutorial0.SetActive(false);
        tutorial1.SetActive(false);
        tutorial2.SetActive(false);

        handPointer.SetActive(false);

        camShake = this.gameObject.AddComponent<CamShakeSimple>();
        camShake.mainCamera = Camera.main;
        // The camera position is captured here, before any shake can move the camera.
        camShake.originalCameraPosition = Camera.main.transform.position;

        carManager.Setup();

        HelpPopup.SetActive(false);
        GameOver.gameObject.SetActive(false);
        ContinuePopup.SetActive(false);

        Tween.go(GameOver.gameObject.transform.Find("retryBtn").GetComponent<BaseButton>(), 0.3d, new TweenOptions { scale = 0.55d, repeat = -1, yoyo = true });

        var continueRef = ContinuePopup.transform.Find("tapToContinue").GetComponent<BaseObj>();

        Tween.go(continueRef, 0.3d, new TweenOptions { scale = 0.55d, yoyo = true, repeat = -1 });

        // Load calls LoadComplete before it returns, so carManager.Setup and the popup setup above
        // must finish before this line.
        DataManager.Load();

        // Retries the interstitial load every 3 seconds, starting after a 3 second delay.
        InvokeRepeating("LoadAds", 3, 3);
    }

    void LoadAds()
    {
        ISRef.TryInterstitialLoad();
    }

    void InitServices()
    {
        ISRef = new AdManager();
        // Setup starts the SDK, so it must run before any GetRewardAvailable or show call.
        ISRef.Setup();

        TJRef = new ThirdPartyService();
        TJRef.Setup();

        Util.trace("Services Inited", true);
    }

    public void LoadComplete()
    {

        if(PlayerData.saveData.removedAds)
        {
            // DestroyAds only removes the object named RemoveAds from the scene.
            DestroyAds();
        }

        UpdateAudio();
        UpdateHaptics();

        carManager.Begin();
        
        Debug.Log("LOAD COMPLETE " + PlayerData.saveData.firstOpen);

        if(PlayerData.saveData.firstOpen)
        {
            // The question button is hidden during the first-run tutorial. The helpBtn case also
            // ignores taps until tutorialState reaches 4.
            BaseButton qBtn = MaxOverlay.gameObject.transform.Find("questionButton").GetComponent<BaseButton>();
            
            qBtn.gameObject.SetActive(false);

            tutorialState = 0;
            Invoke("TutorialBegin", 2.5f);
        }
        else
        {
            // Returning players skip the tutorial. State 4 lets car taps and help work normally.
            tutorialState = 4;
        }

        Invoke("FadeOutLogo", 2f);
    }

    public void StartPointer()
    {
        handPointer.SetActive(true);
        Tween.go(handPointer.GetComponent<BaseObj>(), 0d, new TweenOptions { y = 0d, repeat = -1});
        Tween.go(handPointer.GetComponent<BaseObj>(), 0.3d, new TweenOptions {y = 0.29, repeat = -1, yoyo = true});
    }

    public void KillPointer()
    {
        // Stops the pointer's tweens but leaves it visible. Callers hide handPointer themselves.
        Tween.kill(handPointer.GetComponent<BaseObj>(), false);
    }

    public void TutorialBegin()
    {
        tutorialState = 1;

        carManager.cars[0].gameObject.GetComponent<Car>().CarTapped(false);
        carManager.cars[1].gameObject.GetComponent<Car>().CarTapped(false);
        
        tutorial0.SetActive(true);

        // Snaps the panel to zero scale and then grows it back with an overshooting ease, which
        // gives a pop-in.
        LeanTween.scale(tutorial0, new Vector3(0,0,0), 0);
        LeanTween.scale(tutorial0, new Vector3(1,1,1), 0.4f).setEaseOutBack();

        Invoke("StartPointer", 1f);
    }

    public void TutorialStage2()
    {
        tutorialState = 2;

        tutorial1.SetActive(true);

        LeanTween.scale(tutorial1, new Vector3(0,0,0), 0);
        LeanTween.scale(tutorial1, new Vector3(1,1,1), 0.4f).setEaseOutBack();

        Invoke("StartPointer", 1f);
    }

    public void TutorialStage3()
    {
        tutorialState = 3;

        tutorial2.SetActive(true);
        
        LeanTween.scale(tutorial2, new Vector3(0,0,0), 0);
        LeanTween.scale(tutorial2, new Vector3(0.499f,0.499f,0.499f), 0.4f).setEaseOutBack();

        GameObject.Find("FireworkRed").GetComponent<ParticleSystem>().Play();
        GameObject.Find("FireworkBlueCluster").GetComponent<ParticleSystem>().Play();
        GameObject.Find("FireworkYellowCluster").GetComponent<ParticleSystem>().Play();
        GameObject.Find("FireworkPurple").GetComponent<ParticleSystem>().Play();

        Util.Vibrate(HapticTypes.Success);
    }

    public void TutorialStage4()
    {
        tutorialState = 4;

        tutorial2.SetActive(false);
        
        // Saved at once so that the tutorial does not run again on the next launch.
        PlayerData.saveData.firstOpen = false;
        PlayerData.save();

        BaseButton qBtn = MaxOverlay.gameObject.transform.Find("questionButton").GetComponent<BaseButton>();
            
        qBtn.gameObject.SetActive(true);

        carManager.AllowCollisionTime = 6;
        carManager.speedIncrementer = 0;
        carManager.AllowCollisionTrigger();

        carManager.DelayedSend();
    }

    public void OpenHelp()
    {
        // Unlike ToggleHelp, this only ever opens the popup. Calling it while help is showing does
        // nothing.
        if(!HelpPopup.activeSelf)
        {
            ToggleHelp();
        }
    }

    void Update()
    {
        
    }

    public void KillNumber()
    {
        Tween.kill(score, false);
    }

    public void Tester2()
    {
        Util.trace("shazam", false);
        Handheld.Vibrate();
    }

    public void FadeOutLogo()
    {
        LeanTween.alpha(GameObject.Find("logo").gameObject, 0, 0.3f);
    }

    public void GameEnd()
    {
        if(gameIsOver)
        {
            return;
        }
        gameIsOver = true;

        BaseButton qBtn = MaxOverlay.gameObject.transform.Find("questionButton").GetComponent<BaseButton>();
            
        qBtn.gameObject.SetActive(false);

        camShake.StartShake();
        ToggleMusic(false);

        // Gives the 2 second shake and the music fade time to play before the
        // continue-or-game-over choice.
        Tween.delayed(DecideContinue, 2d);
    }

    public void DecideContinue()
    {
        bool hasVideoAvailable = ISRef.GetRewardAvailable();
        
        // Example: with an unused continue, a ready video and a score of 5, the continue popup
        // shows. A score of 4 goes straight to game over.
        if(hasUsedContinue == false && hasVideoAvailable == true && GameVars.score > 4)
        {
            ShowContinue();
        }
        else
        {
            ShowGameOver();
        }
    }

    public void ShowContinue()
    {
        float time = 5f;

        ContinuePopup.SetActive(true);

        MaxOverlay.gameObject.SetActive(false);

        Image fill = ContinuePopup.transform.Find("FillImage").GetComponent<Image>();

        // Drains the fill from 1 to 0 over the same 5 seconds after which ShowGameOver is invoked,
        // so the bar acts as the countdown.
        LeanTween.value(gameObject, (float _val) => { fill.fillAmount = _val; }, 1f, 0f, time);

        // The continue button's CancelInvoke("ShowGameOver") stops this, so the video's result
        // decides the outcome instead.
        Invoke("ShowGameOver", time);
    }

    /// <summary>
    /// Called when the rewarded video closes or fails to show. gotReward is true only if the reward
    /// event fired for this showing, so closing early ends the game.
    /// </summary>
    public void PostContinue()
    {
        if(ISRef.gotReward)
        {
            MaxOverlay.gameObject.SetActive(true);

            ContinuePopup.SetActive(false);

            // The continue path passes true here, while PostRetry passes false.
            carManager.ResetBoard(true);
        }
        else
        {
            ShowGameOver();
        }
    }

    public void ShowGameOver()
    {
        MaxOverlay.gameObject.SetActive(true);

        ContinuePopup.SetActive(false);

        // The best score is updated before it is shown, and saved at the end of this method.
        if(GameVars.score > PlayerData.saveData.best)
        {
            PlayerData.saveData.best = GameVars.score;
        }

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "RoundDone", GameVars.score);

        BaseButton qBtn = MaxOverlay.gameObject.transform.Find("questionButton").GetComponent<BaseButton>();
            
        qBtn.gameObject.SetActive(true);

        GameOver.gameObject.transform.Find("GameOverScore").GetComponent<Txt>().text = GameVars.score.ToString();
        GameOver.gameObject.transform.Find("BestScore").GetComponent<Txt>().text = PlayerData.saveData.best.ToString();

        PlayerData.saveData.newsLoc++;
        // Example: with 10 headlines, newsLoc 9 becomes 10, which is greater than 9, so it wraps
        // to 0.
        if(PlayerData.saveData.newsLoc > headlines.Count - 1)
        {
            PlayerData.saveData.newsLoc = 0;
        }

        carManager.End();

        GameOver.gameObject.SetActive(true);
        // Snaps the screen colour to black, then fades it to white over 1 second.
        LeanTween.color(GameOver.gameObject, Util.GetColor("000000", 1d), 0);
        LeanTween.color(GameOver.gameObject, Util.GetColor("FFFFFF", 1d), 1);

        PlayerData.save();
    }

    public void ToggleMusic(bool _state)
    {
        AudioSource audioSource = GetComponent<AudioSource>();

        if(_state)
        {
            // Pitch and volume share one value, so the music slows as it fades. It fades in over 2
            // seconds and out over 4 seconds.
            audioID = LeanTween.value(gameObject, (float _val) => {
                audioSource.pitch = _val;
                audioSource.volume = _val;
            }, 0f, 1f, 2f);
        }
        else
        {
            audioID = LeanTween.value(gameObject, (float _val) => {
                audioSource.pitch = _val;
                audioSource.volume = _val;
            }, 1f, 0f, 4f);
        }
    }

    public void UpdateHaptics()
    {
        BaseButton hapticsBtn = MaxOverlay.gameObject.transform.Find("HapticsButton").GetComponent<BaseButton>();

        if(!PlayerData.saveData.haptics)
        {
            hapticsBtn.gameObject.GetComponent<Image>().color = Util.GetColor("FFFFFF", 0.5d);
        }
        else
        {
            hapticsBtn.gameObject.GetComponent<Image>().color = Util.GetColor("FFFFFF", 1d);
        }
    }

    public void RestartMusic()
    {
        // Cancelling any fade still running stops it from overwriting the pitch and volume reset
        // below.
        LeanTween.cancel(audioID.id);

        AudioSource audioSource = GetComponent<AudioSource>();

        audioSource.pitch = 1f;
        audioSource.volume = 1f;

        audioSource.time = 0;
        audioSource.Play();
    }

    public void FlashScore(bool flash = true)
    {
        // Empty text means no score has been shown yet this round, so the first flash also hides
        // the logo.
        if(score.text == string.Empty)
        {
            LeanTween.alpha(GameObject.Find("logo").gameObject, 0, 0.2f);
        }

        if(flash != true)
        {
            score.text = string.Empty;
            return;
        }

        // Flashes gold and fades back to grey over 0.3 seconds, while the scale pops from 0.013 to
        // 0.01.
        score.text = GameVars.score.ToString();

        Tween.TweenTextColor(score, 0d, "ffc600", 1d);

        Tween.TweenTextColor(score, 0.3d, "3a3434", 1d);

        Tween.go(score, 0d, new TweenOptions {scale = 0.013});
        Tween.go(score, 0.3d, new TweenOptions {scale = 0.01, ease = LeanTweenType.easeInOutQuad});

        // Exact double comparisons hold here because tutorialState is only ever given the values
        // 0, 1, 1.5, 2, 3 and 4, all exactly representable. A flash at 1.5 leads to stage 2 after
        // 2 seconds. A flash at 2 leads to stage 3 after 1.5 seconds.
        if(tutorialState == 1.5d)
        {
            Invoke("TutorialStage2", 2f);
        }
        else if(tutorialState == 2)
        {
            Invoke("TutorialStage3", 1.5f);
        }
    }

    public void FlashLine(string direction)
    {
        string id = string.Empty;

        switch(direction)
        {
            case "left":
                id = "lineLeft";
                break;
            case "right":
                id = "lineRight";
                break;
            case "up":
                id = "lineUp";
                break;
            case "down":
                id = "lineDown";
                break;
        }

        Debug.Log("LINE IS " + id);

        LeanTween.alpha(GameObject.Find(id).gameObject, 1, 0);
        LeanTween.alpha(GameObject.Find(id).gameObject, 0, 0.3f);
    }

    public void ButtonClick(string _type, BaseButton _ref)
    {
        // The case strings must match the type strings given when each button is made, such as
        // "closeLogger" in Logger.Setup.
        switch (_type)
        {
            case "leaderboard":

                camShake.StartShake();
                break;

            case "reportScore":
                PlayerData.save();
                break;
            
            case "removeAds":
                break;

            case "closeLogger":
                logger.active = false;
                break;

            case "clearLogger":
                logger.Clear();
                Util.trace("should have cleared...", false);
                break;

            case "openLogger":
                logger.active = true;
                break;

            case "retry":
                Util.Vibrate(HapticTypes.Selection);


                // Retry always ends in PostRetry, either at once or when the interstitial closes or
                // fails to show.
                ISRef.ShowInterstitial();
                break;

            case "car":

                // Car taps are ignored before the tutorial starts and during the stage 3
                // celebration. At stage 1, taps on car 1 are ignored, so only car 0 can move the
                // tutorial on.
                if(tutorialState == 0)
                {
                    return;
                }
                else if(tutorialState == 1 && _ref.gameObject.GetComponent<Car>().carID == 1)
                {
                    return;
                }
                else if(tutorialState == 3)
                {
                    return;
                }

                // On a first open, taps run the scripted tutorial steps instead of the normal
                // CarTapped(true).
                if(PlayerData.saveData.firstOpen)
                {

                    CancelInvoke("StartPointer");

                    if(tutorialState == 1)
                    {
                        carManager.cars[0].gameObject.GetComponent<Car>().FlashCar();
                        carManager.cars[1].gameObject.GetComponent<Car>().CarTapped(false);

                        // 1.5 makes the next score flash schedule TutorialStage2.
                        tutorialState = 1.5f;

                        tutorial0.SetActive(false);
                        handPointer.SetActive(false);
                    }
                    else if(tutorialState == 2 && tutorial1.activeSelf)
                    {
                        // Subtracts 1 from car 0's saved horizontal velocity and zeroes the
                        // vertical part before releasing the car.
                        carManager.cars[0].gameObject.GetComponent<Car>().savedVelocity = new Vector2(carManager.cars[0].gameObject.GetComponent<Car>().savedVelocity.x -1, 0);

                        carManager.cars[0].gameObject.GetComponent<Car>().CarTapped(true);

                        tutorial1.SetActive(false);
                        handPointer.SetActive(false);

                        KillPointer();
                    }
                }
                else
                {
                    _ref.gameObject.GetComponent<Car>().CarTapped(true);
                }

                
                break;

            case "toggleAudio":
                Util.Vibrate(HapticTypes.Selection);

                PlayerData.saveData.audioEnabled = !PlayerData.saveData.audioEnabled;

                UpdateAudio();

                PlayerData.save();
                break;

            case "helpBtn":
                if(tutorialState < 4)
                {
                    return;
                }
                Util.Vibrate(HapticTypes.Selection);
                ToggleHelp();
                break;
            
            case "closeHelp":
                Util.Vibrate(HapticTypes.Selection);
                ToggleHelp();
                break;

            case "imageTest":
                Debug.Log("image test fired");
                break;

            case "tutorialDone":
                Util.Vibrate(HapticTypes.Selection);
                TutorialStage4();
                break;

            case "haptics":
                PlayerData.saveData.haptics = !PlayerData.saveData.haptics;

                UpdateHaptics();

                Util.Vibrate(HapticTypes.Selection);

                PlayerData.save();
                break;

            case "continue":
                // Stops the automatic game-over so that PostContinue decides the result once the
                // video ends.
                CancelInvoke("ShowGameOver");
                ISRef.ShowReward();
                break;
        }
    }

    public void PostRetry()
    {
        // Reached from AdManager after the interstitial is skipped, closed or fails to show.
        GameOver.gameObject.SetActive(false);
        carManager.ResetBoard(false);
    }

    public void UpdateAudio()
    {
        BaseButton audioButton = MaxOverlay.gameObject.transform.Find("NoteButton").GetComponent<BaseButton>();

        if(!PlayerData.saveData.audioEnabled)
        {
            // AudioListener.pause halts all audio in the scene, not just the music.
            AudioListener.pause = true;

            audioButton.gameObject.GetComponent<Image>().color = Util.GetColor("FFFFFF", 0.5d);

        }
        else
        {   
            AudioListener.pause = false;

            audioButton.gameObject.GetComponent<Image>().color = Util.GetColor("FFFFFF", 1d);
            
        }
    }

    public void ToggleHelp()
    {
        // While help is open, Time.timeScale is 0, which freezes time-based gameplay. Closing the
        // popup restores it to 1.
        if(HelpPopup.activeSelf)
        {
            MaxOverlay.gameObject.SetActive(true);
            HelpPopup.SetActive(false);
            Time.timeScale = 1f;

            if(PlayerData.saveData.firstOpen)
            {
                LeanTween.alpha(GameObject.Find("logo").gameObject, 0, 0.2f);

                // This is not written to disk here. It is saved by the next PlayerData.save.
                PlayerData.saveData.firstOpen = false;
                carManager.SendDelayedCar();
            }
        }
        else
        {
            MaxOverlay.gameObject.SetActive(false);
            HelpPopup.SetActive(true);
            Time.timeScale = 0;
        }
    }

    public void RemovedAds()
    {
        PlayerData.saveData.removedAds = true;

        DestroyAds();

        PlayerData.save();
    }

    public void DestroyAds()
    {
        var go = GameObject.Find("RemoveAds").GetComponent<BaseButton>();

        Destroy(GameObject.Find("RemoveAds"));
    }

    public void Tester()
    {
        Util.trace("yee haw!", false);
    }

    void OnApplicationPause(bool isPaused)
    {
        // Forwards the app's pause state to the IronSource SDK.
        IronSource.Agent.onApplicationPause(isPaused);
    }
}

/// <summary>
/// Saves and loads SaveData as JSON in savedGameX.gd under Application.persistentDataPath. A
/// missing file, an unreadable file or a null result all fall back to a default SaveData.
/// </summary>
public static class DataManager
{
    public static void Save()
    {
        File.WriteAllText(Application.persistentDataPath + "/savedGameX.gd", JsonUtility.ToJson(PlayerData.saveData));
    }

    public static void Load()
    {
        if(File.Exists(Application.persistentDataPath + "/savedGameX.gd"))
        {
            try
            {
                PlayerData.saveData = JsonUtility.FromJson<SaveData>(File.ReadAllText(Application.persistentDataPath + "/savedGameX.gd"));
            }
            catch(Exception)
            {
                // A parse failure becomes null here, and the check below then replaces it with
                // defaults.
                PlayerData.saveData = null;
            }

            if(PlayerData.saveData == null)
            {
                PlayerData.saveData = new SaveData();
            }
        }
        else
        {
            PlayerData.saveData = new SaveData();
        }

        // Every branch reaches this call, so loading always hands off to LoadComplete.
        GameVars.CoreInstance.LoadComplete();
    }
}
