/*
 * Keeps coins and best score in PlayerPrefs under fixed keys, each reading 0 when unset. AddCoins
 * reads, adds and saves the total. SetBestScore writes and saves only a strictly higher score, so
 * equal or lower scores leave the record unchanged.
 */
using UnityEngine;

namespace TalroDor.CCBAN
{
	public static class Utils
	{
		private static readonly string PLAYER_PREFS_COIN = "TQSW_COINS";
		private static readonly string PLAYER_PREFS_BEST_SCORE = "TQSW_BEST_SCORE";

		public static void AddCoins(int add)
		{
			int currentCoins = GetCoins();
			int nextCoins = currentCoins + add;
			PlayerPrefs.SetInt(PLAYER_PREFS_COIN, nextCoins);
			PlayerPrefs.Save();
		}

		public static int GetCoins()
		{
			return PlayerPrefs.GetInt(PLAYER_PREFS_COIN, 0);
		}

		public static void SetBestScore(int score)
		{
			if (GetBestScore() < score)
			{
				PlayerPrefs.SetInt(PLAYER_PREFS_BEST_SCORE, score);
				PlayerPrefs.Save();
			}
		}

		public static int GetBestScore()
		{
			return PlayerPrefs.GetInt(PLAYER_PREFS_BEST_SCORE, 0);
		}
	}
}
