// The start: plays the Unity player's part. It holds the build's scene list (scene 0 with
// LoadScreen, scene 1 the game, with the objects the scripts look up) and the CarSender prefab,
// runs frames at 60 a second of game time and delivers taps, as the commands on standard input ask.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    static readonly string[] Screens = { "MaxOverlay", "GameOver", "ContinuePopup", "HelpPopup", "tutorial0", "tutorial1", "tutorial2", "Logger" };

    public static void Main()
    {
        Start();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    /// <summary>
    /// A new run of the player: the scene list, the prefab, and scene 0 loading at the first frame.
    /// </summary>
    public static void Start()
    {
        Engine.Reset();
        GameVars.score = 0;
        Engine.scenes.Add(LoadScene);
        Engine.scenes.Add(GameScene);
        Engine.Register("CarSender", CarSender());
        SceneManager.LoadScene(0);
    }

    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }

        Console.WriteLine("> " + line.Trim());
        switch (words[0])
        {
            case "wait":
                Wait(Number(words[1]));
                break;
            case "tap":
                if (words.Length == 3)
                {
                    Tap(Number(words[1]), Number(words[2]));
                }
                else
                {
                    Tap(words[1]);
                }
                break;
            case "look":
                Console.Write(Look());
                break;
            case "pause":
            case "resume":
                foreach (Transform active in Object.FindObjectsOfType<Transform>())
                {
                    active.gameObject.SendMessage("OnApplicationPause", words[0] == "pause");
                }
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    public static void Wait(double seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Engine.Frame(1f / 60);
        }
    }

    /// <summary>
    /// OnMouseDown to the topmost collider at the world point (x, y).
    /// </summary>
    public static void Tap(double x, double y)
    {
        Collider2D hit = Physics2D.OverlapPoint(new Vector2((float)x, (float)y));
        if (hit)
        {
            hit.gameObject.SendMessage("OnMouseDown");
        }
        else
        {
            Console.WriteLine("nothing there");
        }
    }

    /// <summary>
    /// OnMouseDown to the active object of that name.
    /// </summary>
    public static void Tap(string name)
    {
        GameObject target = GameObject.Find(name);
        if (target)
        {
            target.SendMessage("OnMouseDown");
        }
        else
        {
            Console.WriteLine("no " + name + " on screen");
        }
    }

    /// <summary>
    /// The screen as text: the open overlays and popups, each visible text, each car on the board.
    /// </summary>
    public static string Look()
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendLine("open: " + string.Join(", ", Screens.Where(n => GameObject.Find(n))));

        foreach (TMP_Text text in Object.FindObjectsOfType<TMP_Text>().Where(t => t.text != string.Empty))
        {
            GameObject go = text.gameObject;
            string name = go.name == "text" ? go.transform.parent.gameObject.name : go.name;
            screen.AppendLine("text " + name + ": " + text.text.Trim().Replace("\n", " | "));
        }

        foreach (Car car in Object.FindObjectsOfType<Car>())
        {
            Vector3 at = car.transform.position;
            if (Math.Abs(at.x) < 4 && Math.Abs(at.y) < 6)
            {
                string state = car.crashed ? " crashed" : car.wasTapped ? " braking" : string.Empty;
                screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "car {0} {1} at {2:0.00} {3:0.00}{4}", car.carID, car.direction, at.x, at.y, state));
            }
        }

        return screen.ToString();
    }

    static double Number(string word)
    {
        return double.Parse(word, CultureInfo.InvariantCulture);
    }

    static void LoadScene()
    {
        new GameObject("LoadScreen").AddComponent<LoadScreen>();
    }

    static void GameScene()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>().Play();

        Core core = camera.AddComponent<Core>();
        core.balls = new List<BaseObj>();
        core.carManager = new GameObject("CarManager").AddComponent<CarManager>();
        core.carManager.cars = new List<BaseObj>();

        new GameObject("GameBoard");
        new GameObject("ScoreHolder");

        GameObject debugButtons = new GameObject("DebugButtons");
        foreach (string type in new[] { "leaderboard", "reportScore", "imageTest", "openLogger" })
        {
            Util.MakeButton(debugButtons, type, type);
        }
        core.logger = Child(debugButtons, "Logger").AddComponent<Logger>();
        Child(core.logger.gameObject, "LogText").AddComponent<TextMeshProUGUI>();

        new GameObject("logo").AddComponent<SpriteRenderer>();
        foreach (string name in new[] { "lineLeft", "lineRight", "lineUp", "lineDown" })
        {
            new GameObject(name).AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        }
        foreach (string name in new[] { "FireworkRed", "FireworkBlueCluster", "FireworkYellowCluster", "FireworkPurple" })
        {
            new GameObject(name).AddComponent<ParticleSystem>();
        }

        core.MaxOverlay = new GameObject("MaxOverlay").AddComponent<Canvas>();
        Button(core.MaxOverlay.gameObject, "questionButton", "helpBtn");
        Button(core.MaxOverlay.gameObject, "HapticsButton", "haptics");
        Button(core.MaxOverlay.gameObject, "NoteButton", "toggleAudio");
        Button(core.MaxOverlay.gameObject, "RemoveAds", "removeAds");

        core.GameOver = new GameObject("GameOver").AddComponent<Canvas>();
        Button(core.GameOver.gameObject, "retryBtn", "retry");
        foreach (string name in new[] { "GameOverScore", "BestScore" })
        {
            GameObject label = Child(core.GameOver.gameObject, name);
            label.AddComponent<TextMeshProUGUI>();
            label.AddComponent<Txt>();
        }

        core.ContinuePopup = new GameObject("ContinuePopup");
        Button(core.ContinuePopup, "tapToContinue", "continue");
        Child(core.ContinuePopup, "FillImage").AddComponent<Image>();

        core.HelpPopup = new GameObject("HelpPopup");
        Button(core.HelpPopup, "closeHelp", "closeHelp");

        core.tutorial0 = new GameObject("tutorial0");
        core.tutorial1 = new GameObject("tutorial1");
        core.tutorial2 = new GameObject("tutorial2");
        Button(core.tutorial2, "tutorialDone", "tutorialDone");

        core.handPointer = new GameObject("handPointer");
        core.handPointer.AddComponent<BaseObj>();
    }

    /// <summary>
    /// The prefab that CarManager pools: a tappable vehicle with its body, outline, sounds and
    /// particles.
    /// </summary>
    static GameObject CarSender()
    {
        GameObject car = new GameObject("CarSender");
        car.AddComponent<BaseButton>().type = "car";
        car.AddComponent<Car>();
        car.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        car.AddComponent<SpriteRenderer>();
        car.AddComponent<PolygonCollider2D>();
        car.AddComponent<AudioSource>();

        foreach (string name in new[] { "gasParticle", "Blaster", "Explode" })
        {
            GameObject particles = Child(car, name);
            particles.AddComponent<ParticleSystem>();
            particles.AddComponent<ParticleSystemRenderer>();
        }
        Child(car, "AudioBlast").AddComponent<AudioSource>();

        return car;
    }

    static void Button(GameObject parent, string name, string type)
    {
        Util.MakeButton(parent, type, name).gameObject.name = name;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }
}
