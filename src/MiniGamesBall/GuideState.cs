/*
 * Tutorial state. On entry it moves the scene object named Guide to the origin and shows it. Any
 * key or mouse button held switches to InputState, and Exit hides the guide. A missing Guide
 * object is tolerated.
 */
using UnityEngine;

namespace MiniGamesBall
{
    public class GuideState : BaseState
    {
        private GameObject  guide;
        private InputState  inputState;
        protected override void Awake()
        {
            guide      = GameObject.Find("Guide");
            inputState = GetComponent<InputState>();
        }
        public override void Enter()
        {
            if(guide != null)
            {
                guide.transform.position = Vector3.zero;
                guide.SetActive(true);
            }
        }
        public override void Exit()
        {
            base.Exit();
            if (guide != null)
            {
                guide.SetActive(false);
            }
        }

        protected override void Update()
        {
            if(Input.anyKey)
            {
                inputState.enabled = true;
                this.enabled = false;
            }
        }
    }
}
