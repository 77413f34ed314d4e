using DG.Tweening;
using UnityEngine;

namespace MiniGamesJump
{
    public class StageRobot:StageBase
    {
        private Transform _transMiddle;
        private Sequence _sequenceTween;
        public StageRobot()
        {
            StageType = E_StageType.Robot;
        }

        void Awake()
        {
            _transMiddle = transform.Find("Box_029_up");
        }

        public override void Reset()
        {
            _hasPlayChangeMode = false;
            if (_sequenceTween != null)
            {
                _sequenceTween.Pause();
            }
            _transMiddle.localScale = Vector3.one;
        }

        public override void ChangeMode()
        {
            if (!_hasPlayChangeMode)
            {
                _hasPlayChangeMode = true;
                // The sequence is built with autokill off, so it can be paused on Reset and played
                // again on later landings; DOTween.Clear kills it, and then it is built anew.
                if (_sequenceTween == null || !_sequenceTween.IsActive())
                {
                    // The scale moves back and forth without end, Y between 1 and 1.3 and Z
                    // between 1 and 1.6, over 0.4 s each way.
                    _sequenceTween = DOTween.Sequence().Append(_transMiddle.DOScaleY(1.3f, 0.4f).SetEase(Ease.Linear)).Insert(0, _transMiddle.DOScaleZ(1.6f, 0.4f).SetEase(Ease.Linear)).SetAutoKill(false).SetLoops(-1, LoopType.Yoyo);
                }
                // The loop restarts from its start, since a paused loop may have stopped part-way.
                _transMiddle.localScale = Vector3.one;
                _sequenceTween.Restart();
                GameMgr.Instance.AddScore(10);
            }
        }

        /// <summary>
        /// 禁用时重置
        /// </summary>
        public void OnDisable()
        {
            Reset();
        }
    }
}
