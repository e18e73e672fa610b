using UnityEngine;

public class BallSpin : MonoBehaviour 
{
	// Update is called once per frame
	void LateUpdate () 
    {
        // Euler angles are in degrees, so 360 degrees a second is one full turn a second.
        transform.localEulerAngles = new Vector3(0.0f, Time.time * 360.0f, 0.0f);
	}
}
