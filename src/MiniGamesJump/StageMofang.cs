/*
 * Stage whose middle piece, turned -90 degrees about y by Reset, rotates back to zero over 0.4 s
 * on the first ChangeMode and awards 20 points; the flag blocks repeats until the next Reset.
 */
using DG.Tweening;
using UnityEngine;

namespace MiniGamesJump
{
    public class StageMofang: StageBase
    {
        private Transform _transMiddle;

        public StageMofang()
        {
            StageType = E_StageType.MoFang;
        }

        void Awake()
        {
            _transMiddle = transform.Find("Box_028_up");
        }

        public override void Reset()
        {
            _hasPlayChangeMode = false;
            _transMiddle.localEulerAngles = Vector3.down * 90f;
        }

        public override void ChangeMode()
        {
            if (!_hasPlayChangeMode)
            {
                _hasPlayChangeMode = true;
                _transMiddle.DOLocalRotate(Vector3.zero, 0.4f);
                GameMgr.Instance.AddScore(20);
            }
        }
    }
}
