// Stand-in for DOTween (DG.Tweening shortcuts and DG.Tweening.Core / .Plugins): the DO* extension
// methods src/ calls, the value tweener and the linear interpolations behind it.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Tweens a value read through a getter and written through a setter.</summary>
    public class TweenerCore<T> : Tweener
    {
        public T startValue, endValue;
        internal Func<T> getter;
        internal Action<T> setter;
        internal Func<T, T, float, T> lerp;

        internal override void Startup() => startValue = getter();
        /// <summary>
        /// The value always moves linearly in this stub, while DOTween applies an ease, OutQuad
        /// unless one is set; with a duration of 0 the end value is written at once, as k is 1.
        /// </summary>
        internal override void Evaluate(float pos) => setter(lerp(startValue, endValue, duration > 0 ? pos / duration : 1));
    }
}

namespace DG.Tweening.Plugins
{
    public static class LinearPlugins
    {
        public static float Lerp(float a, float b, float k) => a + (b - a) * k;
        public static Vector2 Lerp(Vector2 a, Vector2 b, float k) => a + (b - a) * k;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float k) => a + (b - a) * k;
        /// <summary>Each angle takes the short way round (RotateMode.Fast).</summary>
        public static Vector3 LerpAngles(Vector3 a, Vector3 b, float k) => Lerp(a, a + new Vector3(Wrap(b.x - a.x), Wrap(b.y - a.y), Wrap(b.z - a.z)), k);
        static float Wrap(float d) { d %= 360; return d > 180 ? d - 360 : d < -180 ? d + 360 : d; }
    }
}

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static TweenerCore<T> To<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
            => DOTween.Add(new TweenerCore<T> { target = target, getter = get, setter = set, endValue = end, duration = duration, lerp = lerp });

        public static TweenerCore<Vector3> DOMove(this Transform t, Vector3 end, float duration)
            => To(t, () => t.position, v => t.position = v, end, duration, LinearPlugins.Lerp);

        public static TweenerCore<Vector3> DOLocalMove(this Transform t, Vector3 end, float duration)
            => To(t, () => t.localPosition, v => t.localPosition = v, end, duration, LinearPlugins.Lerp);

        public static TweenerCore<float> DOLocalMoveY(this Transform t, float end, float duration)
            => To(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, end, duration, LinearPlugins.Lerp);

        public static TweenerCore<Vector3> DOScale(this Transform t, Vector3 end, float duration)
            => To(t, () => t.localScale, v => t.localScale = v, end, duration, LinearPlugins.Lerp);

        public static TweenerCore<Vector3> DOScale(this Transform t, float end, float duration)
            => t.DOScale(new Vector3(end, end, end), duration);

        public static TweenerCore<Vector3> DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
            => To(t, () => t.eulerAngles, v => t.eulerAngles = v, end, duration,
                mode == RotateMode.Fast ? LinearPlugins.LerpAngles : (Func<Vector3, Vector3, float, Vector3>)LinearPlugins.Lerp);

        public static TweenerCore<Vector2> DOAnchorPos(this RectTransform t, Vector2 end, float duration)
            => To(t, () => t.anchoredPosition, v => t.anchoredPosition = v, end, duration, LinearPlugins.Lerp);

        public static TweenerCore<float> DOFade(this CanvasGroup g, float end, float duration)
            => To(g, () => g.alpha, a => g.alpha = a, end, duration, LinearPlugins.Lerp);

        public static TweenerCore<float> DOFade(this Graphic g, float end, float duration)
            => To(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, end, duration, LinearPlugins.Lerp);

        /// <summary>Kills the tweens started on this target (completing them first if asked).</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.ForTarget(target, t => t.Kill(complete));

        public static int DOComplete(this Component target) => DOTween.ForTarget(target, t => t.Complete());
    }
}
