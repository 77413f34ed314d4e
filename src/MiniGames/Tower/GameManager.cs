/*
 * Runs one stacking round. Each tap stops the moving block and scores it against the block below.
 * The overhang is trimmed off into a falling piece and the next block is spawned above, unless the
 * blocks no longer overlap, which ends the round. Round state lives in the oldBlock/activeBlock
 * pair and their BlockProperties and BlockMovement components, which every placement step reads
 * and rewrites in a fixed order. Each private action updates that state and then raises a static
 * event that UI and level code listen to. Best score and level progress are read from a JSON file
 * at start and written back at the end of each round.
 */
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SeldeNex;
using I2.Loc;
using Component = UnityEngine.Component;
using Random = UnityEngine.Random;

namespace MiniGames.Tower
{
    public class GameManager : MonoBehaviour
    {
        public float blockSnapOffset = 0.1f;  // The active block can snap to the old block if their offset is match with this value.
        public float blockSpeedIncrement = 0.1f;  // The amount that the speed increase automatically when the user place a block imperfectly.
        public int interstitialAdInterval = 5;
        
        /// <summary>
        /// True until the first accepted tap of a round. While it is true, taps over UI still
        /// count, and that tap starts the round in Update. initialize and OnReliveButton set it
        /// back to true.
        /// </summary>
        private bool isFirstTap = true;
        
        public Transform tipUI;
        public GameObject blockBasePrefab;
        public GameObject blockPrefab;
        public GameObject perfectFxPrefab;
        public Material blockPrimaryMaterial;
        public Material blockSecondaryMaterial;
        public AudioClip blockDropAudioClip;
        
        /// <summary>
        /// Static, so it can be read without Instance. Only checkForGameOver sets it, and
        /// initialize and OnReliveButton clear it.
        /// </summary>
        public static bool isGameOver;
        public bool resetDataOnStart = false;

        [HideInInspector]
        public GameObject activeBlock;
        [HideInInspector]
        public int totalScore;
        [HideInInspector]
        public int totalPerfectScore;
        [HideInInspector]
        public int bestScore;
        [HideInInspector]
        public LevelManager levelManager;
        
        /// <summary>
        /// getDataFilePath appends this to Application.persistentDataPath. The file holds JSON
        /// despite its extension.
        /// </summary>
        private string DATA_FILE_PATH = "/miniGamesTowerPlayerInfo.db";
        /// <summary>
        /// oldBlock is the top placed block that the active block is measured against. It starts as
        /// the base prefab reference and becomes the previous active block in createNewBlock.
        /// brokenBlock keeps the last trimmed piece so repositionActiveBlock can move it.
        /// </summary>
        private GameObject oldBlock, brokenBlock;
        private BlockProperties activeBlockProperties, oldBlockProperties;
        private BlockMovement activeBlockMovement;
        private int gamePlayCounter;
        /// <summary>
        /// Grows by blockSpeedIncrement on each imperfect drop and is added to every new block's
        /// speed, so misses make later blocks faster. It is reset to zero for a new round or a
        /// relive.
        /// </summary>
        private float imperfectBlockSpeed;
        /// <summary>
        /// Measured once in Start and used to place new blocks and the best-score marker
        /// vertically.
        /// </summary>
        private float blockBaseHeight;
        private float blockHeight;
        /// <summary>
        /// Count of consecutive perfect drops, passed to the Perfect effect. An imperfect drop or a
        /// scene reset sets it back to zero.
        /// </summary>
        private int _perfectIndex = 0;
        [SerializeField] private AudioSource _audioSourceGameOver;
        [SerializeField] private AudioSource _audioSourceDrop;
        [SerializeField] private Toggle SoundToggle;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy. The UI classes reach score and level data through
        /// it.
        /// </summary>
        public static GameManager Instance { get; private set; }

        // Handlers
        public delegate void Event();
        public static event Event onHomeEvent;
        public static event Event onGameReadyEvent;
        public static event Event onGameStartedEvent;
        public static event Event onGameRunningEvent;
        public static event Event onGameOverEvent;
        public static event Event onTapEvent;
        public static event Event onScoreEvent;
        public static event Event onPerfectScoreEvent;
        public static event Event onBestScoreEvent;

