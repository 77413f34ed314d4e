/*
 * Runs one press-and-release jump game as a scene singleton. Awake caches scene objects and builds
 * the stage and shadow pools. Start, which ReStartGame also calls, resets all state, places the
 * first two stages and drops the player in before input opens. While the player holds, Update
 * squashes the current stage. On release, the press time goes to the player's jump and input
 * closes. The public members AddScore, SetCurrentStage, RandomDirection, MoveCamera,
 * SpawnNextStage and OnGameOver advance the round; SpawnNextStage reopens input. _currentStage,
 * NextStage, NextStagePos and _direction are shared by all of these steps.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SeldeNex;
namespace MiniGamesJump
{
    public class GameMgr : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it refers to the most recently awakened
        /// manager.
        /// </summary>
        public static GameMgr Instance { get; private set; }

        /// <summary>
        /// Dereferences _currentStage, so read it only after Start has spawned the first stage.
        /// </summary>
        public GameObject CurrentStage => _currentStage.gameObject;
        /// <summary>
        /// Ground-level position of the target stage, written by SpawnNextStageByRange; MoveCamera
        /// aims at it with a per-axis offset.
        /// </summary>
        public Vector3 NextStagePos { get; private set; }

        public float MaxDistance = 2f;

        public Transform tipUI;
        float _videoShowTimeStamp;
        public JumpPlayer Player;
        public UnityEngine.UI.Button ExitBtn;

        JumpPoolStage _poolStage;
        JumpPoolShadow _poolShadow;

        /// <summary>
        /// True only for exactly Vector3.right; RandomDirection assigns only right or forward, so
        /// false means the jump runs along +Z.
        /// </summary>
        public bool IsXDirection
        {
            get
            {
                return _direction == Vector3.right;
            }
        }

        /// <summary>
        /// Gate for all press handling; closed on release, during drop-ins and at game over, and
        /// reopened by SpawnNextStage or the drop-in tween.
        /// </summary>
        public bool EnableInput
        {
            get
            {
                return _enableInput;
            }
            set
            {
                _enableInput = value;
            }
        }

        public Transform TransCamera;
        Camera _camera;
        Transform _transPlane;
        Material _matPlane;
        /// <summary>
        /// Four plane tints cycled by ChangeEnvColor; _currentEnvColor indexes it and starts at 0.
        /// </summary>
        Color[] _envColor;
        int _currentEnvColor;
        /// <summary>
        /// The root is placed and rotated at the jump start and follows Player.TrailTarget in
        /// Update; the child _transTrail is only scaled.
        /// </summary>
        Transform _transTrailRoot;
        Transform _transTrail;

        public UnityEngine.UI.Text LabelJumpInfo;

        #region member field.

        /// <summary>
        /// The stage the player stands on; its scale is squashed while holding, and AddScore
        /// measures landings against its centre.
        /// </summary>
        StageBase _currentStage;
        /// <summary>
        /// Stage being jumped to; SetCurrentStage promotes it, and it keeps pointing at the same
        /// object until the next spawn replaces it.
        /// </summary>
        StageBase NextStage;

        Vector3 _direction = Vector3.right;

        /// <summary>
        /// Camera offsets added to NextStagePos, one for jumps along X and one for jumps along Z.
        /// </summary>
        Vector3 _cameraRelativePositionX = new Vector3(-1.5f, 2.2f, -2f);
        Vector3 _cameraRelativePositionZ = new Vector3(-2f, 2.2f, -1f);

        public bool IsGameOver;
        bool _enableInput;
        float _startTime;
        /// <summary>
        /// Captured in Awake so Start can return the camera to its opening pose after a restart.
        /// </summary>
        Vector3 _cameraPosOri;

        float _scoreAnimStartTime;

        Color _colorScoreFrom;
        /// <summary>
        /// Transparent black, so the score popup fades out as UpdateScoreAnim lerps toward it.
        /// </summary>
        Color _colorScoreEnd = new Color(0, 0, 0, 0);

        public UnityEngine.UI.Text LabelTotalScore;

        public UnityEngine.UI.Text LabelScore;

        Coroutine _coroutineChangeEnvColor;

        GameObject _goArriveCenterTip;

        UIPlayAgain _uiPlayAgainUI;
        [SerializeField] GameObject GoUIPlayAgain;

        /// <summary>
        /// Unscaled time of the last stage arrival or idle refresh; Update calls ChangeMode once
        /// three seconds pass without a jump.
        /// </summary>
        float _arriveStageTime;
        bool _isShowTrail;
        #endregion

        #region clips

        bool _hasClicked;
        /// <summary>
        /// Points awarded by the last landing: 1 off centre, then 2, 4, 6 and onward for
        /// consecutive centre hits.
        /// </summary>
        int _lastReward = 1;

        public AudioClip SoundStart;
        public AudioClip SoundEnd;
        public AudioClip SoundDunxia;

        public AudioSource AudioArriveCenter;
        public AudioSource AudioStageDown;

        public AudioSource AudioMusic;

        /// <summary>
        /// Values shown in LabelJumpInfo after each landing: the spawn distance, the press seconds
        /// and the distance DoJump returned.
        /// </summary>
        float _jumpInfoDistance;
        float _jumpInfoPressSec;
        float _jumpInfoJumpDistance;
        #endregion

        public UnityEngine.UI.Toggle SoundToggle;

        #region Unity callbacks.

        /// <summary>
        /// Relies on scene objects named Env (with child Plane), TrailRoot (with child Trail) and
        /// StageShadowRoot; GameObject.Find returns null if any is missing, and the following calls
        /// then throw.
        /// </summary>
        private void Awake()
        {
            Instance = this;

            tipUI.gameObject.SetActive(false);
            _videoShowTimeStamp = Time.time;
            _poolStage = new JumpPoolStage();
            _camera = TransCamera.GetComponent<Camera>();
            _cameraPosOri = _camera.transform.position;
            _transPlane = GameObject.Find("Env").transform;
            // sharedMaterial is tinted, so every renderer using that material changes colour with
            // the plane.
            _matPlane = _transPlane.Find("Plane").GetComponent<Renderer>().sharedMaterial;
            _envColor = new Color[4];
            _envColor[0] = new Color(232 / 255f, 196 / 255f, 147 / 255f);
            _envColor[1] = new Color(241 / 255f, 234 / 255f, 164 / 255f);
            _envColor[2] = new Color(190 / 255f, 219 / 255f, 195 / 255f);
            _envColor[3] = new Color(232 / 255f, 202 / 255f, 203 / 255f);

            var prefab = Resources.Load<GameObject>("Jump/JumpArriveCenter");
            _goArriveCenterTip = Instantiate(prefab);
            _transTrailRoot = GameObject.Find("TrailRoot").transform;
            _transTrail = _transTrailRoot.Find("Trail");
            _poolShadow = GameObject.Find("StageShadowRoot").GetComponent<JumpPoolShadow>();

            _colorScoreFrom = LabelScore.color;

            ExitBtn.onClick.AddListener(OnBtnBackHomeClick);

            if (_coroutineChangeEnvColor != null)
            {
                StopCoroutine(_coroutineChangeEnvColor);
            }
            // The colour loop starts here, not in Start, so restarts keep the same cycle running.
            _coroutineChangeEnvColor = StartCoroutine(ChangeEnvColor());

            // Ensures the play-again panel has its UIPlayAgain component before Start hides and
            // initialises it.
            _uiPlayAgainUI = GoUIPlayAgain.GetOrAddComponent<UIPlayAgain>();
        }
        /// <summary>
        /// All clips share the single AudioMusic source, so a new clip cuts off the one playing.
        /// When SoundMgr.Sound is false the call does nothing and leaves any current clip alone.
        /// </summary>
        public void PlayMusic(AudioClip clip, float volume = 1, bool isLoop = false)
        {
            if (SoundMgr.Sound)
            {
                if (AudioMusic.isPlaying)
                {
                    AudioMusic.Stop();
                }
                AudioMusic.clip = clip;
                AudioMusic.loop = isLoop;
                AudioMusic.volume = volume;
                AudioMusic.Play();
            }
        }
        /// <summary>
        /// Full reset of a round; also run directly by ReStartGame, so every line here must
        /// tolerate running more than once.
        /// </summary>
        void Start()
        {

            #region music
            // The toggle reads as mute: isOn is the inverse of SoundMgr.Sound, and the listener
            // inverts it back.
            SoundToggle.isOn = !SoundMgr.Sound;
            SoundToggle.onValueChanged.RemoveAllListeners();
            SoundToggle.onValueChanged.AddListener(
                (bool sound) => {
                    sound = !sound;
                    SoundMgr.Sound = sound;
                });
            PlayMusic(SoundStart);
            #endregion
            #region 场景部分
            _enableInput = false;
            IsGameOver = false;
            _hasClicked = false;
            _arriveStageTime = Time.unscaledTime;
            var playerTrans = Player.transform.parent;
            playerTrans.eulerAngles = Vector3.zero;
            // Parks the player five units up so the drop-in sequence below can fall onto the first
            // stage.
            playerTrans.localPosition = Vector3.up * 5f;
            Player.Init();
            _camera.transform.position = _cameraPosOri;
            _direction = Vector3.right;
            _transPlane.position = Vector3.zero;
            ShowCenterPoint(false);
            _transTrailRoot.gameObject.SetActive(false);
            _uiPlayAgainUI.gameObject.SetActive(false);
            _poolStage.Init();
            _poolShadow.Init();
            _uiPlayAgainUI.Init();

            _isShowTrail = false;
            _lastReward = 1;
            _scoreTotal = 0;
            LabelTotalScore.text = "0";
            LabelTotalScore.gameObject.SetActive(true);
            LabelScore.gameObject.SetActive(false);
            _isArriveAtCenter = false;
            // Must follow the pool Init calls, since it draws stages and shadows from both pools.
            SpawnFirstTwoStage();

            #region Game Run
            _enableInput = false;

            // Drop-in: 0.2 s wait, a 0.4 s fall to y 0.66, and bounces to 1.01 and 0.81. Input
            // opens only when the whole 1.1 s finishes.
            Sequence sqDown = DOTween.Sequence()
                .AppendInterval(0.2f)
                .Append(playerTrans.DOLocalMoveY(0.66f, 0.4f).SetEase(Ease.InQuad))
                .Append(playerTrans.DOLocalMoveY(1.01f, 0.15f))
                .Append(playerTrans.DOLocalMoveY(0.66f, 0.15f).SetEase(Ease.InQuad))
                .Append(playerTrans.DOLocalMoveY(0.66f + 0.15f, 0.1f))
                .Append(playerTrans.DOLocalMoveY(0.66f, 0.1f).SetEase(Ease.InQuad))
                .OnComplete(() =>
                     {
                         _enableInput = true;

                     });

            #endregion
            LabelJumpInfo.text = string.Empty;
            #endregion
        }
        /// <summary>
        /// Every 100 to 149 whole seconds, because the integer Random.Range excludes its upper
        /// bound, it picks a different tint and fades the plane to it over 2 s. The do-while needs
        /// at least two colours or it never ends.
        /// </summary>
        IEnumerator ChangeEnvColor()
        {
            while (true)
            {
                yield return new WaitForSeconds(Random.Range(100, 150));

                int colorIdx;
                do
                {
                    colorIdx = Random.Range(0, _envColor.Length);

                } while (colorIdx == _currentEnvColor); // 保证不与上次颜色相同。

                _currentEnvColor = colorIdx;
                _matPlane.DOColor(_envColor[_currentEnvColor], 2f);
            }
        }

        /// <summary>
        /// Makes the target stage current after a landing; AddScore and the holding squash then act
        /// on it.
        /// </summary>
        public void SetCurrentStage()
        {
            _currentStage = NextStage;
        }
        #endregion

        #region 游戏场景
        /// <summary>
        /// Builds the opening pair: the first stage at the origin at scale 1, and the second 1.7
        /// units along +X with no drop tween.
        /// </summary>
        void SpawnFirstTwoStage()
        {

            #region 初始两个关卡一样大
            _currentStage = SpawnStageByRange(0, 5);

            var trShadow = _poolShadow.GetShadow(_currentStage.StageType);
            // Half of the 0.75 footprint behind the stage and 0.01 above ground, matching the
            // default shadowEndPos rule in SpawnNextStageByRange at scale 1.
            trShadow.localPosition = (Vector3.back) * 0.75f * 0.5f + Vector3.up * 0.01f;
            _currentStage.TransShadow = trShadow;

            _currentStage.ScaleSize = 1f;
            _currentStage.transform.localPosition = Vector3.zero;

            SpawnNextStageByRange(0, 5, 1.7f, false);
            #endregion
        }

        /// <summary>
        /// Timeline with all = 0.36: before 0.036, change 0.09 and after 0.18. Scale keys start at
        /// 0.036, 0.126, 0.216 and 0.306, so the trail hides at about 0.396 s. The root turns 60°
        /// over 0.18 s and then another 60° over 0.144 s.
        /// </summary>
        void DoTrail()
        {
            float all = 0.36f;
            float before = all * 0.1f;
            float change = all * 0.25f;

            _transTrailRoot.position = Player.transform.position;
            float after = all * 0.5f;
            // Lays the trail on its side; Z-direction jumps add a 270° yaw so the sweep follows
            // that axis.
            if (IsXDirection)
            {
                _transTrailRoot.eulerAngles = Vector3.forward * 90f;
            }
            else
            {
                _transTrailRoot.eulerAngles = Vector3.forward * 90 + Vector3.up * 270f;
            }

            _transTrail.localScale = Vector3.one;
            DOTween.Sequence()
                .AppendInterval(before)
                .AppendCallback(() =>
                {
                    _isShowTrail = true;

                    _transTrailRoot.gameObject.SetActive(true);
                })
                .Insert(before, _transTrail.DOScale(new Vector3(5, 2, 1), change))
                .Insert(before + change, _transTrail.DOScale(new Vector3(2, 1.2f, 1), change).SetEase(Ease.InQuad))
                .Insert(before + after, _transTrail.DOScale(new Vector3(3, 1.7f, 1), change).SetEase(Ease.OutQuad))
                .Insert(before + after + change, _transTrail.DOScale(Vector3.one * 0.7f, change).SetEase(Ease.InQuad))
                .Insert(before, _transTrailRoot.DOLocalRotate(Vector3.back * 60, after, RotateMode.LocalAxisAdd).SetEase(Ease.Linear))
                .Insert(before + after, _transTrailRoot.DOLocalRotate(Vector3.back * 60, after - before, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad))
                .OnComplete(() =>
                {
                    _transTrailRoot.gameObject.SetActive(false);
                    _isShowTrail = false;
                });
        }
        #endregion

        #region 点击输入
        /// <summary>
        /// Order each frame: input, score popup, trail following, then the idle stage refresh.
        /// </summary>
        private void Update()
        {
            PlayerOnWindowsOrAndroid();//按下和松开
            #region 轨迹
            if (_isUpdateScoreAnim)
            {
                UpdateScoreAnim();
            }

            // A lerp factor of 30 × deltaTime makes the trail trail slightly behind the player's
            // trail anchor instead of snapping to it.
            if (_isShowTrail && _transTrailRoot != null && Player != null)
            {
                _transTrailRoot.position =
                    Vector3.Lerp(_transTrailRoot.position, Player.TrailTarget.position, Time.deltaTime * 30f);
            }
            #endregion
            #region 关卡切换
            // Measured in unscaled time, so pausing Time.timeScale does not stop the refresh.
            if (!IsGameOver && _enableInput && Time.unscaledTime - _arriveStageTime > 3f)
            {
                //Show again
                _currentStage.ChangeMode();
                _arriveStageTime = Time.unscaledTime;
            }
            #endregion
        }
        /// <summary>
        /// Reads touch only on Android and iPhone and the mouse only in the Windows player and
        /// editor; any other platform gets no input.
        /// </summary>
        void PlayerOnWindowsOrAndroid()
        {
            if (UnityEngine.Application.platform == RuntimePlatform.Android ||
                UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (!IsGameOver && _enableInput)
                {
                    // Any frame without exactly one touch is skipped entirely, so a second finger
                    // also pauses the squash in OnPointHolding.
                    if (Input.touchCount != 1)
                        return;
                    if (Input.touches[0].phase == TouchPhase.Began)
                    {
                        OnPointDown();
                    }

                    if (_hasClicked)
                    {
                        if (Input.touches[0].phase == TouchPhase.Ended || Input.GetMouseButtonUp(0))
                        {
                            // A cancelled touch never fires the jump, even if a mouse-up is also
                            // reported in that frame.
                            if (Input.touches[0].phase != TouchPhase.Canceled)
                            {
                                OnPointUp();
                            }
                        }
                    }

                    // Runs in the same frame as the press, so squashing starts immediately.
                    if (_hasClicked)
                    {
                        OnPointHolding();
                    }

                }
            }
            else if (UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (!IsGameOver && _enableInput)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        OnPointDown();
                    }
                    if (_hasClicked && Input.GetMouseButtonUp(0))
                    {
                        OnPointUp();
                    }
                    if (_hasClicked)
                    {
                        OnPointHolding();
                    }
                }
            }
        }

        /// <summary>
        /// Presses over UI are ignored, so buttons and the sound toggle do not start a jump.
        /// Gravity is turned off while charging.
        /// </summary>
        void OnPointDown()
        {
            if (MyUtils.IsClickOnUI())
                return;

            _hasClicked = true;

            Player.UseGravity(false);
            Player.ShowArriveParticle(false);
            _startTime = Time.unscaledTime;

            Player.ShowJumpParticle(true);
            PlayMusic(SoundDunxia, 0.6f);
        }
        /// <summary>
        /// The press lasts from OnPointDown's unscaled timestamp to now; for example, a 0.8 s hold
        /// passes 0.8 to DoJump, whose returned distance is kept for the info label. The stage and
        /// shadow spring back over 0.22 s, and input stays closed until SpawnNextStage.
        /// </summary>
        void OnPointUp()
        {

            if (AudioMusic.isPlaying)
            {
                AudioMusic.volume = 0;
                AudioMusic.Stop();
            }

            UnshowScore();

            Player.ShowArriveAtCenterAnim(false);
            Player.ShowJumpParticle(false);

            ShowCenterPoint(false);

            DoTrail();

            float pressTime = _jumpInfoPressSec = Time.unscaledTime - _startTime;
            _jumpInfoJumpDistance = Player.DoJump(pressTime);
            _currentStage.transform.DOScaleY(1, 0.22f);
            _currentStage.TransShadow.DOScaleY(_currentStage.ScaleSize, 0.22f);

            _enableInput = false;
            _hasClicked = false;
        }
        /// <summary>
        /// The stage Y scale falls 0.3 per second down to 0.5, about 1.67 s from full height. The
        /// shadow falls 0.18 per second down to 0.7 × ScaleSize.
        /// </summary>
        void OnPointHolding()
        {
            Player.DoDunXia();
            Vector3 scale = _currentStage.transform.localScale;
            scale.y += (-1f / 5 * 1.5f) * Time.deltaTime;
            scale.y = Mathf.Max(scale.y, 0.5f);
            _currentStage.transform.localScale = scale;

            scale = _currentStage.TransShadow.localScale;
            scale.y += -0.18f * Time.deltaTime;
            scale.y = Mathf.Max(scale.y, 0.7f * _currentStage.ScaleSize);
            _currentStage.TransShadow.localScale = scale;

            Vector3 pos = Player.TransParent.position;
            // Keeps the player on the squashed top: y = scaleY × 0.45 + 0.21, which gives 0.66 at
            // scale 1 (the drop-in height) and 0.435 at 0.5.
            pos.y = _currentStage.transform.localScale.y * 0.5f * 0.9f + 0.21f;
            Player.TransParent.position = pos;
        }
        public void ShowPianoParticle()
        {
            if (Player != null)
            {
                Player.ShowPianoParticle(true);
            }
        }
        #endregion

        #region 关卡
        /// <summary>
        /// Below 20 points the pool range is 0 to 27; from 20 points it is 0 to STAGE_CNT.
        /// Random.Range(0,100) gives 0–99, so the &gt; 97 test is a 2% chance of range 28 to 30.
        /// Input and the idle timer reopen once the stage is placed.
        /// </summary>
        public void SpawnNextStage()
        {
            int from = 0;
            int to = JumpPoolStage.STAGE_CNT;
            to = _scoreTotal >= 20 ? JumpPoolStage.STAGE_CNT : 27;

            if (_scoreTotal >= 20 && Random.Range(0, 100) > 97)
            {
                from = 28;
                to = 30;
            }

            SpawnNextStageByRange(from, to, 0);

            _enableInput = true;

            _arriveStageTime = Time.unscaledTime;

        }
        /// <summary>
        /// A distanceDefine of 0 picks a random gap; any other value places the stage exactly that
        /// far along _direction. NextStage must be assigned before the distance math, which reads
        /// its scale.
        /// </summary>
        void SpawnNextStageByRange(int fromIndex, int toIndex, float distanceDefine, bool showDownTween = true)
        {
            var stageBase = SpawnStageByRange(fromIndex, toIndex);
            NextStage = stageBase;

            float scaleLocal = 1f;
            if (_scoreTotal > 20)
            {
                if (stageBase.StageType == E_StageType.Cube || stageBase.StageType == E_StageType.CylinderNormal||stageBase.StageType== E_StageType.Unbrella)
                {
                    // Integer Random.Range(6,11) gives 6–10, so scale is 0.6–1.0; above 120 points
                    // it is 0.5–1.0. Only scores strictly above 20 and these three types shrink.
                    scaleLocal = _scoreTotal <= 120 ? Random.Range(6, 11) / 10f : Random.Range(5, 11) / 10f;
                }
            }
            NextStage.transform.localScale = new Vector3(scaleLocal, 1f, scaleLocal);
            // A MoFang stage keeps the transform scale set above but reports ScaleSize 0.6, which
            // also sizes its shadow.
            if (stageBase.StageType == E_StageType.MoFang)
            {
                scaleLocal = 0.6f;

            }
            NextStage.ScaleSize = scaleLocal;

            Vector3 shadowPos;
            if (distanceDefine == 0)
            {
                // Half footprints assume a 0.75-wide stage at scale 1. For current scale 1 and
                // next 0.6: 0.375 + 0.225 + 0.2 gives a minimum of 0.8, and smallStageAdd of 0.4 ×
                // 0.375 = 0.15 gives a maximum of 2.15, measured centre to centre.
                float preHalfSize = _currentStage.transform.localScale.x * 1f * 0.75f * 0.5f;
                float nextHalfSize = NextStage.transform.localScale.x * 1f * 0.75f * 0.5f;
                float distMinGap = 0.2f;
                float minDistance = preHalfSize + nextHalfSize + distMinGap;

                float smallStageAdd = (1 - scaleLocal) * 0.75f * 0.5f;
                float distanceMax = 2f + smallStageAdd;
                _jumpInfoDistance = Random.Range(minDistance, distanceMax);

                NextStagePos = _currentStage.transform.position + _direction * _jumpInfoDistance;
            }
            else
            {
                _jumpInfoDistance = distanceDefine;
                NextStagePos = _currentStage.transform.position + _direction * distanceDefine;
            }
            // Spawned five units up so the drop tween can land it.
            NextStage.transform.position = NextStagePos + Vector3.up * 5;

            // The shadow starts 3 units toward +Z and slides back to its resting z while the stage
            // falls.
            shadowPos = NextStagePos + Vector3.forward * 3 + Vector3.up * 0.01f;
            Vector3 shadowEndPos = Vector3.zero;
            // The resting shadow offset behind the centre depends on type: 0.15 for Cup, 0.17 for
            // Unbrella, otherwise half the 0.75 footprint, each scaled by scaleLocal.
            if (NextStage.StageType == E_StageType.Cup)
            {
                shadowEndPos = NextStagePos + scaleLocal * Vector3.back * 0.15f + Vector3.up * 0.01f;
            }
            else if (NextStage.StageType == E_StageType.Unbrella)
            {
                shadowEndPos = NextStagePos + scaleLocal * Vector3.back * 0.17f + Vector3.up * 0.01f;
            }
            else
            {
                shadowEndPos = NextStagePos + scaleLocal * Vector3.back * 0.75f * 0.5f + Vector3.up * 0.01f;
            }

            var trShadow = _poolShadow.GetShadow(NextStage.StageType);
            // The shadow shrinks in its local X and Y to match the stage scale, and its Z stays 1.
            trShadow.localScale = Vector3.right * scaleLocal + Vector3.up * scaleLocal + Vector3.forward;
            NextStage.TransShadow = trShadow;
            trShadow.position = shadowPos;

            // The drop falls for 0.3 s, with the landing sound at contact, then bounces to 0.3 and
            // 0.15, for 0.6 s in total. The shadow runs the same durations on z. Both end by
            // snapping to exact positions, and the centre marker returns if the last landing hit
            // centre.
            if (showDownTween)
            {
                var sqStageDown = DOTween.Sequence();

                sqStageDown.Append(NextStage.transform.DOLocalMoveY(0, 0.3f).SetEase(Ease.InQuad)).
                AppendCallback(() =>
                {
                    if (SoundMgr.Sound)
                    {
                        AudioStageDown.Play();
                    }
                })
                .Append(NextStage.transform.DOLocalMoveY(0.3f, 0.1f))
                .Append(NextStage.transform.DOLocalMoveY(0, 0.1f).SetEase(Ease.InQuad))
                .Append(NextStage.transform.DOLocalMoveY(0.15f, 0.05f))
                .Append(NextStage.transform.DOLocalMoveY(0, 0.05f).SetEase(Ease.InQuad))
                .OnComplete(() =>
                {
                    NextStage.transform.position = NextStagePos;

                    if (_isArriveAtCenter)
                    {
                        ShowCenterPoint(true);
                    }
                });
                var sqShadowDown = DOTween.Sequence();

                sqShadowDown.Append(trShadow.DOLocalMoveZ(shadowEndPos.z, 0.3f).SetEase(Ease.InQuad))
                    .Append(trShadow.DOLocalMoveZ(shadowEndPos.z + 0.1f, 0.1f))
                .Append(trShadow.DOLocalMoveZ(shadowEndPos.z, 0.1f).SetEase(Ease.InQuad))
                .Append(trShadow.DOLocalMoveZ(shadowEndPos.z + 0.05f, 0.05f))
                .Append(trShadow.DOLocalMoveZ(shadowEndPos.z, 0.05f).SetEase(Ease.InQuad))
                .OnComplete(() =>
                {
                    trShadow.localPosition = shadowEndPos;
                });

            }
            else
            {

                // Immediate placement, used for the opening pair.
                NextStage.transform.position = NextStagePos;
                trShadow.localPosition = shadowEndPos;
                if (_isArriveAtCenter)
                {
                    ShowCenterPoint(true);
                }
            }
        }

        /// <summary>
        /// The marker is parented to NextStage at 0.46 up, just under a unit stage's top, lying
        /// flat at one-tenth scale. It is hidden if there is no next stage.
        /// </summary>
        void ShowCenterPoint(bool show)
        {
            if (_goArriveCenterTip == null)
                return;
            _goArriveCenterTip.SetActive(show);
            if (show)
            {
                if (NextStage != null)
                {
                    _goArriveCenterTip.transform.SetParent(NextStage.transform, false);
                    _goArriveCenterTip.transform.localPosition = Vector3.up * 0.5f * 0.92f;
                    _goArriveCenterTip.transform.localEulerAngles = Vector3.right * 90;
                    _goArriveCenterTip.transform.localScale = Vector3.one *0.1f;
                }
                else
                {
                    _goArriveCenterTip.SetActive(false);
                }
            }
        }

        StageBase SpawnStageByRange(int fromIndex, int toIndex)
        {
            return _poolStage.SpawnStage(fromIndex, toIndex);
        }

        /// <summary>
        /// Random.Range(0,100) yields 0–99, so values 51–99 pick X (49%) and 0–50 pick Z (51%).
        /// </summary>
        public void RandomDirection()
        {
            if (Random.Range(0, 100) > 50)
            {
                _direction = Vector3.right;
            }
            else
            {
                _direction = Vector3.forward;
            }
        }

        /// <summary>
        /// Tweens the camera over 1 s to the offset for the current axis and moves the ground plane
        /// under the player at y 0.
        /// </summary>
        public void MoveCamera()
        {
            if (IsXDirection)
            {
                TransCamera.DOMove(NextStagePos + _cameraRelativePositionX, 1f);
            }
            else
            {
                TransCamera.DOMove(NextStagePos + _cameraRelativePositionZ, 1f);
            }
            Vector3 posPlane = Player.transform.position;
            posPlane.y = 0;
            _transPlane.position = posPlane;
        }

        #endregion

        #region 分数、弹幕
        int _scoreTotal; // 当前得分
        bool _isArriveAtCenter;

        /// <summary>
        /// The horizontal distance from the landing point to _currentStage's centre decides a
        /// centre hit, so the landing stage must already be current. For example, centre, centre,
        /// then a miss scores 2 + 4 + 1 = 7.
        /// </summary>
        public void AddScore(Vector3 hitPoint)
        {

            hitPoint.y = 0;
            Vector3 centerPoint = _currentStage.transform.position;
            centerPoint.y = 0;
            if (Vector3.Distance(hitPoint, centerPoint) < 0.06f)
            {
                _isArriveAtCenter = true;

                if (_lastReward == 1)
                {
                    _lastReward = 2;
                }
                else
                {
                    _lastReward = _lastReward + 2;
                }

                // The streak reward stops growing at 1024, reached after 512 consecutive centre
                // hits.
                if (_lastReward >= 1024)
                {
                    _lastReward = 1024;
                }
                #region UIEffect
                Player.ShowArriveAtCenterAnim(true);

                if (SoundMgr.Sound)
                {
                    AudioArriveCenter.Play();
                }
                #endregion
            }
            else
            {
                _isArriveAtCenter = false;
                _lastReward = 1;
            }

            LabelJumpInfo.text = string.Format("箱子距离：{0}\n" +
                "秒数：{1}\n" +
                "跳跃距离：{2}", _jumpInfoDistance, _jumpInfoPressSec, _jumpInfoJumpDistance);
            _scoreTotal += _lastReward;
            LabelTotalScore.text = _scoreTotal.ToString();

            ShowScoreAnim();
        }

        /// <summary>
        /// Adds a fixed bonus without touching _lastReward or the centre streak.
        /// </summary>
        public void AddScore(int score)
        {
            _scoreTotal += score;
            LabelTotalScore.text = _scoreTotal.ToString();
            ShowAnotherScoreAnim(score);
        }
        #endregion
        #region 游戏节点.
        /// <summary>
        /// Revives in place: score, stages and the stage pool are kept, and DOTween.Clear(false)
        /// kills every running tween. The drop-in starts from wherever the player's parent
        /// currently is.
        /// </summary>
        public void ReLive()
        {
            DOTween.Clear(false);
            SoundToggle.isOn = !SoundMgr.Sound;
            // The listener added by Start is replaced, so revives do not pile them up.
            SoundToggle.onValueChanged.RemoveAllListeners();
            SoundToggle.onValueChanged.AddListener(
                (bool sound) =>
                {
                    sound = !sound;
                    SoundMgr.Sound = sound;
                });
            PlayMusic(SoundStart);

            #region 场景部分
            _enableInput = false;
            IsGameOver = false;
            _hasClicked = false;
            _arriveStageTime = Time.unscaledTime;

            var playerTrans = Player.transform.parent;
            Player.Init();
            // Stops the physics body so leftover velocity from the fall cannot move the player
            // during the drop-in.
            var rig = Player.GetComponent<Rigidbody>();
            rig.isKinematic = true;
            rig.useGravity = false;
            rig.isKinematic = true;
            rig.velocity = Vector3.zero;
            rig.angularVelocity = Vector3.zero;
            ShowCenterPoint(false);
            _transTrailRoot.gameObject.SetActive(false);
            _uiPlayAgainUI.gameObject.SetActive(false);
            _poolShadow.Init();
            _uiPlayAgainUI.Init();

            _isShowTrail = false;
            LabelTotalScore.gameObject.SetActive(true);
            LabelScore.gameObject.SetActive(false);
            _isArriveAtCenter = false;

            #region Game Run
            _enableInput = false;

            Sequence sqDown = DOTween.Sequence()
                .AppendInterval(0.2f)
                .Append(playerTrans.DOLocalMoveY(0.66f, 0.4f).SetEase(Ease.InQuad))
                .Append(playerTrans.DOLocalMoveY(1.01f, 0.15f))
                .Append(playerTrans.DOLocalMoveY(0.66f, 0.15f).SetEase(Ease.InQuad))
                .Append(playerTrans.DOLocalMoveY(0.66f + 0.15f, 0.1f))
                .Append(playerTrans.DOLocalMoveY(0.66f, 0.1f).SetEase(Ease.InQuad))
                .OnComplete(() =>
                {
                    _enableInput = true;

                });

            #endregion
            LabelJumpInfo.text = string.Empty;
            #endregion
        }
        /// <summary>
        /// Setting IsGameOver blocks input and the idle refresh at once. DoGameOver is invoked by
        /// name after waitTime in scaled time, so the string must match the method name.
        /// </summary>
        public void OnGameOver(float waitTime = 0.3f)
        {
            #region Jump
            IsGameOver = true;
            PlayMusic(SoundEnd);
            Invoke("DoGameOver", waitTime);
            #endregion
        }

        /// <summary>
        /// Shows the play-again panel with the final score, hides the live score and asks the SDK
        /// for a banner and an interstitial.
        /// </summary>
        private void DoGameOver()
        {
            _uiPlayAgainUI.SetScore(_scoreTotal);
            _uiPlayAgainUI.gameObject.SetActive(true);
            LabelTotalScore.gameObject.SetActive(false);

            Debug.Log("游戏结束");
            SDKManager.Instance.ShowBanner("0");
            SDKManager.Instance.ShowInters();
        }
        #endregion

        bool _isUpdateScoreAnim;

        /// <summary>
        /// Starts the one-second popup for the landing reward; UpdateScoreAnim moves it each frame.
        /// </summary>
        void ShowScoreAnim()
        {
            _isUpdateScoreAnim = true;
            _scoreAnimStartTime = Time.unscaledTime;

            LabelScore.text = "+" + _lastReward;
        }

        private void ShowAnotherScoreAnim(int score)
        {
            _isUpdateScoreAnim = true;
            _scoreAnimStartTime = Time.unscaledTime;

            LabelScore.text = "+" + score;
        }

        /// <summary>
        /// The elapsed seconds serve directly as the lerp factor: at 0.5 s the label is 100 px
        /// above the player at half fade. The flag clears after 1 s, but that frame still draws,
        /// and the label stays active and transparent until UnshowScore.
        /// </summary>
        void UpdateScoreAnim()
        {
            if (Time.unscaledTime - _scoreAnimStartTime > 1f)
            {
                _isUpdateScoreAnim = false;
            }

            LabelScore.gameObject.SetActive(true);
            Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(_camera, Player.TransParent.position);
            LabelScore.transform.position = screenPoint + Vector2.Lerp(Vector2.zero, Vector2.up * 200f, Time.unscaledTime - _scoreAnimStartTime);
            LabelScore.color = Color.Lerp(_colorScoreFrom, _colorScoreEnd, Time.unscaledTime - _scoreAnimStartTime);
        }
        /// <summary>
        /// Hides the popup on the next press so a stale score is not visible during the jump.
        /// </summary>
        void UnshowScore()
        {
            _isUpdateScoreAnim = false;
            LabelScore.gameObject.SetActive(false);
        }


        #region singleton.
        private void OnDestroy()
        {
            Instance = null;
        }

        /// <summary>
        /// Clears the stage pool's data and kills all tweens first, so no earlier drop or trail
        /// tween acts on the new round.
        /// </summary>
        public void ReStartGame()
        {
            _poolStage.ClearData();
            DG.Tweening.DOTween.Clear();
            // Start is called directly to reset the scene state; it replaces the sound toggle
            // listener and starts the 0.2 s drop-in again.
            Start();
            Debug.Log("重新开始游戏");
        }
        /// <summary>
        /// Closes input so no press registers while the hall scene loads asynchronously.
        /// </summary>
        void OnBtnBackHomeClick()
        {
            _enableInput = false;
            SceneMgr.Instance.LoadSceneAsync(E_SceneType.Hall);
            Debug.Log("返回主菜单");

            SDKManager.Instance.ShowBanner("0");
            SDKManager.Instance.ShowInters();
        }
        #endregion

    }

}
