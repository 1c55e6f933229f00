// Stand-in for the DOTween plugin (DG.Tweening): a tween moves a value from where it is when the tween starts to its
// end value over its duration (linear, scaled time), stepped each frame by a hidden updater object; a tween whose
// target is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening;

public delegate void TweenCallback();

public class Tween {
    readonly Object target;
    readonly float duration;
    readonly Func<Action<float>> begin;
    Action<float> apply;
    TweenCallback onComplete;
    float elapsed;
    bool killed;

    internal Tween(Object target, float duration, Func<Action<float>> begin) {
        this.target = target;
        this.duration = duration;
        this.begin = begin;
        TweenRunner.Add(this);
    }

    /// <summary>
    /// Returns Tween here, whereas DOTween's OnComplete is a generic extension that returns the
    /// tween's own type, such as Tweener.
    /// </summary>
    public Tween OnComplete(TweenCallback action) {
        onComplete = action;
        return this;
    }

    public void Kill(bool complete = false) {
        if (killed) return;
        killed = true;
        if (complete) {
            Step(float.PositiveInfinity);
            onComplete?.Invoke();
        }
    }

    // false once the tween has ended.
    internal bool Update(float deltaTime) {
        if (killed || target == null) return false;
        Step(deltaTime);
        if (elapsed < duration) return true;
        killed = true;
        onComplete?.Invoke();
        return false;
    }

    void Step(float deltaTime) {
        apply = apply ?? begin();
        elapsed += deltaTime;
        // Progress is applied linearly here, unlike DOTween, whose default ease is OutQuad.
        apply(duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f);
    }
}

public class Tweener : Tween {
    internal Tweener(Object target, float duration, Func<Action<float>> begin) : base(target, duration, begin) { }
}

public static class ShortcutExtensions {
    public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) {
        return new Tweener(target, duration, () => {
            float from = target.alpha;
            return t => target.alpha = Mathf.Lerp(from, endValue, t);
        });
    }

    public static Tweener DOFade(this Graphic target, float endValue, float duration) {
        return new Tweener(target, duration, () => {
            Color from = target.color;
            return t => target.color = new Color(from.r, from.g, from.b, Mathf.Lerp(from.a, endValue, t));
        });
    }

    public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
        return new Tweener(target, duration, () => {
            Vector3 from = target.localScale;
            return t => target.localScale = Vector3.Lerp(from, endValue, t);
        });
    }
}

sealed class TweenRunner : MonoBehaviour {
    static readonly List<Tween> tweens = new List<Tween>();
    static TweenRunner runner;

    internal static void Add(Tween tween) {
        if (runner == null) {
            var go = new GameObject("[DOTween]");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<TweenRunner>();
        }
        tweens.Add(tween);
    }

    void Update() {
        foreach (Tween tween in tweens.ToArray()) {
            if (!tween.Update(Time.deltaTime)) tweens.Remove(tween);
        }
    }
}