        // Events
        private void onHomeAction()
        {
            // Static events other than onBestScoreEvent are invoked without a null check, so at
            // least one listener must be subscribed before any action fires or this throws.
            onHomeEvent();
        }
        /// <summary>
        /// Used for restart: it clears the stacked blocks, resets round state and raises the ready
        /// event.
        /// </summary>
        private void onGameReadyAction()
        {
            CameraManager.downSpeed = 100f;
            resetScene();
            initialize();
            onGameReadyEvent();
        }
        /// <summary>
        /// Runs once per round, on the first tap. The marker is shown at the height of the saved
        /// best score.
        /// </summary>
        private void onGameStartedAction()
        {
            gamePlayCounter++;
            RequestInterstitialAd();
            updateHighestPointer(true);
            onGameStartedEvent();
        }
        /// <summary>
        /// Handles a drop that overlaps. Snapping comes first, so a near miss becomes a zero offset
        /// and resize trims nothing. Resize must come before reposition because reposition uses the
        /// trimmed width. createNewBlock runs last so the placed block becomes oldBlock.
        /// </summary>
        private void onGameRunningAction()
        {
            checkForBestScore();
            snapToOldBlock();
            resizeActiveBlock();
            repositionActiveBlock();
            createNewBlock(true);
            activeBlockMovement.shouldIncreaseSpeed = true;
            onGameRunningEvent();
        }
        private void onGamePausedAction()
        {
            
        }
        private void onGameResumedAction()
        {
            activeBlockMovement.shouldMove = true;
        }
        /// <summary>
        /// The whole active block is turned into a falling broken block at its full width before
        /// the active block is destroyed. Saving happens after onGameOverEvent so the level and
        /// challenge indices advanced by LevelManager's handler are written.
        /// </summary>
        private void onGameOverAction()
        {
            if (SeldeNex.SoundMgr.Sound)
            {
                _audioSourceGameOver.Play();
            }
            ShowInterstitialAd();
            Vector3 activeBlockScale = activeBlockProperties.getScale();
            createBrokenBlock(activeBlockScale.x);
            updateHighestPointer(true);
            Destroy(activeBlock);
            CameraManager.downSpeed = 2f;
            CameraManager.shouldResetPosition = true;
            onGameOverEvent();
            SaveData();
            Debug.Log("游戏结束");
            SDKManager.Instance.ShowBanner("0");
            SDKManager.Instance.ShowInters();
        }
        private void onTapAction()
        {
            onTapEvent();
        }
        private void onScoreAction()
        {
            totalScore++;
            onScoreEvent();
        }
        /// <summary>
        /// The effect spawns at x plus half the width, which is the block's centre given that the
        /// overlap tests treat x as the left edge.
        /// </summary>
        private void onPerfectScoreAction()
        {
            _perfectIndex++;
            Vector3 pos = activeBlock.transform.position;
            pos.x += activeBlockProperties.getWidth() / 2;
            Instantiate(perfectFxPrefab,pos, Quaternion.identity).GetComponent<Perfect>().SetText(_perfectIndex);
            totalPerfectScore++;
            onPerfectScoreEvent();
        }

        /// <summary>
        /// bestScore follows totalScore live during a round, so the saved value and UIPlayAgain's
        /// comparison both see a new record.
        /// </summary>
        private void onBestScoreAction()
        {
            bestScore = totalScore;
            onBestScoreEvent?.Invoke();
        }

        public void onClickHomeButton()
        {
            
        }
        public void onClickPlayButton()
        {
            // Instant restart
            onGameReadyAction();
        }

        public void onClickPauseButton()
        {
            onGamePausedAction();
        }
        public void onClickUndoButton()
        {
            
        }
        public void onClickResumeButton()
        {
            onGameResumedAction();
        }

