/*
 * Checks the game end to end through the scene GameScene builds. xUnit makes a new instance for
 * each test, so every test gets a fresh scene and its own data folder from the constructor. It
 * then drives the game only through frames, button presses and clicks given in world units.
 * Helpers count birds and bullets by component and read texts only from active objects, so an
 * object counts as on screen only when Find and FindObjectsOfType reach it. The clock moves in
 * fixed 0.02 s steps, so each Run span is a set number of frames and positions can be checked
 * within ranges.
 */
using System;
using System.IO;
using System.Linq;
using IxriFen.ShootyBird.Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game's jobs, through the example's scene and frames.</summary>
public class GameTests
{
    private readonly GameManager _game;

    public GameTests()
    {
        // The data folder is set before Build, so saved scores go to an empty temporary folder and
        // do not carry over between tests.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        _game = GameScene.Build();
        // The first frame wakes the scene, so every test starts at the main menu.
        Engine.RunFrame();
    }

    private static BirdController[] Birds => GameObject.FindObjectsOfType<BirdController>();
    /// <summary>
    /// In this scene only bullet clones carry a ConstantForce2D; the inactive prefab is not
    /// counted.
    /// </summary>
    private static int Bullets => GameObject.FindObjectsOfType<ConstantForce2D>().Length;

    private static void Run(float seconds)
    {
        // At 0.02 s a frame, Run(0.3f) runs about 15 frames.
        for (float t = 0; t < seconds; t += Time.deltaTime)
        {
            Engine.RunFrame();
        }
    }

    private static void Press(string button)
    {
        GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
        Engine.RunFrame();
    }

    private static void Click(float x, float y)
    {
        Input.Click(Camera.main.WorldToScreenPoint(new Vector3(x, y)));
        Engine.RunFrame();
    }

    private static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;

