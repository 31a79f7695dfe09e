/*
 * Central game controller, exposed as the Instance singleton that bullets, clouds, score and heat
 * bars read. It switches between main menu, in-game and game-over states by toggling UI panels.
 * While in game it spawns birds at random heights on one screen edge, sends them to the other
 * edge, and forwards left clicks to the bullet spawner. At game over it saves the best score
 * through DataHelper and occasionally shows an ad through MonetizationManager.
 */
using PelroTra.Monetization;
using IxriFen.ShootyBird.Assets.Scripts;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    [SerializeField]
    private GameObject _birdPrefab;

    [SerializeField]
    private GameObject _badBirdPrefab;

    [SerializeField]
    private GameObject _mainMenuUi;

    [SerializeField]
    private GameObject _gameOverUi;

    [SerializeField]
    private GameObject _scoreUi;

    [SerializeField]
    private BulletSpawnController _bulletSpawn;

    public int Score { get; set; }

    private float _maxSpawnHeight;

    private float _width;

    private float _minSpawnHeight = -1;

    private float _startSpawnTime = 2.0f;

    public float Heat { get; set; }
    public float Width { get { return Mathf.Abs(_width); } }

    private GameStateEnum _gameState;

    private float deltaSpawn;

    private const int _SHOWADINTERVAL = 5;

    private int _gamesSinceLastAd = 0;

    private MonetizationManager _adManager;

    private int _countSinceLastBadSpawn = 0;

    void Awake()
    {
        // Instance is set in Awake so that other components can read it from their Start onwards.
        Instance = this;
        _adManager = new MonetizationManager(new UnityMonetizationAdapter("YOUR_UNITY_ADS_GAME_ID"));
        _adManager.Init();
    }

    // Use this for initialization
    void Start()
    {
        // Spawn bounds come from the camera viewport at this object's depth. With a top edge at y
        // 5, _maxSpawnHeight becomes 5 - 0.5 - 1 = 3.5; with a left edge at x -8, _width becomes
        // -8.8.
        float dist = (this.transform.position - Camera.main.transform.position).z;
        _maxSpawnHeight = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, dist)).y;
        _maxSpawnHeight = _maxSpawnHeight - _maxSpawnHeight * 0.1f - 1; // remove 10% from the height spawn to make sure it won't pop out of view
        _width = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, dist)).x;
        _width = _width + _width * 0.1f; // Add 10% outside the view

        StartMainMenu();

        // The exit button is found by name, so an active object named ExitButton must exist when
        // Start runs.
        GameObject.Find("ExitButton").GetComponent<Button>().onClick.AddListener(() => {
            // Close Application
            Application.Quit();
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (_gameState == GameStateEnum.InGame)
        {
            GameLoop();
        }
    }

    public void Spawn(Vector3 spawn, Vector3 dest)
    {
        GameObject bird;

        // Ensure if there are too many bad birds they are skipped
        if (_countSinceLastBadSpawn < 4)
        {
            bird = Instantiate(_birdPrefab);
            _countSinceLastBadSpawn += 1;
        }
        else if(_countSinceLastBadSpawn > 10)
        {
            bird = Instantiate(_badBirdPrefab);
            _countSinceLastBadSpawn = 0;
        }
        else if (UnityEngine.Random.Range(0, 10) > 7)
        {
            bird = Instantiate(_badBirdPrefab);
            _countSinceLastBadSpawn = 0;
        }
        else
        {
            bird = Instantiate(_birdPrefab);
            _countSinceLastBadSpawn += 1;
        }
        bird.transform.position = spawn;

        BirdController birdController = bird.GetComponent<BirdController>();
        birdController.DestinationTarget = dest;
    }

    public void StartMainMenu()
    {
        _gameState = GameStateEnum.MainMenu;
        _mainMenuUi.SetActive(true);
        _gameOverUi.SetActive(false);
        _scoreUi.SetActive(false);

    }

    public void StartGame()
    {
        deltaSpawn = 0;
        _gameState = GameStateEnum.InGame;
        _mainMenuUi.SetActive(false);
        _gameOverUi.SetActive(false);
        _scoreUi.SetActive(true);
        Score = 0;
        Heat = 0;
    }

    public void StartGameOverScreen()
    {
        _gameState = GameStateEnum.GameOver;
        _mainMenuUi.SetActive(false);
        _gameOverUi.SetActive(true);
        _scoreUi.SetActive(false);

        // The score texts are looked up after _gameOverUi is activated, because GameObject.Find
        // only returns active objects.
        Text gameOverScore = GameObject.Find("GameOverScoreText").GetComponent<Text>();
        gameOverScore.text = "Score:" + "\r\n" + Score;

        // Determine top score persistance

        // Load
        TopScore topScore = DataHelper.Load<TopScore>();

        // Validate data exists
        if(topScore == null)
        {
            topScore = new TopScore();
        }

        // The shown high score is the stored one unless this round beats it; for example, a stored
        // 40 and a score of 55 saves and shows 55.
        int newHighScore = topScore.Score;

        // Validate Store
        if (topScore.Score < this.Score)
        {
            topScore.Score = Score;
            newHighScore = Score;
        }

        // Update Meta
        topScore.LastPlay = DateTime.Now;
        topScore.GamesPlayed += 1;

        // Save Data
        DataHelper.Save(topScore);


        // Handle AD Stuff
        _gamesSinceLastAd += 1;
        // An ad is attempted from the sixth game over since the last shown ad. The counter resets
        // only when an ad actually shows, so later game overs keep retrying.
        if(_gamesSinceLastAd > _SHOWADINTERVAL)
        {
            if( _adManager.TryShowAdd(AdvertisementType.Basic))
            {
                _gamesSinceLastAd = 0;
            }
        }

        // Score
        Text gameOverHighScore = GameObject.Find("GameOverHighScoreText").GetComponent<Text>();
        gameOverHighScore.text = "High Score:" + "\r\n" + newHighScore;

        // cleanup
        foreach(BirdController item in GameObject.FindObjectsOfType<BirdController>())
        {
            Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// Shortest spawn gap: 2.0 s minus 0.1 s per full 20 points, floored at 0.75. A score of 45
    /// gives 1.8, and from 260 points the gap stays at 0.75.
    /// </summary>
    private float CalcMinSpawnTime()
    {
        int levelAdj = (int)(Score / 20f);
        return Mathf.Clamp(_startSpawnTime - levelAdj * 0.1f, 0.75f, 5.0f);
    }

    private void GameLoop()
    {
        // nextSpawn is redrawn every frame between the minimum gap and 3 s, so a bird spawns on
        // the first frame where elapsed time exceeds that frame's draw.
        deltaSpawn += Time.deltaTime;
        UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;
        float nextSpawn = UnityEngine.Random.Range(CalcMinSpawnTime(), 3.0f);

        if (deltaSpawn > nextSpawn)
        {
            Debug.Log(nextSpawn);
            deltaSpawn = 0;
            float spawnY = UnityEngine.Random.Range(_minSpawnHeight, _maxSpawnHeight);
            float destY = UnityEngine.Random.Range(_minSpawnHeight, _maxSpawnHeight);
            // For a camera centred at x 0, _width is negative, so birds start past the right edge
            // and head past the left.
            Spawn(new Vector2(-_width, spawnY), new Vector2(_width, destY));
        }

        // Clicks are handled only here, so the gun cannot fire outside the InGame state.
        if (Input.GetMouseButtonDown(0))
        {
            _bulletSpawn.Shoot();
        }
    }
}
