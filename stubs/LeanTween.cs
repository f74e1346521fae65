// Stand-in for LeanTween: a small working replacement. Each tween runs for real, advanced every
// frame by Time.deltaTime, with the eases, repeats and ping-pong that the game asks for. A time of
// 0 sets the end value at once.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    linear,
    easeInOutQuad,
    easeOutBack
}

public class LTDescr
{
    public int id;
    internal GameObject target;
    internal Action<float> apply;
    internal Action onComplete;
    internal float time;
    internal float passed;
    internal int repeat;
    internal bool pingPong;
    internal bool backwards;
    internal LeanTweenType ease;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setEaseOutBack()
    {
        return setEase(LeanTweenType.easeOutBack);
    }

    /// <summary>
    /// How many more times it runs after the first; -1 for ever.
    /// </summary>
    public LTDescr setRepeat(int repeatNum)
    {
        repeat = repeatNum;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        return this;
    }

    internal float Eased(float p)
    {
        switch (ease)
        {
            case LeanTweenType.easeInOutQuad:
                return p < 0.5f ? 2 * p * p : 1 - (2 - 2 * p) * (2 - 2 * p) / 2;
            case LeanTweenType.easeOutBack:
                return 1 + 2.70158f * (p - 1) * (p - 1) * (p - 1) + 1.70158f * (p - 1) * (p - 1);
            default:
                return p;
        }
    }
}

public static class LeanTween
{
    internal static List<LTDescr> tweens = new List<LTDescr>();
    static int lastId;

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, time, p => callOnUpdate(from + (to - from) * p));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = gameObject.transform.localScale;
        return Add(gameObject, time, p => gameObject.transform.localScale = from + (to - from) * p);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform trans = gameObject.transform;
        float from = trans.localPosition.y;
        return Add(gameObject, time, p => trans.localPosition = new Vector3(trans.localPosition.x, from + (to - from) * p, trans.localPosition.z));
    }

    /// <summary>
    /// Fades the object's SpriteRenderer, Image or text.
    /// </summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        Color start = ColorOf(gameObject);
        return Add(gameObject, time, p => SetColor(gameObject, start with { a = start.a + (to - start.a) * p }));
    }

    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        Color from = ColorOf(gameObject);
        return Add(gameObject, time, p => SetColor(gameObject, from + (to - from) * p));
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(null, delayTime, p => { }, callback);
    }

    public static void cancel(int uniqueId)
    {
        tweens.RemoveAll(d => d.id == uniqueId);
    }

    public static void cancel(GameObject gameObject, bool callOnComplete)
    {
        foreach (LTDescr d in tweens.FindAll(d => d.target == gameObject))
        {
            tweens.Remove(d);
            if (callOnComplete)
            {
                d.onComplete?.Invoke();
            }
        }
    }

    internal static void Update(float dt)
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (!tweens.Contains(d))
            {
                continue;
            }
            d.passed += dt;
            float p = Math.Min(d.passed / d.time, 1);
            d.apply(d.Eased(d.backwards ? 1 - p : p));
            if (p < 1)
            {
                continue;
            }
            if (d.repeat == 0)
            {
                tweens.Remove(d);
                d.onComplete?.Invoke();
                continue;
            }
            if (d.repeat > 0)
            {
                d.repeat--;
            }
            d.passed -= d.time;
            d.backwards = d.pingPong && !d.backwards;
        }
    }

    static LTDescr Add(GameObject target, float time, Action<float> apply, Action onComplete = null)
    {
        LTDescr d = new LTDescr { id = ++lastId, target = target, time = time, apply = apply, onComplete = onComplete };
        if (time > 0)
        {
            tweens.Add(d);
        }
        else
        {
            apply(1);
            onComplete?.Invoke();
        }
        return d;
    }

    static Color ColorOf(GameObject gameObject)
    {
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        Image image = gameObject.GetComponent<Image>();
        TMP_Text text = gameObject.GetComponent<TMP_Text>();
        return sprite ? sprite.color : image ? image.color : text ? text.color : new Color(1, 1, 1, 1);
    }

    static void SetColor(GameObject gameObject, Color color)
    {
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        Image image = gameObject.GetComponent<Image>();
        TMP_Text text = gameObject.GetComponent<TMP_Text>();
        if (sprite)
        {
            sprite.color = color;
        }
        if (image)
        {
            image.color = color;
        }
        if (text)
        {
            text.color = color;
        }
    }
}