    /// <summary>Spawns birds that stay out of view; the first ones of a game are good.</summary>
    private void SpawnAside(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Start and target are the same far point, so the bird never moves, stays out of view
            // and meets no bullet.
            _game.Spawn(new Vector3(30, 30), new Vector3(30, 30));
        }
    }

    [Fact]
    public void TheStartShowsTheMainMenuAndExitQuits()
    {
        Assert.NotNull(GameObject.Find("PlayButton"));
        Assert.Null(GameObject.Find("ScoreText"));
        Assert.Null(GameObject.Find("GameOverScoreText"));
        bool quit = false;
        Application.quitting += () => quit = true;
        Press("ExitButton");
        Assert.True(quit);
    }

    [Fact]
    public void PlayStartsAGameWhereBirdsFlyInFromTheRightWithBadBirdsMixedIn()
    {
        SpawnAside(40);
        // FindObjectsOfType keeps the order of creation, so the letters follow the order in which
        // the birds were spawned.
        string kinds = string.Concat(Birds.Select(b => b.gameObject.name.StartsWith("Bad") ? 'B' : 'G'));
        Assert.StartsWith("GGGG", kinds);
        Assert.Contains("B", kinds);
        Assert.DoesNotContain(new string('G', 12), kinds);
        // Two bad birds are never closer than four good birds apart.
        Assert.DoesNotMatch("BG{0,3}B", kinds);

        _game.Score = 5;
        Press("PlayButton");
        Assert.Null(GameObject.Find("PlayButton"));
        Assert.Equal("Score: 0", TextOf("ScoreText"));
        Run(3.1f);
        // Aside birds sit at x = 30, so the only bird below that was spawned by the game itself.
        BirdController bird = Birds.Single(b => b.transform.position.x < 30);
        Assert.InRange(bird.transform.position.x, _game.Width - 3.5f, _game.Width - 0.01f);
        Assert.Equal(-_game.Width, bird.DestinationTarget.x);
        Assert.InRange(bird.transform.position.y, -1, 3.5f);
        Assert.InRange(bird.DestinationTarget.y, -1, 3.5f);
    }

    [Fact]
    public void AClickShootsTowardTheCursorAndOverheatingJamsTheGunWhileItCools()
    {
        Press("PlayButton");
        Click(3, 1);
        Transform bullet = GameObject.FindObjectsOfType<ConstantForce2D>().Single().transform;
        // One shot adds between 0.08 and 0.1 heat.
        Assert.InRange(_game.Heat, 0.08f, 0.1f);
        Run(0.3f);
        Vector3 flown = bullet.position - new Vector3(0, -4);
        Assert.True(flown.y > 0);
        // From the gun at (0, -4) toward (3, 1) the offset is (3, 5), so x / y is 3 / 5. In the
        // second shot, from (2, -4) toward (-1, 0), it is (-3, 4), or -3 / 4.
        Assert.Equal(3.0 / 5.0, flown.x / flown.y, 3);
        GameObject.Find("Gun").transform.position = new Vector3(2, -4);
        Click(-1, 0);
        Run(0.3f);
        flown = GameObject.FindObjectsOfType<ConstantForce2D>().Single(b => b.transform != bullet).transform.position - new Vector3(2, -4);
        Assert.Equal(-3.0 / 4.0, flown.x / flown.y, 3);

        for (int i = 0; i < 12; i++)
        {
            Click(3, 1);
        }
        Assert.True(_game.Heat > 1);
        int bullets = Bullets;
        Click(3, 1);
        Assert.Equal(bullets, Bullets);
        float heat = _game.Heat;
        Run(1.0f);
        // One second of cooling removes about 0.5 heat, and after it the gun fires again.
        Assert.InRange(_game.Heat, heat - 0.51f, heat - 0.49f);
        Click(3, 1);
        Assert.Equal(bullets + 1, Bullets);
    }

    [Fact]
    public void HitsScoreAndTheBadBirdEndsTheGameWithItsScoreSaved()
    {
        Press("PlayButton");
        SpawnAside(1);
        // The bird holds still at the point aimed at, so the shot's path crosses it.
        Birds[0].transform.position = Birds[0].DestinationTarget = new Vector3(0, 2);
        Click(0, 2);
        Run(0.7f);
        Assert.Equal("Score: 1", TextOf("ScoreText"));
        Assert.Empty(Birds);
        // The hit destroys the bullet along with the bird.
        Assert.Equal(0, Bullets);

        // Twelve more spawns are enough for a bad bird to appear, since the spawning test allows
        // no run of twelve good ones.
        SpawnAside(12);
        BirdController bad = Birds.First(b => b.gameObject.name.StartsWith("BadBird"));
        bad.transform.position = bad.DestinationTarget = new Vector3(0, 2);
        Click(0, 2);
        Run(0.7f);
        Assert.Equal("Score:\r\n1", TextOf("GameOverScoreText"));
        Assert.Equal("High Score:\r\n1", TextOf("GameOverHighScoreText"));
        Assert.Equal(1, DataHelper.Load<TopScore>().Score);
        Assert.Empty(Birds);

        Press("MenuButton");
        Assert.NotNull(GameObject.Find("PlayButton"));
        Assert.Null(GameObject.Find("GameOverScoreText"));
    }

    [Fact]
    public void TheSixthGameOverShowsAnAdAndAHigherSavedScoreStays()
    {
        DataHelper.Save(new TopScore { Score = 7 });
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // The console is captured because Advertisement.Show logs through Debug.Log, which writes
        // to the console.
        Console.SetOut(log);
        try
        {
            for (int game = 1; game <= 6; game++)
            {
                Assert.DoesNotContain("[Advertisement]", log.ToString());
                Press("PlayButton");
                _game.StartGameOverScreen();
                Assert.Equal("High Score:\r\n7", TextOf("GameOverHighScoreText"));
                Press("MenuButton");
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        // Exactly one ad line appears across the six game overs.
        Assert.Single(log.ToString().Split('\n'), line => line.StartsWith("[Advertisement]"));
        Assert.Equal((7, 6), (DataHelper.Load<TopScore>().Score, DataHelper.Load<TopScore>().GamesPlayed));
    }

    [Fact]
    public void TheHeatBarFollowsTheHeatClamped()
    {
        Press("PlayButton");
        GameObject bar = GameObject.Find("HeatBar");
        _game.Heat = 0.5f;
        Engine.RunFrame();
        Assert.Equal(_game.Heat, bar.GetComponent<Slider>().value);
        _game.Heat = 1.5f;
        Engine.RunFrame();
        // The slider clamps 1.5 down to 1, and the top of the green-to-red gradient is red.
        Assert.Equal(1, bar.GetComponent<Slider>().value);
        Assert.Equal(new Color(1, 0, 0), bar.GetComponent<Image>().color);
    }

    [Fact]
    public void ACloudPastTheLeftBoundComesBackAtTheRight()
    {
        Transform cloud = GameObject.Find("Cloud").transform;
        // The cloud starts just inside the left bound, so one frame of drift carries it past, and
        // it comes back at 2 * Width.
        cloud.position = new Vector3(-2 * _game.Width + 0.001f, 2.5f);
        Engine.RunFrame();
        Assert.Equal(2 * _game.Width, cloud.position.x);
        Assert.Equal(2.5f, cloud.position.y);
    }

    [Fact]
    public void DestroyTimeoutRemovesAnObjectAfterItsTime()
    {
        SpawnAside(1);
        Run(9.9f);
        Assert.Single(Birds);
        // A lifetime between 9.9 s and 10.1 s removes the bird.
        Run(0.2f);
        Assert.Empty(Birds);
    }
}
