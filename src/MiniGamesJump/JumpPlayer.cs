/*
 * Drives the player piece: it squashes while a jump is charged, then tweens its parent along an
 * arc with a full flip, and after landing hands over to physics and a downward raycast to decide
 * what happens next. DoDunXia is called once per frame while charging and DoJump starts the
 * flight. The cube's scale tween ends in CheckStatus, which reports the result to GameMgr. Tweens
 * move the parent while the cube itself only squashes and stretches, so the rigidbody stays
 * kinematic in flight and turns dynamic only at landing, where OnCollisionEnter catches a fall
 * onto the ground. Init puts everything back for a new round.
 */
using DG.Tweening;
using UnityEngine;
using SeldeNex;

namespace MiniGamesJump
{
    /// <summary>
    /// 玩家
    /// </summary>
    public class JumpPlayer : MonoBehaviour
    {
        //播放音乐是记录角色位置
        public static Vector3 beforePos;
        private Transform _transParent;
        private Rigidbody _rigidBody; 
        public Transform TransParent { get { return _transParent; } }
        public Transform TrailTarget { get; private set; }
        /// <summary>
        /// Horizontal distance covered per second of charge time; DoJump multiplies it by the
        /// charge time it is given.
        /// </summary>
        public float Factor;
        private GameObject _particleJump;
        private ParticleSystem _particleArrive;
        private GameObject _particlePiano;

        //进入中心特效
        private Transform _transArriveCenter;
        private MaterialPropertyBlock _propertyBlockArriveCenter;
        private int _colorID;
        private Renderer _renderArriveCenterTip;

        /// <summary>
        /// Starting local position captured in Awake and restored by Init for each new round.
        /// </summary>
        private Vector3 _posOri;
        private int _layerMask;//地面的射线集合（默认和地面）

        private DG.Tweening.Sequence _sequenceArriveCenter;//进入阶段动画


        void Awake()
        {
            _posOri = transform.localPosition;
            _layerMask = LayerMask.GetMask("Default");
            // Inverting the mask leaves every layer except Default, so the landing raycast in
            // CheckStatus passes through objects on the Default layer.
            _layerMask = ~_layerMask;
            _propertyBlockArriveCenter = new MaterialPropertyBlock();
            _colorID = Shader.PropertyToID("_Color");
            _transArriveCenter = transform.Find("AnimArriveCenter");
            _renderArriveCenterTip =  _transArriveCenter.GetComponent<Renderer>();
            // Reads the renderer's current block first, so later SetPropertyBlock calls keep the
            // values already on it and change only the colour.
            _renderArriveCenterTip.GetPropertyBlock(_propertyBlockArriveCenter);
            TrailTarget = transform.Find("TrailTarget");
            _rigidBody = GetComponent<Rigidbody>();
            // With the centre of mass at the local origin, the body turns about its pivot rather
            // than about a centre computed from its colliders.
            _rigidBody.centerOfMass = Vector3.zero;
            // DoJump and CheckStatus move this parent, not the cube itself.
            _transParent = transform.parent;
            _particleJump = transform.Find("ParticleReadyJump").gameObject;
            _particleArrive = transform.Find("ParticleArrive").GetComponent<ParticleSystem>();
            _particlePiano = transform.Find("ParticlePiano").gameObject;
        }

        public void Init()
        {
            // Kinematic with gravity off and zero velocities, so nothing from the previous round's
            // fall keeps moving the piece.
            _rigidBody.isKinematic = true;
            UseGravity(false);
            _rigidBody.velocity = Vector3.zero;
            _rigidBody.angularVelocity = Vector3.zero;
            transform.localPosition = _posOri;
            transform.eulerAngles = Vector3.zero;
            _transArriveCenter.gameObject.SetActive(false);
            ShowJumpParticle(false);
            ShowArriveParticle(false);
            ShowPianoParticle(false);
        }

