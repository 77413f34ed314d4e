using UnityEngine;

namespace TalroDor.BallX
{
    /// <summary>
    /// The sender is the destroyed block, so one handler can track many blocks.
    /// </summary>
    public delegate void OnDestroyedEventHandler(IHitableByBall sender);

    /// <summary>
    /// Blocks implement this interface can respond to ball hitting
    /// </summary>
    public interface IHitableByBall
    {
        void BallHit(Ball ball);
        event OnDestroyedEventHandler OnDestroyedByBall;          // Raised when the IHitableByBall has been destroyed
    }
}
