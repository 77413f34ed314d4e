using UnityEngine;

/// <summary>
/// Exposes unscaled time, so that animations and UI can keep running while the game is paused.
/// </summary>


public class RealTime : MonoBehaviour
{
	/// <summary>
	/// Real world time since level started.
	/// </summary>

	static public float time { get { return Time.unscaledTime; } }

	/// <summary>
	/// Real world difference in time since last frame.
	/// </summary>

	static public float deltaTime { get { return Time.unscaledDeltaTime; } }
}
