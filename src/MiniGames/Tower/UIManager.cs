/*
 * Drives the tower HUD from GameManager and LevelManager events: the score counter, level and
 * challenge labels, level-up notices and the play-again panel. It reads current values through
 * GameManager.Instance rather than from event arguments, so GameManager's Instance and
 * levelManager must be set before its handlers run. initialize runs on Start and again on each
 * ready event, restoring the pre-round layout.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using SeldeNex;
using Random = UnityEngine.Random;

namespace MiniGames.Tower
{
    public class UIManager : MonoBehaviour
    {
        
        [SerializeField] private GameObject _goUiPlayAgain;
        public Text infoText;
        public Text counterText;
        public Text levelText;
        public Text challengeText;
        public Text notificationText;

        /// <summary>
        /// The challenge label tweens between this grey and fully transparent so that it blinks.
        /// </summary>
        private Color _colorChallengeOri = new Color(103/255f, 103/255f, 103/255f, 217/255f);
        private Color _colorChallengeDest = new Color(0, 0, 0, 0);
        private UIPlayAgain _uiPlayAgain;
        private Tweener _tweenColorChange;

        void OnEnable()
        {
            // Each handler is wrapped in a new delegate. Removing it in OnDisable with another new
            // delegate works because delegates with the same target and method compare equal.
            GameManager.onHomeEvent += new GameManager.Event(onHomeEvent);
            GameManager.onGameReadyEvent += new GameManager.Event(onGameReadyEvent);
            GameManager.onGameStartedEvent += new GameManager.Event(onGameStartedEvent);
            GameManager.onGameRunningEvent += new GameManager.Event(onGameRunningEvent);
            GameManager.onGameOverEvent += new GameManager.Event(onGameOverEvent);
            GameManager.onTapEvent += new GameManager.Event(onTapEvent);
            GameManager.onScoreEvent += new GameManager.Event(onScoreEvent);
            GameManager.onPerfectScoreEvent += new GameManager.Event(onPerfectScoreEvent);
            LevelManager.onLevelUpEvent += new LevelManager.Event(onLevelUpEvent);
            LevelManager.onChallengeUpEvent += new LevelManager.Event(onChallengeUpEvent);
        }
        void OnDisable()
        {
            GameManager.onHomeEvent -= new GameManager.Event(onHomeEvent);
            GameManager.onGameReadyEvent -= new GameManager.Event(onGameReadyEvent);
            GameManager.onGameStartedEvent -= new GameManager.Event(onGameStartedEvent);
            GameManager.onGameRunningEvent -= new GameManager.Event(onGameRunningEvent);
            GameManager.onGameOverEvent -= new GameManager.Event(onGameOverEvent);
            GameManager.onTapEvent -= new GameManager.Event(onTapEvent);
            GameManager.onScoreEvent -= new GameManager.Event(onScoreEvent);
            GameManager.onPerfectScoreEvent -= new GameManager.Event(onPerfectScoreEvent);
            LevelManager.onLevelUpEvent -= new LevelManager.Event(onLevelUpEvent);
            LevelManager.onChallengeUpEvent -= new LevelManager.Event(onChallengeUpEvent);
        }

        void Start()
        {
            initialize();
        }

        void initialize()
        {
            // UI Elements
            _uiPlayAgain = _goUiPlayAgain.GetOrAddComponent<UIPlayAgain>(string.Empty);
            _uiPlayAgain.Init();
            counterText.gameObject.SetActive(true);
            _goUiPlayAgain.SetActive(false);
            infoText.gameObject.SetActive(true);
            challengeText.gameObject.SetActive(true);
            notificationText.gameObject.SetActive(false);

            // Init UI
            updateScoreUI();
            updateLevelUI();
            updateChallengeUI();
            
            challengeText.color = _colorChallengeOri;
            // The tween is created once and replayed on later resets. SetLoops(-1, Yoyo) runs it
            // back and forth without end, 0.7 seconds each way.
            if (_tweenColorChange == null)
            {
                _tweenColorChange = challengeText.DOColor(_colorChallengeDest, 0.7f).SetLoops(-1, LoopType.Yoyo);   
            }
            _tweenColorChange.Play();

        }

        public void updateScoreUI()
        {
            counterText.text = GameManager.Instance.totalScore.ToString();
        }

        public void updateBestScoreUI()
        {
            // Passes the round's score, not bestScore, and UIPlayAgain decides whether it is a new
            // record.
            _uiPlayAgain.SetScore(GameManager.Instance.totalScore);
        }

        public void updateLevelUI()
        {
            // Shows the zero-based level index as one-based.
            levelText.text = string.Format(LocalizationManager.GetTranslation("Tower/关卡 {0}"), GameManager.Instance.levelManager.currentLevelIndex + 1);
        }

        public void updateChallengeUI()
        {
            challengeText.text = GameManager.Instance.levelManager.getCurrentChallenge().getDisplayText().ToUpper();
        }

        /// <summary>
        /// These set the global listener volume and leave unchanged the sound flag used by
        /// GameManager's toggle.
        /// </summary>
        public void onClickSoundOnButton()
        {
            AudioListener.volume = 1f;
        }
        public void onClickSoundOffButton()
        {
            AudioListener.volume = 0f;
        }

        //events
        public void onHomeEvent() { }
        public void onGameReadyEvent()
        {
            initialize();
        }
        /// <summary>
        /// The info and challenge text are hidden once play begins and come back on the next ready
        /// event.
        /// </summary>
        public void onGameStartedEvent()
        {
            infoText.gameObject.SetActive(false);
            challengeText.gameObject.SetActive(false);
            updateScoreUI();
        }
        public void onGameRunningEvent()
        {
        }
        public void onGamePausedEvent()
        {
            
        }
        public void onGameResumedEvent()
        {
        }
        /// <summary>
        /// Hides the counter and any notification, and shows the play-again panel with this round's
        /// score.
        /// </summary>
        public void onGameOverEvent()
        {
            updateBestScoreUI();
            counterText.gameObject.SetActive(false);
            _goUiPlayAgain.SetActive(true);
            notificationText.gameObject.SetActive(false);
        }
        public void onTapEvent() { }
        public void onScoreEvent() {
            updateScoreUI();
        }
        public void onPerfectScoreEvent() {
            updateScoreUI();
        }
        /// <summary>
        /// The notification stays visible until the next ready event or game over hides it.
        /// </summary>
        public void onLevelUpEvent() {
            notificationText.text = LocalizationManager.GetTranslation("Tower/关卡完成");
            notificationText.gameObject.SetActive(true);
        }
        public void onChallengeUpEvent() {
            notificationText.text = LocalizationManager.GetTranslation("Tower/任务完成");
            notificationText.gameObject.SetActive(true);
        }

        
    }

}
