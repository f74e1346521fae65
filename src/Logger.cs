/*
 * An on-screen debug panel. Setup takes the first TextMeshProUGUI child as its output. It adds one
 * close button and two clear buttons, whose type strings match Core.ButtonClick cases, and the
 * panel starts hidden. Setup also builds two test scrollers: ten buttons stacked vertically and
 * ten images laid out horizontally. AddStr appends a line of text, and Clear empties it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class Logger : BaseObj
{
    TextMeshProUGUI txt;

    BaseButton clearBtn;
    BaseButton clearBtn2;
    BaseButton closeBtn;

    public Logger()
    {

    }

    void Start()
    {

    }

    public void Setup()
    {
        TextMeshProUGUI[] tmps = this.GetComponentsInChildren<TextMeshProUGUI>();

        // Setup needs at least one TextMeshProUGUI child, and txt must be set before Clear runs
        // below.
        txt = tmps[0];

        closeBtn = Util.MakeButton(this.gameObject, "closeLogger", "backBtn");
        closeBtn.x = 1.99d;
        closeBtn.y = -4.65d;

        clearBtn = Util.MakeButton(this.gameObject, "clearLogger", "buttonBkgd");
        clearBtn.text = "CLEAR";
        clearBtn.x = -1.31d;
        clearBtn.y = -4.56d;

        clearBtn2 = Util.MakeButton(this.gameObject, "clearLogger", "buttonBkgd");
        clearBtn2.text = "CLEAR 2";
        clearBtn2.x = -1.31d;
        clearBtn2.y = -3.56d;

        this.active = false;
        this.x = 0;

        Clear();

        BaseObj holder = Util.MakeEmpty(this.gameObject, "TestHolder");
        MakeATon(holder);

        Util.MakeScroller(this.gameObject, holder, 3, 3, "vertical");

        BaseObj holder2 = Util.MakeEmpty(this.gameObject, "TestHolder2");
        MakeATon2(holder2);

        Util.MakeScroller(this.gameObject, holder2, 3, 3, "horizontal");

        clearBtn.txt.SetStroke("000000", 0.5d, 0.5d);
        clearBtn2.txt.SetStroke("FFFFFF", 1d, 1d);

        closeBtn.z = 0;
    }

    public void killAnim()
    {
        Tween.kill(clearBtn, true);
    }

    public void OnUpdateAnim(float _val)
    {
        Util.trace("VALUE: " + _val, false);
    }

    public void CompletedAnimParam(object _params)
    {
        // Callers must pass a GenericObj, because the cast throws for any other type.
        GenericObj go = (GenericObj)_params;

        clearBtn.x = go.savedX;
    }

    public void CompletedAnim()
    {
        clearBtn.x = 999;
        Util.trace("COMPLETE FIRED", false);
    }

    public void MakeATon(BaseObj _obj)
    {
        List<BaseObj> holder = new List<BaseObj>();

        double tempX = 0;
        double tempY = 0;

        // Places ten buttons 1.5 apart going down, at y 0, -1.5 and so on down to -13.5.
        for (int i = 0; i < 10; i++)
        {
            BaseObj btn = Util.MakeButton(_obj.gameObject, "closeLogger", "backBtn");
            holder.Add(btn);

            btn.x = tempX;
            btn.y = tempY;

            tempY -= 1.5;
        }
    }

    public void MakeATon2(BaseObj _obj)
    {
        List<BaseObj> holder = new List<BaseObj>();

        double tempX = 0;
        double tempY = 0;

        // Places ten images 1.5 apart going right, at x 0 through 13.5.
        for (int i = 0; i < 10; i++)
        {
            BaseObj btn = Util.MakeImage(_obj.gameObject, "boss_7_0");
            holder.Add(btn);

            btn.x = tempX;
            btn.y = tempY;

            tempX += 1.5;
        }
    }

    public void AddStr(string _str)
    {
        // Each entry starts with a newline, so the first entry after Clear begins on a blank line.
        txt.text += "\n" + _str;
    }

    public void Clear()
    {
        txt.text = string.Empty;
    }
}
