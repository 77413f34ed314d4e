namespace MiniGames.Tower
{
    /// <summary>
    /// One goal of a level: reach target, or for ScoreThreeTimes reach target in times games.
    /// The display text is a format string: {0} target, {1} times, {2} progress.
    /// </summary>
    public class Challenge
    {
        private int index;
        private ChallengeType type;
        private int target;
        private int times;
        private int achievedValue;
        private int achievedTimes;
        private string text;
        public Status status;

        public Challenge(int index, ChallengeType type, int target, string text) : this(index, type, target, 1, text)
        {
        }

        public Challenge(int index, ChallengeType type, int target, int times, string text)
        {
            this.index = index;
            this.type = type;
            this.target = target;
            this.times = times;
            this.text = text;
            status = Status.Inactive;
        }

        public ChallengeType getType()
        {
            return type;
        }

        public bool isCompleted()
        {
            if (type == ChallengeType.ScoreThreeTimes)
            {
                return achievedTimes >= times;
            }
            return achievedValue >= target;
        }

        public void increaseGamesPlayed()
        {
            // A game counts for ScoreThreeTimes only when it reached the target.
            if (type == ChallengeType.ScoreThreeTimes && achievedValue >= target)
            {
                achievedTimes++;
            }
        }

        public void increaseAchievedValue()
        {
            achievedValue++;
        }

        public void resetAchievedValue()
        {
            achievedValue = 0;
        }

        public string getDisplayText()
        {
            int progress = type == ChallengeType.ScoreThreeTimes ? achievedTimes : achievedValue;
            return string.Format(text, target, times, progress);
        }
    }
}
