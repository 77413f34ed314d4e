/*
 * Central game controller reached through the static Instance. It holds the pool and spawn
 * managers, the score, the number of balls per shot and the count of balls still in flight, and it
 * wires the UI buttons. InitCreateBalls counts balls out, ReleaseBall counts them back and AddBall
 * adds to the count. IsReleaseAllBall tells BallMoveState when a turn is over. Update runs a
 * watchdog that ends the turn when one ball is left and the score stops changing for two seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGamesBall
{
    public class GameMgrBall : MonoBehaviour
    {
        [SerializeField]
        private Transform          GameOverPos;
        private GameOverState      _gameOverState;

        public  Button             buttonHome;
        public  Transform          tipUI;

        public PoolMgr             ObjectPoolManager;

        public SpwanManager        SpwanManager;

        /// <summary>
        /// Set in Awake, so components reading it from Start or later find it; OnDestroy clears it.
        /// </summary>
        public static GameMgrBall  Instance
        {
            get;
            private set;
        }

        public float               BallFireSpeed      = 5f;

        public float               BallCrossSpeed     = 5f;

        public int                 colorStep = 10;

        private int                needCreateBalls;
        /// <summary>
        /// Balls still to be fired in the current shot. The setter also writes the number to the
        /// launcher's TextMesh, so ballText must already be found.
        /// </summary>
        public  int                CreateBalls
        {
            get
            {
                return needCreateBalls;
            }
            set
            {
                needCreateBalls = value;
                ballText.text   = needCreateBalls.ToString();
            }
        }

        /// <summary>
        /// 所有的球是否释放完毕
        /// </summary>
        public  bool               IsReleaseAllBall
        {
            get
            {
                return needReleaseBalls <= 0;
            }
        }

        private int _score;
        //getter  / setter
        public int Score
        {
            get
            {
                return _score;
            }
            // Every change is pushed to the HUD.
            set
            {
                _score = value;
                UIBallMgr.SetHUDCurrentScore(_score);
            }
        }

        /// <summary>
        /// Balls fired per shot. It starts at 1, grows by one per AddBall and is reset to 1 by
        /// StartGame and Relive.
        /// </summary>
        private int                _balls               = 1;

        public int                 Balls
        {
            get
            {
                return _balls;
            }
            set
            {
                _balls   = value;
            }
        }

        public UIManager           UIBallMgr;

        public Color[]             cellColors;

        /// <summary>
        /// Balls currently taken from the pool, kept so ClearData and the watchdog can return them;
        /// 200 is only the starting capacity.
        /// </summary>
        private List<GameObject>   _listBallUsing       = new List<GameObject>(200);


        /// <summary>
        /// 需要释放的小球
        /// </summary>
        private int                needReleaseBalls;


        /// <summary>
        /// 检测游戏是否结束的时间
        /// </summary>
        private float              timer                = 2;

        /// <summary>
        /// 小球数字显示
        /// </summary>
        private TextMesh           ballText;
        private void Awake()
        {
            tipUI.gameObject.SetActive(false);
            Instance        = this;
            // Needs a scene object named "launch" with a TextMesh child, and a child "States"
            // under this object that holds GameOverState.
            ballText        = GameObject.Find("launch").GetComponentInChildren<TextMesh>();
            _gameOverState  = transform.Find("States").GetComponent<GameOverState>();
            UIBallMgr.MainMenuButtonClicked = OnMainMenuBtnClick;
            UIBallMgr.ReplayButtonClicked   = OnReplayBtnClick;
            UIBallMgr.OnButtonSpeedClicked  = OnBtnSpeedUpClick;
            buttonHome.onClick.AddListener(() =>
            {
                // The home button loads the hall scene and requests a banner and an interstitial.
                SceneMgr.Instance.LoadSceneAsync(E_SceneType.Hall, true);
                Debug.Log("返回大厅");

                SDKManager.Instance.ShowBanner("0");
                SDKManager.Instance.ShowInters();
            });
        }


        public void ReleaseBall(GameObject ball)
        {
            // Each returning ball lowers the flight count. At exactly one left, the watchdog is
            // armed with the current score; at zero it is disarmed. Example: with 3 balls out the
            // count goes 3, 2, then 1 (armed), then 0 (disarmed).
            needReleaseBalls--;
            _listBallUsing.Remove(ball);
            Debug.Log("needReleaseballs 球的数量:" + needReleaseBalls);
            if (needReleaseBalls == 1)
            {
                timer       = 2;
                tempScore   = Score;
                IsCheck     = true;
            }
            if(needReleaseBalls == 0)
            {
                timer       = 2;
                tempScore   = 0;
                IsCheck     = false;
            }
        }

        private int  tempScore;
        private bool IsCheck;

        private void CheckGameStop()
        {
            // Counts the two-second timer down while armed. If the score has not changed since
            // arming, the last ball is treated as stuck: the flight count is forced to 0 so
            // IsReleaseAllBall turns true and BallMoveState ends the turn.
            if (!IsCheck)
            {
                return;
            }
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                Debug.Log("================开始检测==============");
                if (tempScore == Score)
                {
                    needReleaseBalls     = 0;
                    // The stuck balls go back to the pool, so none lands later in another turn.
                    for (int i = 0; i < _listBallUsing.Count; i++)
                    {
                        ObjectPoolManager.ReturnItem("Ball", _listBallUsing[i]);
                    }
                    _listBallUsing.Clear();

                    IsCheck     = false;
                    tempScore   = 0;
                    timer       = 2;
                }
                else
                {
                    // A changed score becomes the new reference and the timer restarts. The
                    // recursive call only subtracts this frame's deltaTime again and returns.
                    tempScore   = Score;
                    timer       = 2;
                    CheckGameStop();
                }
            }
        }

        private void Update()
        {
            CheckGameStop();
        }
        public void AddScore()
        {
            Score++;
        }

        public void AddBall()
        {
            // Used when a cross splits a ball: one more ball for later shots, and one more to wait
            // for in this turn.
            Balls++;
            needReleaseBalls++;
        }

        //游戏开始
        private void StartGame()
        {
            this.Score = 0;
            this.Balls   = 1;

            this.UIBallMgr.ShowSpeedBtn(false);
            this.UIBallMgr.ShowSpeedingText(false);
            this.UIBallMgr.DisplayGameOver(false);
            this.UIBallMgr.DisplayHUD(true);
            this.UIBallMgr.SetHUDBestScore(Utils.GetBestScore());
        }

        // 初始化创建的球数量
        public void  InitCreateBalls()
        {
            // Runs when InputState is entered. The shot fires Balls balls, and the turn waits for
            // the same number to be released.
            CreateBalls         = Balls;
            needReleaseBalls    = CreateBalls;
        }

        private void Start()
        {
            StartGame();
        }

        //检测游戏是否结束
        public bool CheckGameOver()
        {
            // Scans every active shape of every spawn point. A shape at or above GameOverPos ends
            // the game unless it is a cross. A cross is pooled instead and its slot set to null,
            // which is why null entries are skipped. Returns false if nothing crossed.
            for (int i = 0; i < SpwanManager.Spwans.Count; i++)
            {
                List<Shape> list = SpwanManager.Spwans[i].Shapes;
                for (int j = 0; list != null && j < list.Count; j++)
                {
                    if (list[j] == null)
                        continue;
                    if (list[j].gameObject.activeSelf)
                    {
                        if (list[j].transform.position.y >= GameOverPos.position.y)
                        {
                            //超线是十字架，放回对象池中    
                            if (list[j].Type == ShapeType.Cross)
                            {
                                ObjectPoolManager.ReturnItem(ShapeType.Cross.ToString(), list[j].gameObject);
                                list[j] = null;
                            }
                            else
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 重玩，重新开始
        /// </summary>
        public void RestartGame()
        {
            // Resets rows and HUD, then disables GameOverState; its Exit enables InputState for a
            // new shot.
            this.SpwanManager.ReStart();
            StartGame();

            _gameOverState.enabled = false;
        }

        public void Relive()
        {
            // Score is not reset here. Balls and rows are pooled, SpwanManager.Relive rebuilds
            // them, and only the ball count returns to 1.
            this.ClearData();
            this.SpwanManager.Relive();
            this.Balls   = 1;
            this.UIBallMgr.ShowSpeedBtn(false);
            this.UIBallMgr.ShowSpeedingText(false);
            this.UIBallMgr.DisplayGameOver(false);
            this.UIBallMgr.DisplayHUD(true);
            this.UIBallMgr.SetHUDBestScore(Utils.GetBestScore());
            _gameOverState.enabled = false;
        }




        private void OnMainMenuBtnClick()
        {
            SceneMgr.Instance.LoadSceneAsync(E_SceneType.Start, true);
        }

        private void OnReplayBtnClick()
        {
            // ClearData runs first so balls and shapes are back in their pools before RestartGame
            // rebuilds the rows.
            ClearData();
            RestartGame();
        }

        /// <summary>
        /// Return every in-use ball to the pool and empty _listBallUsing.
        /// </summary>
        private void ClearData()
        {
            //回收节点
            SpwanManager.ReleaseSpawnPoint();
            //回收小球
            for (int i=0;i<_listBallUsing.Count;i++)
            {
                ObjectPoolManager.ReturnItem("Ball", _listBallUsing[i]);
            }
            _listBallUsing.Clear();
        }

        public void  AddUsingBall(GameObject go)
        {
            _listBallUsing.Add(go);
        }

        //加速显示
        public void  ShowSpeedUp(bool isShow)
        {
            // Hiding the speed controls also puts the time scale back to 1.
            if(isShow)
            {
                UIBallMgr.ShowSpeedBtn(true);
                UIBallMgr.ShowSpeedingText(false);
            }
            else
            {
                UIBallMgr.ShowSpeedBtn(false);
                UIBallMgr.ShowSpeedingText(false);
                Time.timeScale                 = 1;
            }
        }

        public void  OnBtnSpeedUpClick()
        {
            // Reached from the UI button or from the BallMoveState timer. BallMoveState.Exit later
            // calls ShowSpeedUp(false), which restores time scale 1.
            Time.timeScale                     = 2.5f;
            UIBallMgr.ShowSpeedBtn(false);
            UIBallMgr.ShowSpeedingText(true);
        }

        private void OnDestroy()
        {
            // Clearing Instance lets a reloaded scene register its own manager.
            Instance = null;
            _listBallUsing.Clear();
            _listBallUsing = null;
        }
    }
}
