/*
 * Drives the snake head: it climbs at a fixed speed, shifts sideways on mouse drags or the A/D
 * keys, and owns the list of body segments trailing behind it. Food touched as a trigger adds
 * segments; touching a block starts a timer that, every _blockDecreaseInterval, takes one from the
 * block and removes one segment, scoring a point each time. Losing a segment with none left calls
 * GameMgrSnake.GameOver. Init must run once before StartGame, since segment size and scale come
 * from it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MiniGames.Snake
{
    public class Player : MonoBehaviour
    {
        public float Velocity;

        [SerializeField]
        private float MoveYSpeed = 60;
        [SerializeField]
        private float MoveXSpeed = 30;
        /// <summary>
        /// Drag threshold in design units; Init multiplies it by the grid step.
        /// </summary>
        [SerializeField]
        private float _canMoveDistance=20;
        /// <summary>
        /// Vector3.zero doubles as the marker for no earlier drag sample.
        /// </summary>
        private Vector3 _lastInputPos = Vector3.zero;

        private Transform _bodyRoot;
        private TextMesh _labelNum;
        private List<GameObject> _listBodyGo;
        private float _stepX;
        private Rigidbody2D _rb;
        private Transform _firstBody;
        private float _size;

        private float _blockDecreaseInterval;

        private int _num = 0;
        public int Num {
            get { return _num; }
            private set
            {
                _num = Mathf.Max(0,value);
                _labelNum.text= _num.ToString();
            }
        }

        private void Awake()
        {
            _bodyRoot = GameObject.Find("Body").transform;
            _labelNum = transform.Find("Num").GetComponent<TextMesh>();
            _labelNum.GetComponent<MeshRenderer>().sortingOrder = 2;
            _listBodyGo = new List<GameObject>(100);
            _rb = GetComponent<Rigidbody2D>();
            _firstBody = transform.Find("Circle");
            _camera = Camera.main;
        }

        public void Init(float scale,float interval)
        {
            _stepX = scale;
            _blockDecreaseInterval = interval;
            // Segment spacing is 30 design units times the grid step; with a step of 1.38 that is
            // 41.4.
            _size = _stepX*30;
            transform.localScale = Vector3.one * _stepX;
            // Scaled in place, so each further Init call multiplies it again.
            _canMoveDistance *= _stepX;
        }

        public void StartGame()
        {
            // Resets the count directly, then AddBody(4) raises it back to 4 through Num.
            _num = 0;
            _labelNum.text = "0";
            transform.localPosition = Vector3.zero;
            AddBody(4);
        }

        public void AddBody(int num)
        {
            for (int i = 0; i < num; i++)
            {
                var go = PoolMgr.Instance.Get(E_GoType.Snake);
                go.transform.SetParent(_bodyRoot, false);
                go.transform.localScale = _stepX * Vector3.one;
                var playerItem = go.GetOrAddComponent<PlayerItem>(string.Empty);
                playerItem.InitSize(_size);
                // Each new segment follows the current tail, forming a chain back to the head's
                // Circle child, and starts one spacing below the segment it follows.
                if (_listBodyGo.Count>0)
                {
                    playerItem.SetTarget(_listBodyGo[_listBodyGo.Count-1].transform, _listBodyGo[_listBodyGo.Count - 1].transform.localPosition + Vector3.down * _size);
                }
                else
                {
                    playerItem.SetTarget(_firstBody, _firstBody.transform.position+ Vector3.down * _size);
                }
                _listBodyGo.Add(go);
                Num++;
            }
        }

        /// <summary>
        /// Removes the tail segment and awards one point; when there is no segment left, the same
        /// hit ends the game and clears the contact and drag state.
        /// </summary>
        public void SubBody()
        {
            if (_listBodyGo.Count > 0)
            {
                GameObject go = _listBodyGo[_listBodyGo.Count-1];
                PoolMgr.Instance.Return(E_GoType.Snake, go);
                go.GetComponent<PlayerItem>().SetTarget(null, Vector3.zero);
                Num--;
                _listBodyGo.RemoveAt(_listBodyGo.Count-1);
                GameMgrSnake.Instance.AddScore();
            }
            else
            {
                _isInCollider = false;
               
                GameMgrSnake.Instance.GameOver();
                _isInCollider = false;
                _blockCollidering = null;
                _lastInputPos = Vector3.zero;
                _xMove = 0f;
            }
        }

        private Camera _camera;
        private float _xMove = 0f;

        void Update()
        {
            if (GameMgrSnake.Instance.IsGameOver)
            {
                return;
            }
            _rb.velocity = Vector2.up*MoveYSpeed;
            if (Input.GetMouseButton(0))
            {
                Vector3 pos = _camera.ScreenToWorldPoint(Input.mousePosition);
                // The first frame of a press only records the position; later frames add the
                // horizontal change to _xMove.
                if (_lastInputPos == Vector3.zero)
                {
                    _xMove = 0f;
                }
                else
                {
                    _xMove += pos.x - _lastInputPos.x;
                    // Movement waits until the accumulated drag passes the threshold in either
                    // direction, then spends the whole total at once; with a threshold of 27.6,
                    // three 10-unit drags move the head on the third frame.
                    if (_xMove > _canMoveDistance || _xMove < -_canMoveDistance)
                    {
                        transform.Translate(Vector3.right*_xMove*MoveXSpeed*Time.fixedDeltaTime);
                        _xMove = 0f;
                    }
                }
                _lastInputPos = pos;
            }
            if (Input.GetMouseButtonUp(0))
            {
                _lastInputPos = Vector3.zero;
                _xMove = 0f;
            }

            if (Input.GetKey(KeyCode.D))
            {
                transform.Translate(Vector3.right*Time.deltaTime*MoveXSpeed);
            }
            else if (Input.GetKey(KeyCode.A))
            {
                transform.Translate(Vector3.left * Time.deltaTime * MoveXSpeed);
            }

            // The rest of Update counts down contact with a block.
            if (!_isInCollider)
            {
                return;
            }
            _collideTimer += Time.deltaTime;
            if (_collideTimer >= _blockDecreaseInterval)
            {
                // Subtracting the interval instead of zeroing it keeps leftover time, so the ticks
                // stay evenly spaced.
                _collideTimer -= _blockDecreaseInterval;
                _blockCollidering.Num--;
                // Ticks go on until the block reaches 0: a block of 3 against 3 segments costs all
                // 3 and leaves the head at 0, so the next block hit ends the game.
                if (_blockCollidering.Num <= 0)
                {
                    GameMgrSnake.Instance.ReturnItem(_blockCollidering);
                    _isInCollider = false;
                    _collideTimer = 0;
                }
                // SubBody runs on every tick, including the one that destroys the block.
                SubBody();
            }
        }

        public void ClearData()
        {
            for (int i = 0; i < _listBodyGo.Count; i++)
            {
                PoolMgr.Instance.Return(E_GoType.Snake, _listBodyGo[i]);
            }
            _listBodyGo.Clear();
        }

        void OnTriggerEnter2D(Collider2D col)
        {
            if (GameMgrSnake.Instance.IsGameOver)
            {
                return;
            }
            // Food arrives as a trigger; its Num becomes that many new segments before it goes
            // back to the pool.
            var food = col.GetComponent<Food>();
            if (food != null)
            {
                if (food.GoType == E_GoType.Food)
                {
                    AddBody(food.Num);
                    GameMgrSnake.Instance.ReturnItem(food);
                }
            }
        }

        private Block _blockCollidering;
        private bool _isInCollider;
        private float _collideTimer;
        void OnCollisionEnter2D(Collision2D col)
        {
            if (GameMgrSnake.Instance.IsGameOver)
            {
                return;
            }
            var go = col.gameObject;
            // Entering the block already being bitten again is ignored, so its timer is not reset.
            if (_blockCollidering != null && _blockCollidering.gameObject == go)
            {
                return;
            }
            // Blocks are recognised by GameObject name; starting the timer at a full interval
            // makes the first bite happen on the next Update.
            if (col.gameObject.name.StartsWith("Block"))
            {
                _blockCollidering = go.GetComponent<Block>();
                _isInCollider = true;
                _collideTimer = _blockDecreaseInterval;
            }
        }

        void OnCollisionExit2D(Collision2D col)
        {
            if (GameMgrSnake.Instance.IsGameOver)
            {
                return;
            }
            var go = col.gameObject;
            // Only leaving the current block stops the countdown; contacts with other objects end
            // nothing.
            if (_blockCollidering!=null && _blockCollidering.gameObject == go)
            {
                _blockCollidering = null;
                _isInCollider = false;
                _collideTimer = 0;
            }
        }
    }
}
