using UnityEngine;
using TalroDor.BallX;

namespace TalroDor.CCBAN
{
	/// <summary>
	/// This is separate from the TalroDor.BallX contract, so a block implementing one does not
	/// satisfy the other.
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
