using UnityEngine;

/// <summary>
/// Shakes the main camera about originalCameraPosition for 0.4 s, then puts it back there.
/// </summary>
public class CamShakeSimple : MonoBehaviour
{
    public Camera mainCamera;
    public Vector3 originalCameraPosition;

    float shakeTime;
    float shakeAmount = 0.1f;

    public void StartShake()
    {
        shakeTime = 0.4f;
    }

    void Update()
    {
        if (shakeTime <= 0)
        {
            return;
        }

        shakeTime -= Time.deltaTime;

        if (shakeTime > 0)
        {
            mainCamera.transform.position = originalCameraPosition + new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0);
        }
        else
        {
            mainCamera.transform.position = originalCameraPosition;
        }
    }
}