        public void ShowArriveAtCenterAnim(bool isShow)
        {
            if (isShow)
            {
                // The ring starts small and flat: scale 0.2, turned 90 degrees about x to lie on
                // the stage, just above the cube's origin.
                _transArriveCenter.localScale = 0.2f * Vector3.one;
                _transArriveCenter.localPosition = 0.01f * Vector3.up;
                _transArriveCenter.localEulerAngles = 90f * Vector3.right;
                _transArriveCenter.gameObject.SetActive(true);
            
                Color ringColor = Color.white;
                _propertyBlockArriveCenter.SetColor(Shader.PropertyToID("_Color"), ringColor);

                // A ring animation still running from the previous landing is killed before a new
                // one is built, so two sequences never drive the same ring.
                if (_sequenceArriveCenter != null)
                {
                    _sequenceArriveCenter.Kill();
                }

                // Over 0.5 s the ring grows linearly from 0.2 to 1.4 while its alpha eases from 1
                // down to 0.2; each alpha step is written through the property block, so the
                // shared material itself is not changed.
                _sequenceArriveCenter = DOTween.Sequence().Append(_transArriveCenter.DOScale(1.4f, 0.5f).SetEase(Ease.Linear))
                                    .Insert(0, DOTween.ToAlpha(() => ringColor, newcolor =>
                                                    {
                                                        _propertyBlockArriveCenter.SetColor(_colorID, newcolor);
                                                        _renderArriveCenterTip.SetPropertyBlock(_propertyBlockArriveCenter);
                                                    }, 0.2f, 0.5f).SetEase(Ease.InQuad))
                                    .OnComplete(() =>
                                                        {
                                                            // Hiding the ring and clearing the field on
                                                            // completion lets the next landing start fresh
                                                            // without a Kill.
                                                            _transArriveCenter.gameObject.SetActive(false);
                                                            _sequenceArriveCenter = null;
                                                        });
            }
            else
            {
                _transArriveCenter.gameObject.SetActive(false);
            }
        }

        public void UseGravity(bool isUseGravity)
        {
            // Ties the two flags together: with gravity on, physics moves the body; with it off,
            // the body is kinematic and only tweens move it.
            _rigidBody.useGravity = isUseGravity;
            _rigidBody.isKinematic = !isUseGravity;
        }
        
        /// <summary>
        /// 显示离开平台是的粒子
        /// </summary>
        public void ShowJumpParticle(bool isShow)
        {
            if (_particleJump != null)
            {
                _particleJump.SetActive(isShow);
            }
        }

        /// <summary>
        /// 显示钢琴音阶特效
        /// </summary>
        public void ShowPianoParticle(bool isShow)
        {
            if (_particlePiano != null)
            {
                _particlePiano.SetActive(isShow);
            }
        }

        /// <summary>
        /// 显示到达的粒子特效
        /// </summary>
        public void ShowArriveParticle(bool isShow)
        {
            if (_particleArrive != null)
            {
                _particleArrive.gameObject.SetActive(isShow);
                if (isShow)
                {
                    // Play(false) starts only this system, not any child particle systems.
                    _particleArrive.Play(false);
                }
            }
        }

        private bool _hasPlayMusic;
        public bool DoDunXia()
        {
            if (!_hasPlayMusic)
            {
                _hasPlayMusic = true;
            }

            // Once the height has reached the 0.5 floor the charge is full, and further calls
            // return false without changing anything.
            if (transform.localScale.y <= 0.5f)
            {
                return false;
            }

            Vector3 localScale = transform.localScale;
            float fValueY;

            fValueY = localScale.y;
            // Per second the height shrinks by 0.3 down to 0.5 while width and depth grow by 0.3
            // up to 1.5; starting from scale 1, both limits arrive after about 1.67 s (0.5 / 0.3).
            fValueY += -0.3f * Time.deltaTime;
            localScale.y = Mathf.Max(fValueY, 0.5f);

            fValueY = localScale.x;
            fValueY += 0.3f * Time.deltaTime;
            localScale.x = Mathf.Min(fValueY, 1.5f);
            localScale.z = localScale.x;
            transform.localScale = localScale;
            // Records where the parent stands while charging, in the static field.
            beforePos = transform.parent.localPosition;
            return true;
        }


