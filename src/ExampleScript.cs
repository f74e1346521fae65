/*
 * Logs a trace message two seconds after the object starts.
 */
using UnityEngine;

public class ExampleScript : MonoBehaviour
{
    
    public void Start()
    {
        Invoke("LaunchProjectile", 2f);
    }

    public void LaunchProjectile()
    {
        Util.trace("brag", false);
    }
}
