// Stand-in for the HOTween plug-in (Holoville.HOTween): tweens a named property of a target from its
// value to the given one, after a delay, advanced by the engine stand-in's frames. Only linear easing.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween {
    public enum EaseType { Linear }

    public class TweenParms {
        internal string property;
        internal object value;
        internal float delay;
        internal Action onComplete;

        public TweenParms Prop(string propertyName, object endValue) { property = propertyName; value = endValue; return this; }
        /// <summary>
        /// The easing type is ignored, so every tween here runs linearly, whereas HOTween applies
        /// the chosen ease.
        /// </summary>
        public TweenParms Ease(EaseType easeType) { return this; }
        public TweenParms Delay(float delay) { this.delay = delay; return this; }
        public TweenParms OnComplete(Action function) { onComplete = function; return this; }
    }

    public static class HOTween {
        sealed class Tween {
            internal object target;
            internal PropertyInfo property;
            internal TweenParms parms;
            internal float duration, elapsed;
            internal bool begun;
            internal Vector3 from, to;
        }

        static readonly List<Tween> tweens = new List<Tween>();

        static HOTween() { Engine.frameHooks.Add(Step); }

        /// <summary>
        /// Returns nothing in this stub, while HOTween.To returns the Tweener it starts.
        /// </summary>
        public static void To(object target, float duration, TweenParms parms) {
            tweens.Add(new Tween {
                target = target, parms = parms, duration = duration,
                property = target.GetType().GetProperty(parms.property)
            });
        }

        public static void Kill(object target) { tweens.RemoveAll(t => ReferenceEquals(t.target, target)); }

        static void Step() {
            foreach (Tween t in tweens.ToArray()) {
                if (!tweens.Contains(t)) continue;
                if (t.target is UnityEngine.Object o && o == null) {
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += Time.deltaTime;
                if (t.elapsed < t.parms.delay - 1e-4f) continue;
                bool rotation = t.property.PropertyType == typeof(Quaternion);
                if (!t.begun) {
                    t.begun = true;
                    object now = t.property.GetValue(t.target);
                    t.from = rotation ? ((Quaternion)now).eulerAngles : (Vector3)now;
                    // Only Vector3 and Quaternion properties can be tweened here, because the end
                    // value is cast to Vector3; HOTween also tweens floats, colors and other
                    // types.
                    t.to = (Vector3)t.parms.value;
                    if (rotation) {
                        // Euler angles turn the short way round.
                        t.from = new Vector3(Near(t.from.x, t.to.x), Near(t.from.y, t.to.y), Near(t.from.z, t.to.z));
                    }
                }
                float k = t.duration <= 0 ? 1 : Math.Min(1, (t.elapsed - t.parms.delay) / t.duration);
                Vector3 v = k >= 1 ? t.to : Vector3.Lerp(t.from, t.to, k);
                t.property.SetValue(t.target, rotation ? (object)Quaternion.Euler(v) : v);
                if (k >= 1) {
                    tweens.Remove(t);
                    t.parms.onComplete?.Invoke();
                }
            }
        }

        static float Near(float angle, float goal) {
            while (angle - goal > 180) angle -= 360;
            while (goal - angle > 180) angle += 360;
            return angle;
        }
    }
}