        /// <summary>
        /// Continues the round after a game over. Score and stacked blocks are kept, and only the
        /// flags and the accumulated speed bonus are cleared. A new block is spawned, and the
        /// marker is hidden until the next first tap.
        /// </summary>
        public void OnReliveButton()
        {
            CameraManager.downSpeed = 100f;
            imperfectBlockSpeed = 0;
            isGameOver = false;
            isFirstTap = true;
            checkForBestScore();
            createNewBlock(true);
            updateHighestPointer(false);
            SDKConroller.Instance.RecordEventCnt(DefineSdkEvent.Begin_Tower);
        }

        private void Awake()
        {
            Instance = this;
            tipUI.gameObject.SetActive(false);
        }
        // Use this for initialization
        void Start()
        {
            // The toggle being on means sound is off. isOn is set to the negation of the sound
            // flag, and the listener negates the value back before storing it.
            SoundToggle.isOn = !SoundMgr.Sound;
            SoundToggle.onValueChanged.AddListener(arg0 =>
            {
                arg0 = !arg0;
                SoundMgr.Sound = arg0;
            });

            // blockBaseHeight uses the mesh extents, which are half the size, while blockHeight
            // uses the full renderer bounds size.
            Vector3 blockBaseSize = blockBasePrefab.GetComponentInChildren<MeshFilter>().mesh.bounds.extents;
            blockBaseHeight = blockBaseSize.y;

            Vector3 blockSize = blockPrefab.GetComponentInChildren<Renderer>().bounds.size;
            blockHeight = blockSize.y;

            // levelManager must be fetched before LoadData, which writes the loaded indices into
            // it. LevelManager sets its Instance in its own Awake.
            levelManager = LevelManager.Instance;

            LoadData(); // It must be in the top of initialize() function
            initialize();

            // Raises the ready event directly instead of going through onGameReadyAction, so
            // resetScene does not run for the first round.
            onGameReadyEvent();
        }

        void OnDestroy()
        {
            Instance = null;
        }

        void Update()
        {
            // Returns unless the primary button went down this frame. After the first tap, presses
            // over UI elements (touch or pointer) are ignored so that pressing a button does not
            // also drop a block.
            bool touchOverUI =     Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
            bool pointerOverUI = EventSystem.current.IsPointerOverGameObject();
            if ((!isFirstTap && (touchOverUI || pointerOverUI)) || !Input.GetMouseButtonDown(0))
            {
                return;
            }
            onTapAction();

            // The first tap both starts the round and, because control carries on, drops the block
            // that is already moving.
            if ( isFirstTap )
            {
                onGameStartedAction();
                isFirstTap = false;
            }

            if (!isGameOver)
            {
                if (activeBlockMovement != null)
                {
                    activeBlockMovement.shouldMove = false;
                }

                // When the blocks overlap, checkForGameOver also scores the block before the
                // running or game-over path is chosen.
                checkForGameOver();

                if (!isGameOver)
                {
                    onGameRunningAction();
                }
                else
                {
                    onGameOverAction();
                }
            }
        }
        
        /// <summary>
        /// Resets per-round state. oldBlockInitialize runs before createNewBlock so the first block
        /// stacks on the base. createNewBlock(false) keeps the prefab's full width.
        /// </summary>
        private void initialize()
        {
            totalScore = 0;
            totalPerfectScore = 0;
            imperfectBlockSpeed = 0;
            isGameOver = false;
            isFirstTap = true;
            checkForBestScore();
            oldBlockInitialize();
            createNewBlock(false);
            updateHighestPointer(false);
            SDKConroller.Instance.RecordEventCnt(DefineSdkEvent.Begin_Tower);
        }

        private void oldBlockInitialize()
        {
            oldBlock = blockBasePrefab;
            oldBlockProperties = oldBlock.GetComponent<BlockProperties>();
        }

        public void checkForBestScore()
        {
            if (totalScore > bestScore)
            {
                onBestScoreAction();
            }
        }