        /// <summary>
        /// elapse 是多少秒后进行calulate
        /// factor 是每秒钟移动的速度
        /// </summary>
        /// <param name="elapse"></param>
        public float DoJump(float elapse)
        {
            // Leaving the charge stops the background music and the piano effect.
            _hasPlayMusic = false;
            SoundMgr.StopBackgroundMusic();
            ShowPianoParticle(false);
            // The flight takes 0.4 s: 0.2 s rising to height 1.45 and 0.2 s falling to 0.66.
            // Meanwhile the cube squashes in two 0.1 s steps and recovers over 0.2 s, so both
            // sequences end together.
            float totalTime = 0.40f;
            float upTime = totalTime * 0.5f;
            float downTime = totalTime * 0.25f;
            Vector3 posStage = GameMgr.Instance.NextStagePos;
            bool isXDirection = GameMgr.Instance.IsXDirection;

            // Forward travel is charge time times Factor along the current axis; for example,
            // elapse 1.5 and Factor 4 move the parent 6 units on that axis. The other axis slides
            // to the next stage's coordinate, so the jump lines up with it.
            float calculateDis = isXDirection ? _transParent.localPosition.x + elapse * Factor : _transParent.localPosition.z + elapse * Factor;
            float fHorDistance = elapse * Factor;

            //如果是x方向
            DOTween.Sequence().Append(isXDirection ? _transParent.DOLocalMoveX(calculateDis, totalTime).SetEase(Ease.Linear) : _transParent.DOLocalMoveZ(calculateDis, totalTime).SetEase(Ease.Linear))
            .Insert(0, isXDirection ? _transParent.DOLocalMoveZ(posStage.z, totalTime) : _transParent.DOLocalMoveX(posStage.x, totalTime))
            .Insert(0, _transParent.DOLocalMoveY(1.45f, upTime).SetEase(Ease.OutQuad))
            .Insert(upTime, _transParent.DOLocalMoveY(0.66f, upTime).SetEase(Ease.InQuad))
            .Insert(0, isXDirection ? _transParent.DOLocalRotate(new Vector3(0, 0, -180), upTime, RotateMode.LocalAxisAdd).SetEase(Ease.Linear) : _transParent.DOLocalRotate(new Vector3(180f, 0, 0), upTime, RotateMode.LocalAxisAdd).SetEase(Ease.Linear))
            .Insert(upTime, isXDirection ? _transParent.DOLocalRotate(new Vector3(0, 0, -180), upTime, RotateMode.LocalAxisAdd).SetEase(Ease.Linear) : _transParent.DOLocalRotate(new Vector3(180f, 0, 0), upTime, RotateMode.LocalAxisAdd).SetEase(Ease.Linear));

            //Animation Cube
            DOTween.Sequence().Append(transform.DOScale(new Vector3(0.8f, 1.2f, 0.8f), downTime))
                .Append(transform.DOScale(new Vector3(1.3f, 0.85f, 1.3f), downTime))
                .Append(transform.DOScale(Vector3.one, upTime))
                .OnComplete(CheckStatus);
            // The returned value is elapse * Factor alone, without the start position added.
            return fHorDistance;
        }

        /// <summary>
        /// 检查跳动之后的状态：是否到达终点（中心or全新平台）
        /// </summary>
        private void CheckStatus()
        {
            // Landing first snaps the parent to height 0.66 and resets the cube's local pose, so
            // the flip and squash leave nothing behind.
            Vector3 localPos = _transParent.localPosition;
            localPos.y = 0.66f;
            _transParent.localPosition = localPos;

            transform.localPosition = 0.21f * Vector3.down;
            transform.localScale = Vector3.one;
            transform.localEulerAngles = Vector3.zero;

            // From here the body is dynamic: if it lands over an edge it falls, and
            // OnCollisionEnter ends the game when it touches the ground.
            UseGravity(true);
            RaycastHit hit;
            // The ray starts 0.2 above the cube and reaches 3 units down.
            if (Physics.Raycast(transform.position + Vector3.up * 0.2f, Vector3.down, out hit, 3f, _layerMask))
            {
                if (hit.collider.CompareTag("Jump_Stage"))
                {
                    // Landing back on the stage it jumped from only re-enables input, with no
                    // score and no new stage.
                    if (hit.collider.gameObject == GameMgr.Instance.CurrentStage)
                    {
                        GameMgr.Instance.EnableInput = true;
                    }
                    else
                    {
                        // A different stage becomes current, then score, direction, camera and the
                        // next stage follow in this order.
                        GameMgr.Instance.SetCurrentStage();
                        ShowArriveParticle(true);
                        GameMgr.Instance.AddScore(hit.point);
                        GameMgr.Instance.RandomDirection();
                        GameMgr.Instance.MoveCamera();
                        GameMgr.Instance.SpawnNextStage();
                    }
                }
                else
                {
                    // A hit on anything not tagged as a stage ends the game with argument 1; a
                    // miss, below, passes 0.3.
                    GameMgr.Instance.OnGameOver(1);
                }
            }
            else
            {
                GameMgr.Instance.OnGameOver(0.3f);
            }
        }

        void OnCollisionEnter(Collision collision)
        {
            // The IsGameOver check keeps a later ground contact from ending the game a second
            // time.
            if (!GameMgr.Instance.IsGameOver && collision.gameObject.CompareTag("Jump_Ground"))
            {
                GameMgr.Instance.OnGameOver(0.3f);
            }
        }
    }
}
