using UnityEngine;
using TMPro;

/// <summary>
/// A tappable object. Its type is what Core.ButtonClick receives.
/// </summary>
public class BaseButton : BaseObj
{
    public string type;

    /// <summary>
    /// The label, made on the first set of text.
    /// </summary>
    public Txt txt;

    public string text
    {
        get { return txt.text; }
        set
        {
            if (txt == null)
            {
                txt = Util.MakeText(gameObject, Fonts.Base, 40, Util.GetColor("FFFFFF", 1d), TextAlignmentOptions.Center);
            }
            txt.text = value;
        }
    }

    void OnMouseDown()
    {
        GameVars.CoreInstance.ButtonClick(type, this);
    }
}
