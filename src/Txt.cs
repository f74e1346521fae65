using UnityEngine;
using TMPro;

/// <summary>
/// A text object: wraps the TMP_Text on its GameObject.
/// </summary>
public class Txt : BaseObj
{
    public TMP_Text txt
    {
        get { return GetComponent<TMP_Text>(); }
    }

    public string text
    {
        get { return txt.text; }
        set { txt.text = value; }
    }

    public void SetStroke(string hex, double alpha, double width)
    {
        txt.outlineColor = Util.GetColor(hex, alpha);
        txt.outlineWidth = (float)width;
    }
}
