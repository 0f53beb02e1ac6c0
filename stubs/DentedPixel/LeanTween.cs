// Stand-in for LeanTween (DentedPixel): a small working tweener. Each tween moves its value over the
// frames of scaled time, with the called eases, setOnComplete and cancel.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal float duration, elapsed;
    internal Action<float> apply;
    internal Func<float, float> ease = t => t;
    internal Action onComplete;

    public LTDescr setEaseInCubic() { ease = t => t * t * t; return this; }
    public LTDescr setEaseOutCubic() { ease = t => 1 - (1 - t) * (1 - t) * (1 - t); return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
}

public class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        Host.Ticked += Update;
        Host.Resetting += tweens.Clear;
    }

    static LTDescr Add(GameObject target, float time, Action<float> apply)
    {
        var tween = new LTDescr { target = target, duration = time, apply = apply };
        // Tweens pile up here without limit, unlike LeanTween, which has a fixed number of slots
        // (400 unless init sets more) and logs an error when they run out.
        tweens.Add(tween);
        return tween;
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        var from = canvasGroup.alpha;
        return Add(canvasGroup.gameObject, time, t => canvasGroup.alpha = from + (to - from) * t);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        var from = gameObject.transform.localPosition;
        return Add(gameObject, time, t => gameObject.transform.localPosition = from + (to - from) * t);
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        var from = gameObject.transform.localPosition.x;
        return Add(gameObject, time, t =>
        {
            var p = gameObject.transform.localPosition;
            gameObject.transform.localPosition = new Vector3(from + (to - from) * t, p.y, p.z);
        });
    }

    public static void cancel(GameObject gameObject) => tweens.RemoveAll(t => t.target == (object)gameObject);

    static void Update(float deltaTime)
    {
        foreach (var tween in tweens.ToList())
        {
            if (!tweens.Contains(tween)) continue;
            if (!tween.target) { tweens.Remove(tween); continue; }
            tween.elapsed += deltaTime;
            var done = tween.elapsed >= tween.duration;
            tween.apply(tween.ease(done ? 1 : tween.elapsed / tween.duration));
            if (!done) continue;
            tweens.Remove(tween);
            tween.onComplete?.Invoke();
        }
    }
}
