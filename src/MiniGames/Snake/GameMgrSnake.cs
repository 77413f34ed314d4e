/*
 * Runs the endless climb: the camera follows the player upward, and rows of blocks, food and walls
 * are built from weighted random rolls just ahead of it, then handed back to PoolMgr once they
 * fall far enough behind. Every live piece sits in _listGoUseing in row order, which lets cleanup
 * stop at the first piece still in range. Start must fill the pools and size the player before
 * StartGame lays the first ten rows; play begins on the first input, or at once after a restart.
 * Player reports points and game over back through the static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace MiniGames.Snake
{
    public class GameMgrSnake : MonoBehaviour
    {
        /// <summary>
        /// The column count also sizes the row arrays in Awake, so changing it after Awake does not
        /// resize them.
        /// </summary>
        [SerializeField]
        private int _numberOfColumn = 5; 
        /// <summary>
        /// Relative weights for a cell in an ordinary row; Awake sums the four, and with the
        /// defaults a roll in 0..100 gives food up to 20, a block up to 50, a wall up to 70, and
        /// empty above that.
        /// </summary>
        [SerializeField]
        private float _gaiLvEmpty = 30;
        [SerializeField]
        private float _gaiLvBlock = 30;
        [SerializeField]
        private float _gaiLvFood = 20;
        [SerializeField]
        private float _gaiLvWall = 20;
        private float _gaiLvMax = 100;
        /// <summary>
        /// Weights for food worth 1 to 5; the defaults sum to 100.
        /// </summary>
        [SerializeField]
        private float _gaiLvFood1 = 30;
        [SerializeField]
        private float _gaiLvFood2 = 25;
        [SerializeField]
        private float _gaiLvFood3 = 20;
        [SerializeField]
        private float _gaiLvFood4 = 15;
        [SerializeField]
        private float _gaiLvFood5 = 10;
        private float _gaiLvFoodMax;
        /// <summary>
        /// Weights for block values in the bands 1-10, 11-20, 21-30, 31-40 and 41-50.
        /// </summary>
        [SerializeField]
        private float _gaiLvScore10 = 45;
        [SerializeField]
        private float _gaiLvScore20 = 27;
        [SerializeField]
        private float _gaiLvScore30 = 15;
        [SerializeField]
        private float _gaiLvScore40 = 10;
        [SerializeField]
        private float _gaiLvScore50 = 3;
        private float _gaiLvScoreMax;
        /// <summary>
        /// Seconds between each one-point bite out of a block the player is touching; passed to
        /// Player.Init.
        /// </summary>
        [SerializeField]
        private float _blockDestroyInterval = 0.3f;
        [SerializeField]
        private Transform BlockContainer;
        [SerializeField]
        private Player _player;
        [SerializeField]
        private Transform _transCamera;


        [SerializeField]
        private UIPlayAgain _uiPlayAgain;
        [SerializeField]
        private Text _labelScore;
        [SerializeField]
        private GameObject _goTipLabel;
        public Transform tipUI;

        public static GameMgrSnake Instance { get; private set; }
        /// <summary>
        /// Starts true so nothing moves or spawns until the first input.
        /// </summary>
        private bool _isGameOver = true;
        public bool IsGameOver
        {
            get { return _isGameOver; }
            private set { _isGameOver = value; }
        }

        private bool _isFirstTouch = true;
        private int _score;
        private int score
        {
            get { return _score; }
            set
            {
                _score = value;
                _labelScore.text = _score.ToString();
            }
        }
        public int Score
        {
            get { return _score; }
        }

        public Color[] cellColors;
        public int colorStep = 10;


        private void Awake()
        {
            Instance = this;

            _gaiLvMax = _gaiLvEmpty + _gaiLvBlock + _gaiLvFood + _gaiLvWall;
            _gaiLvFoodMax = _gaiLvFood1 + _gaiLvFood2 + _gaiLvFood3 + _gaiLvFood4 + _gaiLvFood5;
            _gaiLvScoreMax = _gaiLvScore10 + _gaiLvScore20 + _gaiLvScore30 + _gaiLvScore40 + _gaiLvScore50;

            _lastRow = new E_GoType[_numberOfColumn];
            _currentRow = new E_GoType[_numberOfColumn];

            _listGoUseing = new List<Item>(300); 
        }
        
        void Update()
        {
            // The camera only tracks while playing and after StartGame has built the opening rows.
            if (!IsGameOver && _isReady)
            {
                MoveCamera();
            }
            // The first key or mouse press after loading hides the tip and starts play; restarts
            // skip this because the flag stays false.
            if (_isFirstTouch && _isReady && Input.anyKey)
            {
                _isFirstTouch = false;
                _goTipLabel.gameObject.SetActive(false);
                IsGameOver = false;
            }
        }

        private bool _isReady;
        IEnumerator Start()
        {
            _isReady = false;
            _goTipLabel.gameObject.SetActive(true);
            SetUpScreen();
            SetUpGrid();
            _uiPlayAgain.Init();
            // Pools must be filled before StartGame, whose rows and starting body are all pulled
            // from them.
            yield return PoolMgr.Instance.PreLoadAsset();
            // Player.Init needs the grid step from SetUpGrid for its scale and segment spacing.
            _player.Init(_stepX, _blockDestroyInterval);
            yield return StartGame(false);
        }

        void LateUpdate()
        {
            CreateLineIfNeed();

            ClearUnVisibleGo();
        }

        private void CreateLineIfNeed()
        {
            // Keeps one row ahead of the player; each new row adds one row spacing to the
            // threshold.
            if (!IsGameOver && _player.transform.position.y + _widthBlock > _lastCreateLineY)
            {
                CreateLine();
                // One row pitch is the block width plus a gap on each side.
                _lastCreateLineY += _widthBlock + _spanBetweenBlock * 2;
            }
        }

        private void MoveCamera()
        {
            Vector3 posTarget = _player.transform.position;
            Vector3 posCameraCurrent = _transCamera.transform.position;
            // Follows only the player's height; the camera's own x and z are kept.
            posTarget.z = posCameraCurrent.z;
            posTarget.x = _transCamera.transform.position.x;
            _transCamera.transform.position = posTarget;
        }

        private float _screenWidth;
        private float _widthBlock;
        /// <summary>
        /// Layout works in a design space 1280 units tall, with width scaled to the screen's
        /// aspect.
        /// </summary>
        private const float DesignHeight = 1280f;
        private const float _spanBetweenBorder = 5; //Span between screen' left and blocks'box;
        private const float _spanBetweenBlock = 2; //Span between each block
        private Rect _screenRect;
        private float _stepX;
        private IEnumerator StartGame(bool startGameImme)
        {
            IsGameOver = true;
            score = 0;
            _uiPlayAgain.gameObject.SetActive(false);
            _labelScore.gameObject.SetActive(true);
            // The container's left edge sits at the screen's left edge and its origin half a block
            // above the top of the design space.
            BlockContainer.transform.position = new Vector3(_screenRect.x,(_screenRect.height+_widthBlock)*0.5f,0);
          
            _blockIndex = 0;
            _nextAllBlockRowIndex = FirstAllBlockRowIndex;
            for (int i = 0; i < _numberOfColumn; i++)
            {
                _lastRow[i] = E_GoType.Empty;
                _currentRow[i] = E_GoType.Empty;
            }
            _player.transform.position = Vector3.zero;
            _transCamera.transform.position = Vector3.back * 10;
            for (int i = 0; i < 10; i++)
            {
                CreateLine();
                yield return null;
            }
            
            _player.StartGame();
            // With this equal to the player's height, a row is added on the first playing frame
            // and then once per row pitch of climb.
            _lastCreateLineY = _player.transform.position.y;
            if (startGameImme)
            {
                IsGameOver = false;
            }
            _isReady = true;
        }

        private void SetUpScreen()
        {
            // Keeps the aspect in design units: a 720x1440 screen gives a width of 640.
            _screenWidth = (float) Screen.width*DesignHeight/Screen.height;
            // Centered horizontally on the origin and spanning -640 to 640 vertically.
            _screenRect = new Rect((-_screenWidth)*0.5f, -640, _screenWidth, DesignHeight);
        }

        private void SetUpGrid()
        {
            // Usable width after both borders and a gap on each side of every column, split per
            // column and multiplied by 0.01; at width 720 with 5 columns, (720 - 10 - 20) / 5 =
            // 138, so the step is 1.38.
            _stepX = ((_screenRect.width - _spanBetweenBorder * 2) - (_numberOfColumn * _spanBetweenBlock * 2)) / _numberOfColumn * 0.01f;
            _widthBlock = _stepX * 100;
        }

        private int GetFoodNum()
        {
            // The float Range includes both ends, so the roll runs from 1 to the total; with the
            // defaults a roll of 40 is past 30 but within 55, giving 2.
            float rate = UnityEngine.Random.Range(1, _gaiLvFoodMax);
            if (rate <= _gaiLvFood1)
            {
                return 1;
            }
            else if (rate <= _gaiLvFood1 + _gaiLvFood2)
            {
                return 2;
            }
            else if (rate <= _gaiLvFood1 + _gaiLvFood2 + _gaiLvFood3)
            {
                return 3;
            }
            else if (rate <= _gaiLvFood1 + _gaiLvFood2 + _gaiLvFood3 + _gaiLvFood4)
            {
                return 4;
            }
            else
            {
                return 5;
            }
        }

        private int GetScore()
        {
            // Picks a band by weight, then a uniform value inside it; the int Range excludes its
            // upper bound, so (1, 11) yields 1 to 10.
            float rate = UnityEngine.Random.Range(1, _gaiLvScoreMax);
            if (rate <= _gaiLvScore10)
            {
                return UnityEngine.Random.Range(1,11);
            }
            else if (rate <= _gaiLvScore10 + _gaiLvScore20)
            {
                return UnityEngine.Random.Range(11, 21);
            }
            else if (rate <= _gaiLvScore10 + _gaiLvScore20 + _gaiLvScore30)
            {
                return UnityEngine.Random.Range(21, 31);
            } else if (rate <= _gaiLvScore10 + _gaiLvScore20 + _gaiLvScore30 + _gaiLvScore40)
            {
                return UnityEngine.Random.Range(31, 41);
            }
            else
            {
                return UnityEngine.Random.Range(41, 51);
            }
        }

        /// <summary>
        /// Rows 0 to 3 hold only food or nothing and row 4 is the first full row; single blocks and
        /// walls need a row index above 4.
        /// </summary>
        private const int FirstAllBlockRowIndex = 4;
        private int _blockIndex = 0;
        private int _nextAllBlockRowIndex;
        private float _lastCreateLineY;
        private void CreateLine()
        {
            GameObject go = null;
            for (int i = 0; i < _numberOfColumn; i++)
            {
                // The previous row's types are kept so a single block is not placed on a block in
                // the same column.
                _lastRow[i] = _currentRow[i];
            }
            bool IsAllColBlock = _blockIndex == _nextAllBlockRowIndex;
            for (int i = 0; i < _numberOfColumn; i++)
            {
                go = null;
                bool isPreBlockNone = true;
                // A column also counts as blocked on the row just before a full row, so no single
                // block sits directly under it.
                if (_lastRow[i] == E_GoType.Block || _blockIndex== _nextAllBlockRowIndex-1)
                {
                    isPreBlockNone = false;
                }
                if (IsAllColBlock)
                {
                    go = PoolMgr.Instance.Get(E_GoType.Block);
                    var blockItem = go.GetComponent<Block>();
                    if (_blockIndex == FirstAllBlockRowIndex)
                    {
                        // The first full row is easy, with values of only 1 or 2.
                        blockItem.Num = UnityEngine.Random.Range(1, 3);
                    }
                    else
                    {
                        blockItem.Num = GetScore();
                    }
                    _currentRow[i] = E_GoType.Block;
                }
                else
                {
                    float rate = UnityEngine.Random.Range(0,_gaiLvMax);
                    if (rate <= _gaiLvFood)
                    {
                        go = PoolMgr.Instance.Get(E_GoType.Food);
                        go.GetComponent<Food>().SetNum(GetFoodNum());
                        _currentRow[i] = E_GoType.Food;
                    }
                    else if (isPreBlockNone && _blockIndex>FirstAllBlockRowIndex && rate > _gaiLvFood && rate <= _gaiLvBlock+ _gaiLvFood)
                    {
                        go = PoolMgr.Instance.Get(E_GoType.Block);
                        go.GetComponent<Block>().Num = GetScore();
                        _currentRow[i] = E_GoType.Block;
                    }
                    else if (i!=0 &&_blockIndex > FirstAllBlockRowIndex && _currentRow[i - 1] != E_GoType.Block && rate > _gaiLvBlock + _gaiLvFood && rate <= _gaiLvBlock + _gaiLvFood + _gaiLvWall)
                    {
                        go = PoolMgr.Instance.Get(E_GoType.Wall);
                        _currentRow[i] = E_GoType.Wall;
                    }
                    else
                    {
                        _currentRow[i] = E_GoType.Empty;
                    }
                }
                if (go != null)
                {
                    go.transform.localScale = _stepX * Vector3.one;
                    go.transform.SetParent(BlockContainer, false);
                    // Walls sit at the cell's left gap and other pieces at the cell's center; each
                    // row is one pitch higher than the last.
                    if (_currentRow[i] == E_GoType.Wall)
                    {
                        go.transform.localPosition = new Vector3(_spanBetweenBorder + i * (_spanBetweenBlock * 2 + _widthBlock) + _spanBetweenBlock, _spanBetweenBlock, 0) + Vector3.up * _blockIndex * (_widthBlock + _spanBetweenBlock*2);
                    }
                    else
                    {
                        go.transform.localPosition = new Vector3(_spanBetweenBorder + i * (_spanBetweenBlock * 2 + _widthBlock) + _spanBetweenBlock + (_widthBlock * 0.5f), _spanBetweenBlock, 0) + Vector3.up * _blockIndex * (_widthBlock + _spanBetweenBlock * 2);
                    }
                    // Pieces are appended in row order, which ClearUnVisibleGo depends on.
                    _listGoUseing.Add(go.GetComponent<Item>());
                }
            }
            if (_blockIndex == _nextAllBlockRowIndex)
            {
                // The next full row comes 10 to 16 rows later.
                _nextAllBlockRowIndex += UnityEngine.Random.Range(10,17);
            }
            _blockIndex++;
        }

        private E_GoType[] _lastRow;
        private E_GoType[] _currentRow;
        private List<Item> _listGoUseing;

        public void ReturnItem(Item item)
        {
            // Used for pieces removed mid-play, such as eaten food or a destroyed block, so they
            // leave the tracking list as well as going back to the pool.
            PoolMgr.Instance.Return(item.GoType,item.gameObject);
            if (_listGoUseing.Contains(item))
            {
                _listGoUseing.Remove(item);
            }
        }

        private void ClearUnVisibleGo()
        {
            // Anything more than 70% of the design height below the player, 896 units, counts as
            // gone.
            float limitY = _player.transform.position.y - _screenRect.height*0.7f;
            int count = 0;
            // Scans from the oldest piece, at most 100 per frame, and stops at the first one still
            // above the line; the returned prefix is then cut from the list in one call.
            for (count = 0; count < _listGoUseing.Count && count<100; count++)
            {
                if (_listGoUseing[count].transform.position.y < limitY)
                {
                    PoolMgr.Instance.Return(_listGoUseing[count].GoType, _listGoUseing[count].gameObject);
                }
                else
                {
                    break;
                }
            }
            if (count >= 0)
            {
                _listGoUseing.RemoveRange(0,count);
            }
        }

        private void ClearAllGo()
        {
            for (int i = 0; i < _listGoUseing.Count; i++)
            {
                PoolMgr.Instance.Return(_listGoUseing[i].GoType, _listGoUseing[i].gameObject);
            }
            _listGoUseing.Clear();
        }

        /// <summary>
        /// Clears the body and hides the player before showing the result panel with this run's
        /// score.
        /// </summary>
        public void GameOver()
        {
            IsGameOver = true;
            _player.ClearData();
            _player.gameObject.SetActive(false);
            _uiPlayAgain.gameObject.SetActive(true);
            _labelScore.gameObject.SetActive(false);
            _uiPlayAgain.SetScore(score);
        }

        public void AddScore()
        {
            // Called once for each body segment the player loses.
            score++;
        }

        public void ReStartGame()
        {
            // Pieces from the last run go back first; the coroutine then rebuilds the rows and,
            // given true, starts play without waiting for input.
            ClearAllGo();
            _player.gameObject.SetActive(true);
            StartCoroutine(StartGame(true));
        }

        /// <summary>
        /// Revive: a new run that carries on from the score saved before the revive.
        /// </summary>
        public void ContinueGame()
        {
            // StartGame runs up to its first yield inside ReStartGame, zeroing the score before
            // this line, so the saved score set here is the one kept.
            ReStartGame();
            score = ReliveData.gameSnakeScore;
        }
    }
}
