/*
 * Base for pooled stages, carrying type, shadow and pool index; Reset and ChangeMode are empty
 * hooks, and subclasses use _hasPlayChangeMode so ChangeMode acts once until Reset.
 */
using UnityEngine;

namespace MiniGamesJump
{
    public class StageBase:MonoBehaviour
    {
        public E_StageType StageType;
        [System.NonSerialized]
        public Transform TransShadow;
        public int Index { get; set; }
        public float ScaleSize = 1f;
        protected bool _hasPlayChangeMode;

        /// <summary>
        /// 重置
        /// </summary>
        public virtual void Reset()
        {

        }

        /// <summary>
        /// 改变模式
        /// </summary>
        public virtual void ChangeMode()
        {

        }

    }
}
