/*
 * Turns left mouse button input into static swipe events in world space. A press stores the start
 * point and raises OnSwipeStarted, holding raises OnSwipe every frame, and release raises
 * OnSwipeEnded. Because the events are static, subscribers receive input from any instance.
 */
using UnityEngine;
using System;

namespace TalroDor.CCBAN
{
	public class InputManager : MonoBehaviour
	{
        public static event Action< Vector3 > OnSwipeStarted;

        public static event Action< Vector3 > OnSwipe;

        public static event Action< Vector3 > OnSwipeEnded;

        // Start position of the swipe
        private Vector3 startPosition;

        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                startPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                if (OnSwipeStarted != null)
                {
                    OnSwipeStarted(startPosition);
                }
            }
            else if (Input.GetMouseButton(0))
            {
                Vector3 currentPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // The vector runs from the current point back to the start, so it points opposite
                // the drag: dragging 2 units right gives (-2, 0).
                Vector3 swipe = startPosition - currentPos;

                if (OnSwipe != null)
                {
                    OnSwipe(swipe);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                Vector3 endPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector3 swipe = startPosition - endPos;

                if (OnSwipeEnded != null)
                {
                    OnSwipeEnded(swipe);
                }
            }
        }
	}
}
