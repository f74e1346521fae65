/*
 * Static access to the SaveData held by the Core on the main camera. save writes it through
 * DataManager.
 */
using UnityEngine;

public static class PlayerData
{
    /// <summary>
    /// Both get and set go through Camera.main, so they work only while the main camera carries
    /// Core.
    /// </summary>
    public static SaveData saveData {get{ return Camera.main.GetComponent<Core>().saveData; } set { Camera.main.GetComponent<Core>().saveData = value; }}

    public static void Setup()
    {
        
    }

    public static void save()
    {
        DataManager.Save();
    }
}

[System.Serializable]
public class SaveData
{
    public long gold = 0;
    public int best = 0;

    public bool audioEnabled = true;
    public bool removedAds = false;
    public bool firstOpen = true;
    public bool haptics = true;

    public int newsLoc = 0;
}
