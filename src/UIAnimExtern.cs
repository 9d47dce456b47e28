using UnityEngine;
using DG.Tweening;

namespace SydaTia.Game
{
    public static class UIAnimExtern
    {
        /// <summary>
        /// After delay, scales target to each of scales in turn, each over duration.
        /// </summary>
        public static Sequence PlayScaleAnimQuence(Transform target, float delay, float duration, params float[] scales)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(delay);
            foreach (float scale in scales)
            {
                sequence.Append(target.DOScale(Vector3.one * scale, duration));
            }
            return sequence;
        }
    }
}
