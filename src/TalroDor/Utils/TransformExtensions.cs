using DG.Tweening;
using UnityEngine;

namespace TalroDor.Utils
{
    public static class TransformExtensions
    {
        /// <summary>
        /// 从 from 移到 to，延迟 delay 秒开始，用时 duration 秒
        /// </summary>
        public static void DOMove(this Transform transform, Vector3 from, Vector3 to, float duration, float delay)
        {
            transform.position = from;
            transform.DOMove(to, duration).SetDelay(delay);
        }
    }
}