        private void updateHighestPointer(bool visibility)
        {
            // Looks the marker up by name on every call, so a scene object named "Highest Point"
            // must exist.
            GameObject highestPointer = GameObject.Find("Highest Point");
            if (!visibility)
            {
                Vector3 highestPointerPosition = highestPointer.transform.position;
                // Moves the marker to y = -10, below the stack, to hide it.
                highestPointerPosition.y = -1f * 10;
                highestPointer.transform.position = highestPointerPosition;
                return;
            }
            if (bestScore > 0)
            {
                // Example: bestScore 3, blockBaseHeight 0.5 and blockHeight 0.2 give 0.5 + 0.2 × 4
                // = 1.3, which is then lowered by half the marker's own height. With bestScore 0
                // the marker stays where it is.
                float highestPointerYPosition = blockBaseHeight + ((blockHeight) * (bestScore + 1));
                highestPointerYPosition -= highestPointer.GetComponentInChildren<Renderer>().bounds.size.y / 2;

                highestPointer.GetComponentInChildren<TextMesh>().text = bestScore.ToString();

                Vector3 highestPointerPosition = highestPointer.transform.position;
                highestPointerPosition.y = highestPointerYPosition;
                highestPointer.transform.position = highestPointerPosition;
            }
        }

        public void snapToOldBlock()
        {
            float oldBlockPosX = oldBlock.transform.position.x;
            float activeBlockPosX = activeBlock.transform.position.x;
            // Both tests use one-sided differences, so together they accept an absolute offset of
            // at most blockSnapOffset. Example with 0.1: old at 2.0 and active at 2.07 snaps to
            // 2.0 and counts as perfect. Active at 2.3 breaks the chain and adds 0.1 to the next
            // block's speed.
            bool offsetConditionLeft = (oldBlockPosX - activeBlockPosX) <= blockSnapOffset && (oldBlockPosX - activeBlockPosX) >= 0;
            bool offsetConditionRight = (activeBlockPosX - oldBlockPosX) <= blockSnapOffset && (activeBlockPosX - oldBlockPosX) >= 0;
            if ( offsetConditionLeft || offsetConditionRight) {
                activeBlock.transform.position = new Vector3(oldBlockPosX, activeBlock.transform.position.y, activeBlock.transform.position.z);
                onPerfectScoreAction();
            } else {
                // Reset the perfection chain
                _perfectIndex = 0;
                imperfectBlockSpeed += blockSpeedIncrement;
            }
        }

        /// <summary>
        /// Runs after resize. A block that landed left of the old one moves to the old left edge. A
        /// block that landed right has its right edge aligned with the old right edge. Example: old
        /// x 0, width 4, trimmed active width 3 landing right gives x = 1, and the broken piece
        /// goes to x = 4, just past the kept part.
        /// </summary>
        public void repositionActiveBlock()
        {
            float oldBlockPosX = oldBlock.transform.position.x;
            float oldBlockLength = oldBlockProperties.getWidth();

            float activeBlockPosX = activeBlock.transform.position.x;
            float activeBlockLength = activeBlockProperties.getWidth();

            if (activeBlockPosX < oldBlockPosX) {
                activeBlock.transform.position = new Vector3(oldBlockPosX, activeBlock.transform.position.y, activeBlock.transform.position.z);
            }
            else if (activeBlockPosX > oldBlockPosX) {
                activeBlock.transform.position = new Vector3(oldBlockPosX + (oldBlockLength - activeBlockLength), activeBlock.transform.position.y, activeBlock.transform.position.z);

                if (brokenBlock != null) {
                    brokenBlock.transform.position = new Vector3(activeBlock.transform.position.x + activeBlockLength, activeBlock.transform.position.y, activeBlock.transform.position.z);   
                }
            }
        }

