using UnityEngine;

public class AnimCrowd : MonoBehaviour
{
    public float m_speed = 1.0f;
    private Vector3 m_pivot;
    private float m_time;

	// Use this for initialization
	void Start () 
    {
        m_pivot = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // The phase mixes in local x and z so neighbouring crowd pieces bob out of step. The abs
        // of the sine keeps each hop between 0 and 0.25 above the pivot.
        transform.localPosition = m_pivot + new Vector3(0f, 0.25f * Mathf.Abs(Mathf.Sin(m_speed * m_time * 2.0f * Mathf.PI + transform.localPosition.x + transform.localPosition.z)), 0f);
        m_time += Time.deltaTime;
	}
}
