using System;
using UnityEngine;

/// <summary>
/// What Tween.go changes: scale and y are left alone when null. repeat -1 repeats for ever, and
/// yoyo plays each repeat back the other way.
/// </summary>
public class TweenOptions
{
    public double? scale;
    public double? y;
    public int repeat;
    public bool yoyo;
    public LeanTweenType ease;
}

/// <summary>
/// The game's short forms of LeanTween calls. A time of 0 sets the end values at once.
/// </summary>
public static class Tween
{
    public static void go(BaseObj obj, double time, TweenOptions options)
    {
        if (options.scale.HasValue)
        {
            float s = (float)options.scale.Value;
            Loop(LeanTween.scale(obj.gameObject, new Vector3(s, s, s), (float)time), options);
        }

        if (options.y.HasValue)
        {
            Loop(LeanTween.moveLocalY(obj.gameObject, (float)options.y.Value, (float)time), options);
        }
    }

    public static void kill(BaseObj obj, bool complete)
    {
        LeanTween.cancel(obj.gameObject, complete);
    }

    public static void delayed(Action action, double time)
    {
        LeanTween.delayedCall((float)time, action);
    }

    public static void TweenTextColor(Txt txt, double time, string hex, double alpha)
    {
        LeanTween.color(txt.gameObject, Util.GetColor(hex, alpha), (float)time);
    }

    static void Loop(LTDescr descr, TweenOptions options)
    {
        descr.setEase(options.ease).setRepeat(options.repeat);

        if (options.yoyo)
        {
            descr.setLoopPingPong();
        }
    }
}
