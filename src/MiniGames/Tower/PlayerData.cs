/*
 * A serializable save record that GameManager.SaveData writes as JSON and LoadData reads back. The
 * index backing fields are private but marked SerializeField so JsonUtility includes them.
 */
using UnityEngine;

namespace MiniGames.Tower
{
    [System.Serializable]
    public class PlayerData //All the data which we'll save on the disk
    {
        // Score
        public int highestPosition;

        // Level
        public int totalScore;
        [SerializeField]
        private int currentLevelIndex;
        [SerializeField]
        private int currentChallengeIndex;
        /// <summary>
        /// Changing the level index clears the challenge index, so a caller setting both must set
        /// the level first. Assigning the same level keeps the challenge index.
        /// </summary>
        public int CurrentLevelIndex {
            get { return currentLevelIndex; }
            set {
                if ( value != currentLevelIndex ) {
                    currentLevelIndex = value;
                    currentChallengeIndex = 0; // Reset
                }
            }
        }
        public int CurrentChallengeIndex {
            get {
                return currentChallengeIndex;
            }
            set {
                if ( value != currentChallengeIndex ) {
                    currentChallengeIndex = value;
                }
            }
        }
    }/* PlayerData End */
}
