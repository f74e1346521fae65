/*
 * Global game state: the current score, a mode flag, and a lookup for Core.
 */
using UnityEngine;

public static class GameVars
{
    /// <summary>
    /// Looks Core up on Camera.main on every access.
    /// </summary>
    public static Core CoreInstance { get {return Camera.main.GetComponent<Core>();}}

    public static int score = 0;

    public static bool minimalMode = false;
}
