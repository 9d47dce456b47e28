// Stand-in for DOTween (DG.Tweening): only the members that the game calls. A tween sets its end
// value at once; nothing is animated over time.
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        OutBack,
    }

    public class Tween
    {
        public void Kill()
        {
        }
    }

    public class Sequence : Tween
    {
        public Sequence Append(Tween tween)
        {
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            return this;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            target.localScale = endValue;
            return new Tween();
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            target.localPosition = new Vector3(target.localPosition.x, endValue, target.localPosition.z);
            return new Tween();
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            return tween;
        }
    }
}
