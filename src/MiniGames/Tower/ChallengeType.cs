namespace MiniGames.Tower
{
    /// <summary>
    /// What a challenge counts: scores or perfect drops, over all games or inside one game.
    /// </summary>
    public enum ChallengeType
    {
        TotalScore,
        TotalPerfectScore,
        ScoreThreeTimes,
        SessionScore,
        SessionPerfectScore
    }
}
