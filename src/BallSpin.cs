using UnityEngine;

public class BallSpin : MonoBehaviour 
{
	// Update is called once per frame
	void LateUpdate () 
    {
        // Euler angles are in degrees, so this turns about 6.28 degrees per second, which is one
        // full turn in roughly 57 seconds.
        transform.localEulerAngles = new Vector3(0.0f, Time.time * Mathf.PI * 2.0f, 0.0f);
	}
}
