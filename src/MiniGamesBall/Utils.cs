/*
 * Keeps the best score in PlayerPrefs under one fixed key. SetBestScore writes and saves only when
 * the new score is strictly higher than the stored one, and GetBestScore returns 0 until a score
 * has been stored.
 */
using UnityEngine;


namespace MiniGamesBall
{
    public static class Utils
    {
        private static readonly string PLAYER_PREFS_BEST_SCORE = "TYT_BEST_SCORE";

        /// <summary>
        /// Set Best Score
        /// </summary>
        /// <param name="score"></param>
        public static void SetBestScore(int score)
        {
            if(GetBestScore() < score)
            {
                PlayerPrefs.SetInt(PLAYER_PREFS_BEST_SCORE, score);
                PlayerPrefs.Save();
            }    
        }

        /// <summary>
        /// Get Best Score
        /// </summary>
        /// <returns></returns>
        public static int GetBestScore()
        {
            return PlayerPrefs.GetInt(PLAYER_PREFS_BEST_SCORE, 0);
        }
        
    }
}
