/*
 * Tracks level and challenge progress for the tower game by listening to GameManager's static
 * events. Score and perfect events add to the current challenge when its type matches. After each
 * event, updateChallenge advances the challenge index and, once a level's last challenge is done,
 * the level index. The indices are plain public fields that GameManager loads and saves, and the
 * current Level and Challenge objects are rebuilt from them on ready and after each game over.
 */
using I2.Loc;
using UnityEngine;

namespace MiniGames.Tower
{
    public class LevelManager : MonoBehaviour
    {
        public int totalLevels = 100;

        public int currentLevelIndex;
        public int currentChallengeIndex;
        private Level currentLevel;
        private Challenge currentChallenge;

        public static LevelManager Instance { get; private set;}  // The property accesor

        // Handlers
        public delegate void Event();
        public static event Event onLevelUpEvent;
        public static event Event onChallengeUpEvent;

        /// <summary>
        /// Subscribed in OnEnable and removed in OnDisable, so a disabled manager stops counting
        /// progress.
        /// </summary>
        void OnEnable()
        {
            GameManager.onGameReadyEvent += onGameReadyEvent;
            GameManager.onGameStartedEvent += onGameStartedEvent;
            GameManager.onGameOverEvent += onGameOverEvent;
            GameManager.onScoreEvent += onScoreEvent;
            GameManager.onPerfectScoreEvent += onPerfectScoreEvent;
        }
        void OnDisable()
        {
            GameManager.onGameReadyEvent -= onGameReadyEvent;
            GameManager.onGameStartedEvent -= onGameStartedEvent;
            GameManager.onGameOverEvent -= onGameOverEvent;
            GameManager.onScoreEvent -= onScoreEvent;
            GameManager.onPerfectScoreEvent -= onPerfectScoreEvent;
        }

        //events
        public void onGameReadyEvent()
        {
            initialize();
        }
        public void onGameStartedEvent()
        {
            // Statuses become Active only here, on the first tap. updateChallenge completes only
            // an Active challenge or level, so no progress is awarded before a round starts.
            currentLevel.status = Status.Active;
            currentChallenge.status = Status.Active;
        }
        /// <summary>
        /// Session-based challenges lose their achieved value after each game, but only after
        /// updateChallenge has checked them, so a target met at game end still completes. The level
        /// and challenge are then refreshed from the possibly advanced indices.
        /// </summary>
        public void onGameOverEvent()
        {
            currentChallenge.increaseGamesPlayed();
            updateChallenge();
            ChallengeType currentType = currentChallenge.getType();
            if ( currentType == ChallengeType.SessionPerfectScore ||
                 currentType == ChallengeType.ScoreThreeTimes ||
                 currentType == ChallengeType.SessionScore )
             {
                 currentChallenge.resetAchievedValue();
             }
             updateCurrentLevel();
             updateCurrentChallenge();
        }
        /// <summary>
        /// ScoreThreeTimes and SessionScore count each placed block, as TotalScore does. Perfect
        /// drops count only for the two perfect types.
        /// </summary>
        public void onScoreEvent()
        {
            ChallengeType currentType = currentChallenge.getType();
            if ( currentType == ChallengeType.TotalScore ||
                 currentType == ChallengeType.ScoreThreeTimes ||
                 currentType == ChallengeType.SessionScore )
            {
                currentChallenge.increaseAchievedValue();
            }
            updateChallenge();
        }
        public void onPerfectScoreEvent()
        {
            ChallengeType currentType = currentChallenge.getType();
            if ( currentType == ChallengeType.TotalPerfectScore ||
                 currentType == ChallengeType.SessionPerfectScore )
            {
                currentChallenge.increaseAchievedValue();
            }
            updateChallenge();
        }

        void Awake ()
        {
            Instance = this;
        }
        void Start()
        {
            initialize();
        }

        private void initialize()
        {
            updateCurrentLevel();
            updateCurrentChallenge();
        }
        
        /// <summary>
        /// A new Level object is built only when none exists or the current one is completed, so
        /// challenge progress lives in the existing objects until then.
        /// </summary>
        public void updateCurrentLevel()
        {
            if (currentLevel == null || currentLevel.status == Status.Completed)
            {
                currentLevel = createLevel(currentLevelIndex);
            }
        }
        public void updateCurrentChallenge()
        {
            currentChallenge = currentLevel.getChallenge(currentChallengeIndex);
        }

        /// <summary>
        /// Initializes lazily so callers that run before Start, such as the UI, get a level rather
        /// than null.
        /// </summary>
        public Level getCurrentLevel()
        {
            if ( currentLevel == null )
            {
                initialize();
            }
            return currentLevel;
        }
        public Challenge getCurrentChallenge()
        {
            if ( currentLevel == null )
            {
                initialize();
            }
            return currentChallenge;
        }

        /// <summary>
        /// Targets scale with levelIndex + 1. Example: levelIndex 2 gives 30 for TotalScore, 15 for
        /// TotalPerfectScore, 12 with the extra argument 3 for ScoreThreeTimes, 15 for SessionScore
        /// and 9 for SessionPerfectScore.
        /// </summary>
        private Level createLevel( int levelIndex )
        {
            Challenge[] challenges = new Challenge[ 5 ];
            int challengeIndex = 0;
            challenges[ challengeIndex ] = new Challenge( challengeIndex,
                                                          ChallengeType.TotalScore,
                                                          (levelIndex + 1) * 10 ,LocalizationManager.GetTranslation("Tower/累计建造"));
            challenges[ ++challengeIndex ] = new Challenge( challengeIndex,
                                                            ChallengeType.TotalPerfectScore,
                                                            (levelIndex + 1) * 5, LocalizationManager.GetTranslation("Tower/完成完美建造") );
            challenges[ ++challengeIndex ] = new Challenge( challengeIndex,
                                                            ChallengeType.ScoreThreeTimes,
                                                            (levelIndex + 1) * 4,3, LocalizationManager.GetTranslation("Tower/每局完成建造") );
            challenges[ ++challengeIndex ] = new Challenge( challengeIndex,
                                                            ChallengeType.SessionScore,
                                                            (levelIndex + 1) * 5 , LocalizationManager.GetTranslation("Tower/1局中建造"));
            challenges[ ++challengeIndex ] = new Challenge( challengeIndex,
                                                            ChallengeType.SessionPerfectScore,
                                                            (levelIndex + 1) * 3 ,LocalizationManager.GetTranslation("Tower/1局中完美建造"));

            return new Level( levelIndex, challenges );
        }

        /// <summary>
        /// Only the index is advanced here. currentChallenge keeps the finished challenge until
        /// updateCurrentChallenge runs after game over; it is now Completed, so this branch will
        /// not fire for it again. On level completion the challenge index returns to 0 and a new
        /// Inactive level replaces the current one.
        /// </summary>
        private void updateChallenge()
        {
            if ( currentChallenge.status == Status.Active && currentChallenge.isCompleted() )
            {
                currentChallenge.status = Status.Completed;
                currentChallengeIndex++;
                if ( onChallengeUpEvent != null )
                {
                    onChallengeUpEvent();
                }
            }

            if ( currentLevel.status == Status.Active && currentLevel.isCompleted() )
            {
                currentLevel.status = Status.Completed;
                currentLevelIndex++;
                // resetChallengeIndex
                currentChallengeIndex = 0;

                updateCurrentLevel();
                if ( onLevelUpEvent != null )
                {
                    onLevelUpEvent();
                }
            }
        }

        void OnDestroy ()
        {
            Instance = null;
        }
    }

}
