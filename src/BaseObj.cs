using UnityEngine;

/// <summary>
/// Base of the game's own objects: its transform, its local position as doubles, and its
/// GameObject's active state.
/// </summary>
public class BaseObj : MonoBehaviour
{
    public Transform trans
    {
        get { return transform; }
    }

    public double x
    {
        get { return trans.localPosition.x; }
        set { trans.localPosition = new Vector3((float)value, trans.localPosition.y, trans.localPosition.z); }
    }

    public double y
    {
        get { return trans.localPosition.y; }
        set { trans.localPosition = new Vector3(trans.localPosition.x, (float)value, trans.localPosition.z); }
    }

    public double z
    {
        get { return trans.localPosition.z; }
        set { trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, (float)value); }
    }

    public bool active
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }
}
