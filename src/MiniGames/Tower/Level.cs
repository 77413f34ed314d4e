/*
 * Holds one level's fixed array of challenges and its status, and decides completion from the last
 * challenge.
 */
namespace MiniGames.Tower
{
    public class Level
    {
        private int index;
        private Challenge[] challenges;
        public Status status;

        public Level(int index, Challenge[] challenges )
        {
            this.index = index;
            this.challenges = challenges;
            status = Status.Inactive;
        }

        public int getIndex()
        {
            return index;
        }

        public Challenge[] getChallenges()
        {
            return challenges;
        }

        /// <summary>
        /// Adds 1 for display, so index 0 gives "Level 1".
        /// </summary>
        public string toString()
        {
            return "Level " + ( index + 1 );
        }

        /// <summary>
        /// A level counts as completed only when it is already marked Completed or when it is
        /// Active and its last challenge is done. An Inactive level with a finished last challenge
        /// still reports false.
        /// </summary>
        public bool isCompleted()
        {
            Challenge challenge = challenges[ challenges.Length - 1 ];
            if ( status == Status.Completed ||
                 ( status == Status.Active && challenge.isCompleted() ) )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Indices past the end are clamped to the last challenge, so once the last challenge is
        /// reached the same one keeps being returned. Negative indices are not clamped.
        /// </summary>
        public Challenge getChallenge( int index )
        {
            if ( index >= challenges.Length )
            {
                index = challenges.Length - 1;
            }
            return challenges[ index ];
        }
    }
}
