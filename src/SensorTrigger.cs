using UnityEngine;

/// <summary>
/// On the runner's Sensor_Right and Sensor_Left children: tells the runner when that side is
/// blocked or cleared, named after the sensor, and that it may stumble into the side it moved to.
/// </summary>
public class SensorTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        SendMessageUpwards("TriggerOn_" + name);
        SendMessageUpwards("PlayerStumble");
    }

    void OnTriggerExit(Collider other)
    {
        SendMessageUpwards("TriggerOff_" + name);
    }
}
