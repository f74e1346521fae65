/*
 * Spins its object every frame around its local up axis at m_Speed degrees per second.
 * ToggleRotationDirection switches the axis between up and down, which reverses the spin.
 */
using UnityEngine;

public class SpinningCube : MonoBehaviour {

	public float m_Speed = 20.0f;
	private Vector3 m_RotationDirection = Vector3.up;

    public void ToggleRotationDirection()
    {
        Debug.Log("Toggling rotation direction");
        if (m_RotationDirection == Vector3.up)
        {
            m_RotationDirection = Vector3.down;
        }
        else
        {
            m_RotationDirection = Vector3.up;
        }
    }

    // Update is called once per frame
    void Update () {
        // Scaling by deltaTime keeps the speed independent of frame rate. For example, 20 degrees
        // per second at 60 fps is about 0.33 degrees per frame.
        this.transform.Rotate(m_RotationDirection * Time.deltaTime * m_Speed);
	}
}