        public void resizeActiveBlock()
        {
            float oldBlockPosX = oldBlock.transform.position.x;
            Vector3 activeBlockScale = activeBlockProperties.getScale();
            float oldActiveBlockLength = activeBlockProperties.getWidth();
            float activeBlockPosX = activeBlock.transform.position.x;

            // The offset as a fraction of the current width. Example: width 4, scale.x 1 and
            // offset 1 give difference 0.25, a kept scale of 0.75 and a broken piece of 0.25. A
            // snapped block has offset 0, so newWidth equals scale.x and nothing is trimmed.
            float difference = Mathf.Abs(oldBlockPosX - activeBlockPosX) / oldActiveBlockLength;
            float newWidth = Mathf.Abs(1 - difference) * activeBlockScale.x;
            float brokenBlockWidth = Mathf.Abs(difference) * activeBlockScale.x;

            // The broken piece is created at the block's current position here.
            // repositionActiveBlock moves it afterwards when the block landed on the right.
            if (newWidth < activeBlockScale.x) {
                activeBlockProperties.setScale(new Vector3(newWidth, activeBlockScale.y, activeBlockScale.z));
                createBrokenBlock(brokenBlockWidth);
                if (SeldeNex.SoundMgr.Sound)
                {
                    _audioSourceDrop.PlayOneShot(blockDropAudioClip);   
                }
            }
        }

        public void checkForGameOver()
        {
            // if the oldBlock has been detached from the camera's view
            if (oldBlock == null) {
                oldBlockInitialize();
            }

            float oldBlockPosX = oldBlock.transform.position.x;
            float oldBlockLength = oldBlockProperties.getWidth();

            float activeBlockPosX = activeBlock.transform.position.x;
            float activeBlockLength = activeBlockProperties.getWidth();
            
            // x is treated as the left edge. With old at 0 and width 4, an active block at 4.5
            // lies wholly to the right (4.5 > 4) and ends the game. Any overlap scores a point.
            if (activeBlockPosX + activeBlockLength < oldBlockPosX || activeBlockPosX > oldBlockPosX + oldBlockLength) {
                isGameOver = true;
            } else {
                onScoreAction();
            }
        }

        /// <summary>
        /// With shouldResize false, a round's first block keeps the prefab width. With true, it
        /// copies the previous block's width scale.
        /// </summary>
        public void createNewBlock(bool shouldResize)
        {
            // Set the oldBlock
            if (activeBlock != null)
            {
                oldBlock = activeBlock;
                oldBlockProperties = activeBlockProperties;
            }

            // Create the activeBlock
            activeBlock = Instantiate(blockPrefab);
            activeBlockProperties = activeBlock.GetComponent<BlockProperties>();
            activeBlockMovement = activeBlock.GetComponent<BlockMovement>();

            //change color
            Renderer blockRenderer = activeBlock.GetComponentInChildren<Renderer>();
            // levelPassed is the stack level the block sits at. Odd levels get the primary
            // material and even levels the secondary, so the colours alternate.
            int levelPassed = totalScore + 1;
            if (levelPassed % 2 != 0) {
                blockRenderer.material = blockPrimaryMaterial;
            }
            else {
                blockRenderer.material = blockSecondaryMaterial;
            }

            // Resize the activeBlock
            if (oldBlock != null && shouldResize) {
                Vector3 activeBlockScale = activeBlockProperties.getScale();
                Vector3 oldBlockScale = oldBlockProperties.getScale();
                activeBlockProperties.setScale(new Vector3(oldBlockScale.x, activeBlockScale.y, activeBlockScale.z));
            }

            float activeBlockLength = activeBlockProperties.getWidth();
            float initialBlockLength = activeBlockProperties.getOriginalSize().x;

            // Adjust the maximum movement to the right
            activeBlockMovement.maxMovementRight += (initialBlockLength - activeBlockLength);

            // Movement
            Vector3 activeBlockPosition = activeBlock.transform.position;
            // The direction is chosen at random, and the block starts at the movement limit on
            // that direction's side.
            activeBlockMovement.direction = Random.Range(0, 2) > 0 ? 1 : -1;
            if (activeBlockMovement.direction > 0) {
                activeBlockPosition.x = activeBlockMovement.maxMovementRight;
            } else {
                activeBlockPosition.x = activeBlockMovement.maxMovementLeft;
            }
            // Height is base + prefab y + block height × level, so each level sits one block
            // height above the previous one.
            activeBlock.transform.position = new Vector3(activeBlockPosition.x, blockBaseHeight + activeBlockPosition.y + (activeBlockProperties.getHeight() * levelPassed), activeBlockPosition.z);
            // Adds the accumulated imperfect bonus on top of the prefab's speed.
            activeBlockMovement.speed += imperfectBlockSpeed;
            activeBlockMovement.shouldMove = true;
        }

