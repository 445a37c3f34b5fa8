// Tween library stand-in, not the library: DOMoveX, SetLoops and SetEase with the eases that the
// game's scripts use, run each frame in scaled time from a hidden script object kept across scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo }
    public enum Ease { Linear, InQuad, OutQuad, InOutQuint, InExpo, OutExpo }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            if (!TweenRunner.instance)
            {
                var runner = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(runner);
                TweenRunner.instance = runner.AddComponent<TweenRunner>();
            }
            var tween = new Tweener { target = target, from = target.position.x, to = endValue, duration = duration };
            TweenRunner.instance.tweens.Add(tween);
            return tween;
        }
    }

    public class Tweener
    {
        internal Transform target;
        internal float from, to, duration, elapsed;
        int loops = 1;
        LoopType loopType;
        /// <summary>
        /// The ease defaults to Linear in this stub, while DOTween's default ease is OutQuad.
        /// </summary>
        Ease ease;

        public Tweener SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }
        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }

        /// <summary>Moves the target on by dt; false once it is done or its target is gone.</summary>
        internal bool Step(float dt)
        {
            if (!target) return false;
            elapsed += dt;
            int pass = (int)(elapsed / duration);
            bool done = loops >= 0 && pass >= loops;
            float t = done ? 1 : elapsed / duration - pass;
            if (done) pass = loops - 1;
            if (loopType == LoopType.Yoyo && pass % 2 == 1) t = 1 - t;
            var position = target.position;
            position.x = from + (to - from) * Eased(t);
            target.position = position;
            return !done;
        }

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InOutQuint: return t < .5f ? 16 * t * t * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 5) / 2;
                case Ease.InExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t == 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                default: return t;
            }
        }
    }

    class TweenRunner : MonoBehaviour
    {
        internal static TweenRunner instance;
        internal readonly List<Tweener> tweens = new List<Tweener>();
        void Update() => tweens.RemoveAll(t => !t.Step(Time.deltaTime));
    }
}
