/*
 * Tilts the object toward the last pointer position each frame, relative to the rotation it had at
 * Start. The change is eased with unscaled time, so the tilt keeps moving while the game is
 * paused.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to an object will make it pan with the mouse.
/// </summary>

[AddComponentMenu("NGUI/Examples/Pan With Mouse")]
public class PanWithMouse : MonoBehaviour
{
	public Vector2 degrees = new Vector2(5f, 3f);
	public float range = 1f;

	Transform mTrans;
	Quaternion mStart;
	Vector2 mRot = Vector2.zero;

	void Start ()
	{
		mTrans = transform;
		mStart = mTrans.localRotation;
	}

	void Update ()
	{
		float delta = RealTime.deltaTime;

		Vector3 pos = (Vector3)UICamera.lastEventPosition;
		float halfWidth = Screen.width * 0.5f;
		float halfHeight = Screen.height * 0.5f;

		if (range < 0.1f) range = 0.1f;

		// This is the offset from screen centre as a fraction of half the screen, divided by range
		// and clamped; with range 0.5, a pointer a quarter width right of centre gives 0.5 / 0.5 =
		// 1.
		float x = Mathf.Clamp((pos.x - halfWidth) / halfWidth / range, -1f, 1f);
		float y = Mathf.Clamp((pos.y - halfHeight) / halfHeight / range, -1f, 1f);

		mRot = Vector2.Lerp(mRot, new Vector2(x, y), delta * 5f);
		// Vertical offset turns about X (negated) and horizontal offset about Y, so full
		// deflection with the default degrees is 3 and 5.
		mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * degrees.y, mRot.x * degrees.x, 0f);
	}
}
