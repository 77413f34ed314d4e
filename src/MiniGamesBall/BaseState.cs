/*
 * Base of the game's state components. Enabling a state runs Enter and disabling it runs Exit, so
 * states switch to one another by toggling enabled.
 */
using UnityEngine;

namespace MiniGamesBall
{
    public abstract class BaseState : MonoBehaviour
    {
        protected virtual void Awake()
        {

        }
        public virtual void Enter()
        {

        }
        protected void OnEnable()
        {
            Enter();
        }
        private void OnDisable()
        {
            Exit();
        }
        public virtual void Exit()
        {
            // When reached through OnDisable, the component is already disabled.
            this.enabled = false;
        }
        protected virtual void Update()
        {

        }
    }
}
