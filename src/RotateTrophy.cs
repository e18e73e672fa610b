using UnityEngine;

public class RotateTrophy : MonoBehaviour
{
    public float m_speed = 90f;
    private Quaternion m_pivotRot;

    // Use this for initialization
    void Start ()
    {
        m_pivotRot = transform.localRotation;
    }

    // Update is called once per frame
    void Update ()
    {
        // The angle comes from total time, so at 90 degrees per second it makes one turn every 4
        // seconds.
        transform.localRotation = m_pivotRot * Quaternion.Euler(0, m_speed * Time.time, 0);
    }
}
