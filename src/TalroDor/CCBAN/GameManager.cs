/*
 * Runs a round of the game. Start checks the brick arrays, measures the screen and builds the grid
 * container, walls and player, then begins play. In normal mode each Update spawns bricks from
 * off-screen, spawns level-up cells and coins at random points, and widens the brick count range
 * over time. When the player reports a collision, the round ends: tracked objects are destroyed,
 * the best score is stored and the game over screen is shown. Replay restarts the round, and the
 * main-menu button loads the hall scene.
 */
using TalroDor.BallX;
using TalroDor.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using SeldeNex;

namespace TalroDor.CCBAN
{
    /// <summary>
    /// Game manager
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the last GameManager to wake is the one stored.
        /// </summary>
        public static GameManager instance;

        public Transform tipUI;

        [SerializeField] private float speed = 10f;

        /// <summary>
        /// Seconds between player shots at the start. Each level-up subtracts
        /// upgradeSpawnFrequency, with a floor of 0.1.
        /// </summary>
        [SerializeField] private float startSpawnFrequency = .25f;
        [SerializeField] private float upgradeSpawnFrequency = .05f;

        /// <summary>
        /// Every timeToUpgradeMaxCellCount seconds the maximum brick count rises by
        /// upgradeMaxCellCount; the minimum uses its own pair the same way.
        /// </summary>
        [SerializeField] private float timeToUpgradeMaxCellCount = 1f;
        [SerializeField] private int upgradeMaxCellCount = 2;

        [SerializeField] private float timeToUpgradeMinCellCount = 4f;
        [SerializeField] private int upgradeMinCellCount = 1;

        /// <summary>
        /// StartGame resets both count bounds to this value, so the first bricks hold exactly 1.
        /// </summary>
        private int startMinCellCount = 1;

        [SerializeField] private float brickTravelingTime = 10f;
        [SerializeField] private float minTimeToSpawnBricks = 1f;
        [SerializeField] private float maxTimeToSpawnBricks = 3f;

        /// <summary>
        /// Seconds until the next brick; it is redrawn from the min/max range after each spawn.
        /// </summary>
        private float currentTimeToSpawnBricks = 1f;
        private float currentSpawnFrequency;

        private int currentMinCellCount;
        private int currentMaxCellCount;

        [SerializeField] private float minTimeToSpawnLevelUp = 10f;
        [SerializeField] private float maxTimeToSpawnLevelUp = 20f;

        [SerializeField] private float minTimeToSpawnCoin = 10f;
        [SerializeField] private float maxTimeToSpawnCoin = 20f;

        [SerializeField] private Color[] cellColors;
        [SerializeField] private int colorStep = 10;
        /// <summary>
        /// Parallel arrays: brickProbabilities[i] is the relative weight of brickPrefabs[i]. Start
        /// rejects arrays of differing length.
        /// </summary>
        [SerializeField] private Cell[] brickPrefabs;
        [SerializeField] private float[] brickProbabilities;

        [SerializeField] private LevelUpCell levelUpPrefab;
        [SerializeField] private AddCoin addCoinPrefab;

        [SerializeField] private BoxCollider2D leftWall;
        [SerializeField] private BoxCollider2D rightWall;

        [SerializeField] private BoxCollider2D bottomWall;
        [SerializeField] private BoxCollider2D topWall;

        [SerializeField] private UIManager uiManager;
        [SerializeField] private Player player;

        [SerializeField] private AudioSource source;

        [SerializeField] private AudioClip gameOver;

        private Rect screenRect;

        /// <summary>
        /// One tenth of the screen width. It scales cells and the player, and it becomes BallScale
        /// for balls and trajectory dots.
        /// </summary>
        private float stepX;

        private float bricksTimer;
        private float levelUpTimer;
        private float currentTimeToSpawnLevelUp;

        private float addCoinTimer;
        private float currenTimeToSpawnCoin;

        private float minCellTimer;
        private float maxCellTimer;

        // control this game objects
        private List<Transform> cells;

        private Transform gridContainer;
        private Vector3 bottomLimit;

        private int nCellDestroyed;

        private int nLevel = 1;

        /// <summary>
        /// At most this many level-up cells spawn per round; StartGame restores the count to 4.
        /// </summary>
        private int levelUpTimes = 4;

        /// <summary>
        /// Sum of brickProbabilities, computed in SetUpGame and used as the upper bound of the
        /// weighted draw in CreateCell.
        /// </summary>
        private float maxCellProbability = 0f;

        [SerializeField] public int numberOfPlayToShowInterstitial = 3;

