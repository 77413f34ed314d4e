/*
 * Returns the main camera's visible world area as a Rect, treating the camera as orthographic.
 * Height is twice orthographicSize and width is height times aspect, centred on the camera
 * position.
 */
using UnityEngine;

namespace TalroDor.BallX
{
	public static class CameraTools
	{
        public static Rect GetScreenRect()
        {
            Camera mainCam = Camera.main;

            float screenHeight = mainCam.orthographicSize * 2.0f;
            float screenWidth = screenHeight * mainCam.aspect;

            return new Rect(mainCam.transform.position.x - screenWidth / 2,
                mainCam.transform.position.y - screenHeight / 2,
                screenWidth, screenHeight);
        }
	}
}
