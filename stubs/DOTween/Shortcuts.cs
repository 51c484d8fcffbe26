// Stand-in for DOTween's shortcut extensions (DO... on transforms, graphics and texts) that the scripts call.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener To(object target, float duration, Action begin, Action<float> apply)
        {
            return new Tweener(target, duration, begin, apply);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return To(t, duration, () => from = t.localPosition, k => t.localPosition = from + (endValue - from) * k);
        }

        // One axis only: the other axes stay as they are at each step.
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            float from = 0f;
            return To(t, duration, () => from = t.localPosition.x, k => { var p = t.localPosition; p.x = from + (endValue - from) * k; t.localPosition = p; });
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            float from = 0f;
            return To(t, duration, () => from = t.localPosition.y, k => { var p = t.localPosition; p.y = from + (endValue - from) * k; t.localPosition = p; });
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return To(t, duration, () => from = t.localScale, k => t.localScale = from + (endValue - from) * k);
        }

        // Interpolates the local euler angles: FastBeyond360 goes the whole way to endValue (e.g. 0 to -450),
        // Fast takes the shorter way round on each axis.
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = Vector3.zero, to = endValue;
            return To(t, duration, () =>
            {
                from = t.localEulerAngles;
                if (mode == RotateMode.Fast) to = from + new Vector3(Delta(from.x, endValue.x), Delta(from.y, endValue.y), Delta(from.z, endValue.z));
            }, k => t.localEulerAngles = from + (to - from) * k);
        }

        static float Delta(float a, float b)
        {
            float d = (b - a) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            float from = 0f;
            return To(g, duration, () => from = g.color.a, k => { var c = g.color; c.a = from + (endValue - from) * k; g.color = c; });
        }

        public static Tweener DOFillAmount(this Image img, float endValue, float duration)
        {
            float from = 0f;
            // endValue is used as given here; DOTween's DOFillAmount first clamps it to 0..1, so
            // an endValue of 1.5 would stop at 1 there.
            return To(img, duration, () => from = img.fillAmount, k => img.fillAmount = from + (endValue - from) * k);
        }

        // Types endValue over the start text: the first k of its characters, then the rest of the start text.
        public static Tweener DOText(this Text txt, string endValue, float duration, bool richTextEnabled = true)
        {
            string from = "";
            // richTextEnabled is ignored here, so rich-text tags are typed out one character at a
            // time, while DOTween with it true keeps each tag whole.
            return To(txt, duration, () => from = txt.text, k =>
            {
                int n = Math.Min(Math.Max((int)Math.Round(endValue.Length * k), 0), endValue.Length);
                txt.text = endValue.Substring(0, n) + (from.Length > n ? from.Substring(n) : "");
            });
        }

        public static int DOPlay(this Component target) { return TweenRunner.Each(target, t => t.paused = false); }
        public static int DOPause(this Component target) { return TweenRunner.Each(target, t => t.paused = true); }
        public static int DOKill(this Component target) { return TweenRunner.Each(target, t => t.killed = true); }
    }
}