        /// <summary>
        /// Called every Update. It points at DoActionVoid while no round runs and at DoActionNormal
        /// during play.
        /// </summary>
        private Action doAction;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            // Checked first because CreateCell reads both arrays with the same index.
            if (brickPrefabs.Length != brickProbabilities.Length)
            {
                throw new Exception("Cell Prefabs and Probabilities don't have the same length !");
            }

            // Void mode comes first so that Update does nothing until StartGame switches to normal
            // mode.
            SetModeVoid();

            SubscribeToUIManager();

            // Order matters: SetUpGame needs screenRect for stepX, SetUpLevelBounds moves the
            // container SetUpGame creates, and SetUpPlayer needs stepX.
            SetUpScreen();
            SetUpGame();
            SetUpLevelBounds();

            SetUpPlayer();
            StartGame();
        }

        private void SubscribeToUIManager()
        {
            uiManager.PlayButtonClicked += OnPlayButtonClicked;
            uiManager.WatchAdButtonClicked += OnWatchAdButtonClicked;
            uiManager.RateButtonClicked += OnRateButtonClicked;
            uiManager.MainMenuButtonClicked += OnMainMenuButtonClicked;
            uiManager.ReplayButtonClicked += OnReplayButtonClicked;
        }

        private void OnPlayButtonClicked()
        {
            StartGame();
        }

        private void OnWatchAdButtonClicked()
        {
        }

        private void OnRateButtonClicked()
        {
        }

        private void OnShopButtonClicked()
        {
        }

        private void OnReplayButtonClicked()
        {
            uiManager.DisplayGameOver(false);
            StartGame();
        }

        private void OnMainMenuButtonClicked()
        {
            uiManager.DisplayGameOver(false);
            SceneMgr.Instance.LoadSceneAsync(E_SceneType.Hall, true);
        }

        /// <summary>
        /// Resets score, level, level-up allowance, spawn timers, count bounds and shot frequency,
        /// then starts the player shooting. Used both for the first round and for replays.
        /// </summary>
        private void StartGame()
        {
            SDKConroller.Instance.RecordEventCnt(DefineSdkEvent.PassLevel_BallSW);

            uiManager.SetHUDCoins(Utils.GetCoins());
            uiManager.SetHUDBestScore(Utils.GetBestScore());
            uiManager.DisplayHUD(true);

            nCellDestroyed = 0;
            nLevel = 1;
            levelUpTimes = 4;

            uiManager.SetHUDCurrentScore(nCellDestroyed);

            // Setting the timer to its threshold makes the first brick spawn on the first normal
            // Update.
            bricksTimer = currentTimeToSpawnBricks;
            levelUpTimer = 0f;
            addCoinTimer = 0f;

            currentMinCellCount = startMinCellCount;
            currentMaxCellCount = startMinCellCount;

            currentSpawnFrequency = startSpawnFrequency;

            currentTimeToSpawnLevelUp = UnityEngine.Random.Range(minTimeToSpawnLevelUp, maxTimeToSpawnLevelUp);
            currenTimeToSpawnCoin = UnityEngine.Random.Range(minTimeToSpawnCoin, maxTimeToSpawnCoin);

            StartPlayer();

            SetModeNormal();
        }

        private void SetModeNormal()
        {
            doAction = DoActionNormal;
        }

        private void SetModeVoid()
        {
            doAction = DoActionVoid;
        }

        private void DoActionVoid()
        {
        }

        private void DoActionNormal()
        {
            ManageBricks();

            ManageLevelUp();

            ManageAddCoin();

            ManageDifficulty();
        }

        void Update()
        {
            doAction();
        }

        /// <summary>
        /// Spawns one brick each time the accumulated time reaches the current interval, then draws
        /// a new interval between minTimeToSpawnBricks and maxTimeToSpawnBricks.
        /// </summary>
        private void ManageBricks()
        {
            bricksTimer += Time.deltaTime;

            if (bricksTimer < currentTimeToSpawnBricks)
            {
                return;
            }

            bricksTimer = 0f;

            currentTimeToSpawnBricks = UnityEngine.Random.Range(minTimeToSpawnBricks, maxTimeToSpawnBricks);

            CreateCell();
        }

        private void ManageLevelUp()
        {
            levelUpTimer += Time.deltaTime;

            if (levelUpTimer < currentTimeToSpawnLevelUp)
            {
                return;
            }

            // Once the allowance is used up, the timer keeps growing but no more level-ups are
            // created this round.
            if (levelUpTimes <= 0)
            {
                return;
            }

            levelUpTimes--;

            levelUpTimer = 0f;

            currentTimeToSpawnLevelUp = UnityEngine.Random.Range(minTimeToSpawnLevelUp, maxTimeToSpawnLevelUp);

            CreateLevelUp();
        }

        private void ManageAddCoin()
        {
            addCoinTimer += Time.deltaTime;

            if (addCoinTimer < currenTimeToSpawnCoin)
            {
                return;
            }

            addCoinTimer = 0f;

            currenTimeToSpawnCoin = UnityEngine.Random.Range(minTimeToSpawnCoin, maxTimeToSpawnCoin);

            CreateAddCoin();
        }

        private void ManageDifficulty()
        {
            UpgradeMinCell();
            UpgradeMaxCell();
        }

        private void UpgradeMinCell()
        {
            minCellTimer += Time.deltaTime;

            if (minCellTimer < timeToUpgradeMinCellCount)
            {
                return;
            }

            minCellTimer = 0f;
            // With the defaults, after 8 seconds the minimum is 1 + 2×1 = 3 and the maximum is 1 +
            // 8×2 = 17.
            currentMinCellCount += upgradeMinCellCount;
        }

        private void UpgradeMaxCell()
        {
            maxCellTimer += Time.deltaTime;

            if (maxCellTimer < timeToUpgradeMaxCellCount)
            {
                return;
            }

            maxCellTimer = 0f;
            currentMaxCellCount += upgradeMaxCellCount;
        }

        private void CreateLevelUp()
        {
            LevelUpCell levelUp = Instantiate(levelUpPrefab);
            levelUp.LevelUp += OnLevelUp;

            Transform cellToMove = levelUp.transform;

            levelUp.OnDestroyedByBall += Cell_OnDestroyedByBall;

            // The integer overload of Random.Range excludes its upper bound, hence the +1 so
            // currentMaxCellCount itself can be drawn.
            levelUp._count = UnityEngine.Random.Range(currentMinCellCount, currentMaxCellCount + 1);
            levelUp.SetCount(levelUp._count);
            levelUp.SetColors(cellColors, colorStep);

            float angle = UnityEngine.Random.Range(0, 2 * Mathf.PI);

            // Places the level-up on an ellipse at 35% of the screen size around the origin,
            // inside the visible area. Nothing moves it afterwards.
            cellToMove.position = new Vector3(screenRect.width * 0.35f * Mathf.Cos(angle), screenRect.height * 0.35f * Mathf.Sin(angle));
            cellToMove.SetParent(gridContainer);

            cellToMove.localScale *= stepX;

            cells.Add(cellToMove);
        }

        private void CreateAddCoin()
        {
            AddCoin addCoin = Instantiate(addCoinPrefab);
            addCoin.OnCollision += AddCoin_OnCollision;

            Transform cellToMove = addCoin.transform;

            float angle = UnityEngine.Random.Range(0, 2 * Mathf.PI);

            cellToMove.position = new Vector3(screenRect.width * 0.35f * Mathf.Cos(angle), screenRect.height * 0.35f * Mathf.Sin(angle));
            cellToMove.SetParent(gridContainer);

            cellToMove.localScale *= stepX;

            cells.Add(cellToMove);
        }

        private void CreateCell()
        {
            // Weighted pick. With weights 0.5, 0.3 and 0.2 the total is 1.0; a draw of 0.65 passes
            // 0.5, falls below 0.8 and picks prefab index 1.
            float rand = UnityEngine.Random.Range(0f, maxCellProbability);
            float currentValue = 0f;
            Cell cell = null;

            for (int i = 0; i < brickPrefabs.Length; i++)
            {
                currentValue += brickProbabilities[i];

                if (rand < currentValue)
                {
                    cell = Instantiate(brickPrefabs[i]);
                    break;
                }
            }

            float angle = UnityEngine.Random.Range(0, 2 * Mathf.PI);

            Transform cellToMove = cell.transform;
            // A radius of 0.75 of the screen size lies beyond the visible half-width and
            // half-height, so bricks start off-screen.
            cellToMove.position = new Vector3(screenRect.width * 0.75f * Mathf.Cos(angle), screenRect.height * 0.75f * Mathf.Sin(angle));
            cellToMove.SetParent(gridContainer);

            cellToMove.localScale *= stepX;

            cell.OnDestroyedByBall += Cell_OnDestroyedByBall;
            cells.Add(cellToMove);

            cell._count = UnityEngine.Random.Range(currentMinCellCount, currentMaxCellCount + 1);
            cell.SetCount(cell._count);
            cell.SetColors(cellColors, colorStep);

            // DOMove receives the spawn point, the origin where the player sits, and
            // brickTravelingTime.
            cellToMove.DOMove(cellToMove.position, Vector3.zero, brickTravelingTime, 0f);
        }

        private void SetUpGame()
        {
            stepX = screenRect.width / 10f;
            float halfStepX = stepX / 2f;

            gridContainer = new GameObject("Grid").transform;
            // Top-left corner inset by half a step; SetUpLevelBounds later moves the container to
            // the origin.
            gridContainer.position = new Vector3(screenRect.xMin + halfStepX, screenRect.yMax - halfStepX);

            cells = new List<Transform>();

            for (int i = 0; i < brickProbabilities.Length; i++)
            {
                maxCellProbability += brickProbabilities[i];
            }
        }

        private void MoveGrid()
        {
            foreach (Transform cell in cells)
            {
                Vector3 nextPosition = cell.position - Vector3.up * stepX;

                cell.DOMove(cell.position, nextPosition, 0.5f, 0f);
            }
        }

        private void GameOver()
        {
            if (SoundMgr.Sound)
                source.PlayOneShot(gameOver);

            SDKConroller.Instance.ShowPopupAdOrVideo(false, null, null);

            // Void mode stops all spawning and difficulty growth before the objects are cleared.
            SetModeVoid();
            ShowAds();

            // Walks backwards so that RemoveAt does not shift the indices still to visit.
            for (int i = cells.Count - 1; i > -1; i--)
            {
                Destroy(cells[i].gameObject);
                cells.RemoveAt(i);
            }

            DisplayPlayer(false);

            // The best score is written only if higher, so reading it back gives the larger of the
            // old best and this round's score.
            Utils.SetBestScore(nCellDestroyed);
            int bestScore = Utils.GetBestScore();

            uiManager.DisplayHUD(false);

            uiManager.SetGameOverBestScore(bestScore);
            uiManager.SetGameOverCurrentScore(nCellDestroyed);

            uiManager.DisplayGameOver(true);
        }

        private void DisplayPlayer(bool isShown)
        {
            player.gameObject.SetActive(isShown);
        }

        private void OnLevelUp(LevelUpCell sender)
        {
            nLevel++;

            // Lower values mean faster shooting. Starting from 0.25 with a step of 0.05, four
            // level-ups give 0.20, 0.15, 0.10, then 0.10 again from the clamp.
            currentSpawnFrequency -= upgradeSpawnFrequency;
            currentSpawnFrequency = Mathf.Max(currentSpawnFrequency, .1f);
            player.SpawnFrequency = currentSpawnFrequency;

            player.SetLevel(nLevel);

            cells.Remove(sender.transform);
        }

        private void AddCoin_OnCollision(AddCoin sender)
        {
            // Drops the coin from the tracked list, adds one to the saved coin total and refreshes
            // the HUD from the stored value.
            cells.Remove(sender.transform);

            Utils.AddCoins(1);
            uiManager.SetHUDCoins(Utils.GetCoins());
        }

        private void Cell_OnDestroyedByBall(IHitableByBall sender)
        {
            // The sender is cast to MonoBehaviour to reach its transform. List.Remove just returns
            // false if another handler already removed it.
            MonoBehaviour item = (MonoBehaviour)sender;

            cells.Remove(item.transform);
            nCellDestroyed++;

            uiManager.SetHUDCurrentScore(nCellDestroyed);
        }

        private void SetUpPlayer()
        {
            player.transform.localScale *= stepX;

            player.Speed = speed;
            player.SpawnFrequency = startSpawnFrequency;
            player.BallScale = stepX;

            // Any trigger on the player not tagged pickable ends the round through this handler.
            player.CollisionWithCell += GameOver;

            // Runs after BallScale is set, since each dot is scaled by it.
            player.SetUpTrajectoryDots();
        }

        private void StartPlayer()
        {
            //position center
            player.transform.position = Vector3.zero;
            // update level 
            player.SetLevel(nLevel);

            player.SpawnFrequency = currentSpawnFrequency;

            DisplayPlayer(true);

            player.StartTurn();
        }

        private void SetUpScreen()
        {
            screenRect = CameraTools.GetScreenRect();
        }

        private void SetUpLevelBounds()
        {
            Camera cam = Camera.main;

            //position center
            gridContainer.position = Vector3.zero;

            // Walls are 0.1 thick and one unit longer than the screen side, so they overlap at the
            // corners.
            Vector2 horizontalSize = new Vector2(screenRect.width + 1f, 0.1f);
            Vector2 verticalSize = new Vector2(0.1f, screenRect.height + 1f);

            topWall.transform.position = new Vector3(0, screenRect.yMax, 0);
            topWall.size = horizontalSize;

            bottomWall.transform.position = new Vector3(0, screenRect.yMin, 0);
            bottomWall.size = horizontalSize;

            leftWall.transform.position = new Vector3(screenRect.xMin, 0, 0);
            leftWall.size = verticalSize;

            rightWall.transform.position = new Vector3(screenRect.xMax, 0, 0);
            rightWall.size = verticalSize;
        }

        public void ShowAds()
        {
        }
    }
}
