using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MoreMountains.NiceVibrations;

/// <summary>
/// Shared helpers: random numbers, colours, haptics, tracing, and the objects the game builds in
/// code.
/// </summary>
public static class Util
{
    /// <summary>
    /// 0 to n-1.
    /// </summary>
    public static int Rand(int n)
    {
        return Random.Range(0, n);
    }

    /// <summary>
    /// hex is "rrggbb".
    /// </summary>
    public static Color GetColor(string hex, double alpha)
    {
        int rgb = System.Convert.ToInt32(hex, 16);

        return new Color(((rgb >> 16) & 255) / 255f, ((rgb >> 8) & 255) / 255f, (rgb & 255) / 255f, (float)alpha);
    }

    /// <summary>
    /// Plays the haptic only while the saved haptics setting is on.
    /// </summary>
    public static void Vibrate(HapticTypes type)
    {
        if (PlayerData.saveData.haptics)
        {
            MMVibrationManager.Haptic(type);
        }
    }

    public static void trace(string message, bool toLogger)
    {
        Debug.Log(message);

        if (toLogger)
        {
            GameVars.CoreInstance.logger.AddStr(message);
        }
    }

    public static Txt MakeText(GameObject parent, string font, int size, Color color, TextAlignmentOptions alignment)
    {
        GameObject go = MakeChild(parent, "text");

        TextMeshPro tmp = go.AddComponent<TextMeshPro>();
        tmp.font = Resources.Load<TMP_FontAsset>(font);
        tmp.fontSize = size;
        tmp.color = color;
        tmp.alignment = alignment;

        return go.AddComponent<Txt>();
    }

    /// <summary>
    /// A child named after its type.
    /// </summary>
    public static BaseButton MakeButton(GameObject parent, string type, string sprite)
    {
        GameObject go = MakeChild(parent, type);
        go.AddComponent<Image>().sprite = Resources.Load<Sprite>(sprite);

        BaseButton button = go.AddComponent<BaseButton>();
        button.type = type;

        return button;
    }

    public static BaseObj MakeEmpty(GameObject parent, string name)
    {
        return MakeChild(parent, name).AddComponent<BaseObj>();
    }

    public static BaseObj MakeImage(GameObject parent, string sprite)
    {
        GameObject go = MakeChild(parent, sprite);
        go.AddComponent<Image>().sprite = Resources.Load<Sprite>(sprite);

        return go.AddComponent<BaseObj>();
    }

    /// <summary>
    /// Moves content under a new Scroller that scrolls it one way: direction is "vertical" or
    /// "horizontal".
    /// </summary>
    public static Scroller MakeScroller(GameObject parent, BaseObj content, double width, double height, string direction)
    {
        Scroller scroller = MakeChild(parent, "scroller").AddComponent<Scroller>();
        content.trans.SetParent(scroller.trans);
        scroller.Setup(content);

        ScrollRect rect = scroller.GetComponent<ScrollRect>();
        rect.content = content.trans;
        rect.horizontal = direction == "horizontal";
        rect.vertical = direction == "vertical";

        return scroller;
    }

    static GameObject MakeChild(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);

        return go;
    }
}