        /// <summary>
        /// Copies the active block's position, height, depth and colour, and uses the given width.
        /// The material changes switch it to alpha blending with depth writes off and the
        /// transparent render queue (3000) so it can fade out.
        /// </summary>
        public void createBrokenBlock(float newScaleX)
        {
            // Create the brokenBlock
            brokenBlock = Instantiate(blockPrefab);

            // Resize the brokenBlock
            Vector3 oldBlockScale = activeBlockProperties.getScale();
            brokenBlock.transform.position = activeBlock.transform.position;
            brokenBlock.GetComponent<BlockProperties>().setScale(new Vector3(newScaleX, oldBlockScale.y, oldBlockScale.z));

            // Configure the appearance of the brokenBlock
            Material brokenBlockMaterial = brokenBlock.GetComponentInChildren<Renderer>().material;
            brokenBlockMaterial.color = activeBlock.GetComponentInChildren<Renderer>().material.color;
            brokenBlockMaterial.SetFloat("_Mode", 2f);
            brokenBlockMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            brokenBlockMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            brokenBlockMaterial.SetInt("_ZWrite", 0);
            brokenBlockMaterial.DisableKeyword("_ALPHATEST_ON");
            brokenBlockMaterial.EnableKeyword("_ALPHABLEND_ON");
            brokenBlockMaterial.DisableKeyword("_ALPHAPREMULTIPLY_ON");
            brokenBlockMaterial.renderQueue = 3000;

            // Give the brokenBlock all the properties
            brokenBlock.gameObject.AddComponent<BrokenBlockMovement>();
            brokenBlock.gameObject.AddComponent<FadeObjectInOut>();
        }

        /// <summary>
        /// Destroys every object tagged "Block" and points oldBlock back at the base so the next
        /// stack starts from it.
        /// </summary>
        private void resetScene()
        {
            // Reset the old Block
            oldBlock = blockBasePrefab;
            
            _perfectIndex = 0;

			// Remove all of the (stacked model)blocks
            foreach (GameObject item in GameObject.FindGameObjectsWithTag("Block"))
            {
                Destroy(item);
            }
        }

        /// <summary>
        /// The level index is assigned before the challenge index because PlayerData's level setter
        /// zeroes the challenge index whenever the level changes.
        /// </summary>
        public void SaveData()
        {
            PlayerData data = new PlayerData();
            data.highestPosition = bestScore;
            data.CurrentLevelIndex = levelManager.currentLevelIndex;
            data.CurrentChallengeIndex = levelManager.currentChallengeIndex;

            File.WriteAllText(getDataFilePath(), JsonUtility.ToJson(data));
        }

        /// <summary>
        /// ResetData runs first, so when resetDataOnStart is set the file is deleted and the
        /// defaults stay. Malformed JSON that throws ArgumentException is ignored, leaving
        /// bestScore and the level indices untouched.
        /// </summary>
        public void LoadData()
        {
            ResetData();

            if (File.Exists(getDataFilePath()))
            {
                PlayerData data = null;
                try
                {
                    data = JsonUtility.FromJson<PlayerData>(File.ReadAllText(getDataFilePath()));
                }
                catch (System.ArgumentException)
                {
                }

                if (data != null)
                {
                    bestScore = data.highestPosition;
                    levelManager.currentLevelIndex = data.CurrentLevelIndex;
                    levelManager.currentChallengeIndex = data.CurrentChallengeIndex;
                }
            }
        }

        /// <summary>
        /// Deletes the save file only when resetDataOnStart is set. Otherwise it does nothing.
        /// </summary>
        public void ResetData()
        {
            // To reset the data when the game start
            if (resetDataOnStart && File.Exists(getDataFilePath()))
            {
                File.Delete(getDataFilePath());
            }
        }

        public string getDataFilePath()
        {
            return Application.persistentDataPath + DATA_FILE_PATH;
        }

        public void InitializeAd()
        {
        }

        private void RequestInterstitialAd()
        {
        }

        private void ShowInterstitialAd()
        {
        }


        
    }
}
