// Does the Unity engine's part, which these machines lack: builds the scene that the game's scene file
// would hold, then runs its frames, fed with typed mouse input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using IxriFen.ShootyBird.Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// Builds the game's scene in a fresh one and gives its GameManager; the first frame wakes it.
    /// </summary>
    public static GameManager Build()
    {
        // Clears the objects, pending destroys, contacts and clock left by an earlier Build, so
        // each call, one per test for example, starts from an empty scene at time 0.
        Engine.NewScene();
        // First in the scene, so that its Start measures the view before the clouds read its Width.
        GameObject manager = Make("GameManager");
        GameObject camera = Make("Main Camera", null, 0, 0);
        camera.transform.position = new Vector3(0, 0, -10);
        // Camera.main finds the camera by this tag, and both the click command and the tests turn
        // world points into screen pixels through it.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        GameObject bullet = Prefab("Bullet", 0.1f);
        bullet.tag = "Bullet";
        bullet.AddComponent<AudioSource>();
        bullet.AddComponent<Rigidbody2D>();
        // The engine pushes the body by this force, turned by the object's rotation. A clone
        // therefore speeds up at 40 units a second squared along its own up direction. In this
        // scene only bullets carry a ConstantForce2D, which is how the tests count them.
        bullet.AddComponent<ConstantForce2D>().relativeForce = new Vector2(0, 40);

        // The gun sits at (0, -4), the point from which the tests measure bullet flight.
        GameObject gun = Make("Gun", null, 0, -4);
        BulletSpawnController bulletSpawn = Add<BulletSpawnController>(gun, "_bulletPrefab", bullet,
            "_particleSystem", gun.AddComponent<ParticleSystem>(), "_gunImage", gun.AddComponent<SpriteRenderer>(),
            "_gunHeat", Fade(new Color(1, 1, 1), new Color(1, 0, 0)));

        // Find reaches the children of these three parents, and Show lists them, only while their
        // parent is active.
        GameObject mainMenu = Make("MainMenu");
        Button play = Make("PlayButton", mainMenu).AddComponent<Button>();
        Make("ExitButton", mainMenu).AddComponent<Button>();

        GameObject scoreUi = Make("ScoreUI");
        GameObject scoreText = Make("ScoreText", scoreUi);
        scoreText.AddComponent<Text>();
        scoreText.AddComponent<ScoreController>();
        GameObject heatBar = Make("HeatBar", scoreUi);
        heatBar.AddComponent<Slider>();
        Add<HeatBarController>(heatBar, "_sliderBar", heatBar.AddComponent<Image>(), "_colour", Fade(new Color(0, 1, 0), new Color(1, 0, 0)));

        GameObject gameOverUi = Make("GameOverUI");
        Make("GameOverScoreText", gameOverUi).AddComponent<Text>();
        Make("GameOverHighScoreText", gameOverUi).AddComponent<Text>();
        Button menu = Make("MenuButton", gameOverUi).AddComponent<Button>();

        foreach (float y in new[] { 2.5f, 4.0f })
        {
            GameObject cloud = Make("Cloud", null, 0, y);
            cloud.AddComponent<SpriteRenderer>();
            Add<CloudController>(cloud, "_speed", -0.5f);
        }

        // These fields are set right after AddComponent and before any frame runs, so the
        // manager's Awake and Start already see them.
        GameManager gameManager = Add<GameManager>(manager, "_birdPrefab", Bird("Bird", false),
            "_badBirdPrefab", Bird("BadBird", true), "_mainMenuUi", mainMenu, "_gameOverUi", gameOverUi,
            "_scoreUi", scoreUi, "_bulletSpawn", bulletSpawn);
        play.onClick.AddListener(gameManager.StartGame);
        menu.onClick.AddListener(gameManager.StartMainMenu);
        return gameManager;
    }

    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent.transform);
        }
        return gameObject;
    }

    /// <summary>Adds a component and sets its serialized fields, given as name, value pairs.</summary>
    private static T Add<T>(GameObject gameObject, params object[] fields) where T : Component
    {
        T component = gameObject.AddComponent<T>();
        // Fields come in name, value pairs, so i steps by two. An odd count throws
        // IndexOutOfRangeException. A name that matches no non-public instance field of T makes
        // GetField give null, and SetValue then throws.
        for (int i = 0; i < fields.Length; i += 2)
        {
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
        return component;
    }

    /// <summary>An inactive object, out of play, with a blank sprite, a collider and a lifetime.</summary>
    private static GameObject Prefab(string name, float radius)
    {
        GameObject prefab = Make(name);
        // While inactive, the prefab gets no messages and FindObjectsOfType skips it, so only its
        // active clones are counted or collide.
        prefab.SetActive(false);
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<CircleCollider2D>().radius = radius;
        prefab.AddComponent<DestroyTimeout>();
        return prefab;
    }

    private static GameObject Bird(string name, bool bad)
    {
        // A bird's radius of 0.5 plus a bullet's 0.1 means the two touch once their centres are
        // less than 0.6 apart.
        GameObject bird = Prefab(name, 0.5f);
        Add<BirdController>(bird, "_isBad", bad);
        return bird;
    }

    /// <summary>
    /// Time 0 gives from and time 1 gives to; halfway from white to red gives (1, 0.5, 0.5).
    /// </summary>
    private static Gradient Fade(Color from, Color to)
    {
        return new Gradient { colorKeys = new[] { new GradientColorKey(from, 0), new GradientColorKey(to, 1) } };
    }

    /// <summary>Reads one command a line and prints what the screen would show after each.</summary>
    public static void Main()
    {
        Build();
        bool quit = false;
        // Application.Quit raises this event; the flag then ends the loop and skips the final
        // Show.
        Application.quitting += () => quit = true;
        // The first frame sends Awake and Start, so the opening Show already sees the scene set
        // up.
        Engine.RunFrame();
        Show();
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "wait")
            {
                // Frames run until the sum of steps reaches the given seconds, about 50 frames of
                // 0.02 s for wait 1. The number is parsed again on every pass, and a quit stops
                // the loop early.
                for (float t = 0; t < Number(words[1]) && !quit; t += Time.deltaTime)
                {
                    Engine.RunFrame();
                }
            }
            else if (words.Length == 3 && words[0] == "click")
            {
                // The world point becomes screen pixels. With the camera at the origin the view is
                // about 17.78 by 10 units over 800 by 450 pixels, so click 3 1 presses at (535,
                // 270).
                Input.Click(Camera.main.WorldToScreenPoint(new Vector3(Number(words[1]), Number(words[2]))));
                Engine.RunFrame();
            }
            else if (words.Length == 2 && words[0] == "press" && GameObject.Find(words[1])?.GetComponent<Button>() != null)
            {
                GameObject.Find(words[1]).GetComponent<Button>().onClick.Invoke();
                Engine.RunFrame();
            }
            else
            {
                Console.WriteLine("commands: wait SECONDS | click X Y | press BUTTON");
                continue;
            }
            if (!quit)
            {
                Show();
            }
        }
    }

    private static float Number(string word)
    {
        // The invariant culture makes a dot the decimal mark whatever the system locale; text that
        // is not a number throws FormatException.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static void Show()
    {
        Console.WriteLine($"-- at {Time.time:0.00}s");
        foreach (Text text in GameObject.FindObjectsOfType<Text>())
        {
            // Line breaks inside a text become spaces, so each text prints on one line.
            Console.WriteLine($"{text.gameObject.name}: {text.text.Replace("\r\n", " ")}");
        }
        Console.WriteLine("buttons: " + string.Join(", ", GameObject.FindObjectsOfType<Button>().Select(b => b.gameObject.name)));
        foreach (Slider slider in GameObject.FindObjectsOfType<Slider>())
        {
            Console.WriteLine($"heat bar: {slider.value:0.00}");
        }
        Console.WriteLine("gun tint: " + GameObject.Find("Gun").GetComponent<Renderer>().material.color);
        foreach (BirdController bird in GameObject.FindObjectsOfType<BirdController>())
        {
            // Clones are named after their prefab with (Clone) added, and that suffix is cut off
            // here.
            Console.WriteLine($"{bird.gameObject.name.Replace("(Clone)", "")} at {bird.transform.position}");
        }
    }
}
