namespace MiniGames.Tower
{
    /// <summary>
    /// State of a level or a challenge.
    /// </summary>
    public enum Status
    {
        Inactive,
        Active,
        Completed
    }
}
