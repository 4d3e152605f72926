// Stands in for DOTween's extension classes (DG.Tweening): the Transform and UI shortcuts the game
// calls (ShortcutExtensions, ShortcutExtensions46) and the tween settings and controls
// (TweenSettingsExtensions, TweenExtensions).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored here and in the other moves of this stub; in DOTween,
        /// true rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.To(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenManager.To(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(x, p.y, p.z);
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenManager.To(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, y, p.z);
            }, endValue, duration);
        }

        // Blendable: adds only its own change each frame, so other moves on the same transform add up.
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 done = Vector3.zero;
            return TweenManager.Add(new Tweener(target, duration, () => done = Vector3.zero, t =>
            {
                Vector3 now = TweenManager.Lerp(Vector3.zero, byValue, t);
                target.localPosition = target.localPosition + (now - done);
                done = now;
            }));
        }

        // Moves from the current local position through the points in order, at an even speed.
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // pathType, pathMode, resolution and gizmoColor are ignored, so the stub always moves
            // in straight segments, where DOTween's PathType.CatmullRom curves through the points.
            List<Vector3> points = new List<Vector3>();
            float length = 0f;
            return TweenManager.Add(new Tweener(target, duration, () =>
            {
                points.Clear();
                points.Add(target.localPosition);
                points.AddRange(path);
                length = 0f;
                for (int i = 1; i < points.Count; i++)
                {
                    length += Vector3.Distance(points[i - 1], points[i]);
                }
            }, t => target.localPosition = PathPoint(points, length, t)));
        }

        private static Vector3 PathPoint(List<Vector3> points, float length, float t)
        {
            float d = length * t;
            for (int i = 1; i < points.Count; i++)
            {
                float segment = Vector3.Distance(points[i - 1], points[i]);
                if (segment > 0f && d <= segment)
                {
                    return TweenManager.Lerp(points[i - 1], points[i], d / segment);
                }
                d -= segment;
            }
            return points[points.Count - 1];
        }

        // RotateMode.Fast: each angle turns the short way round; the end sets the given angles.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = Vector3.zero;
            Vector3 to = Vector3.zero;
            return TweenManager.Add(new Tweener(target, duration, () =>
            {
                from = target.localEulerAngles;
                to = from + new Vector3(Turn(from.x, endValue.x), Turn(from.y, endValue.y), Turn(from.z, endValue.z));
            }, t => target.localEulerAngles = t >= 1f ? endValue : TweenManager.Lerp(from, to, t)));
        }

        private static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            List<Tween> found = TweenManager.OfTarget(target);
            foreach (Tween tween in found)
            {
                tween.Kill(complete);
            }
            return found.Count;
        }

        public static int DOPause(this Component target)
        {
            List<Tween> found = TweenManager.OfTarget(target);
            foreach (Tween tween in found)
            {
                tween.playing = false;
            }
            return found.Count;
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return TweenManager.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return TweenManager.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return t.SetLoops(loops, t.loopType);
        }

        // -1 loops forever; 0 counts as one run.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // A completed tween stays complete: Play does not restart it.
        public static T Play<T>(this T t) where T : Tween
        {
            if (!t.complete)
            {
                t.playing = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }
    }
}
