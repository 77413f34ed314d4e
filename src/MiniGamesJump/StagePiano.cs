/*
 * Stage whose middle piece spins about y at 17 degrees per second once ChangeMode has run; that
 * first ChangeMode also shows the piano particle and awards 30 points.
 */
using UnityEngine;

namespace MiniGamesJump
{
    public class StagePiano:StageBase
    {
        private Transform _transMiddle;

        public StagePiano()
        {
            StageType = E_StageType.Piano;
        }

        void Awake()
        {
            _transMiddle = transform.Find("Box_030_up");
        }

        public override void Reset()
        {
            _hasPlayChangeMode = false;
            // World rotation is zeroed here, not the local one.
            _transMiddle.eulerAngles = Vector3.zero;
        }

        void Update()
        {
            if (_hasPlayChangeMode)
            {
                _transMiddle.Rotate(Vector3.up * Time.deltaTime * 17f);
            }
        }

        /// <summary>
        /// 改变模式
        /// </summary>
        public override void ChangeMode()
        {
            if (!_hasPlayChangeMode)
            {
                _hasPlayChangeMode = true;
                GameMgr.Instance.ShowPianoParticle();
                GameMgr.Instance.AddScore(30);
            }
        }

        /// <summary>
        /// 禁用时重置
        /// </summary>
        public void OnDisable()
        {
            // Deactivation by the pool resets the stage, so the spin stops and ChangeMode can fire
            // again on its next use.
            Reset();
        }
    }
}
