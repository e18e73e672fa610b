/*
 * Returns the deltaTime member inherited from RealTime through a public method.
 */
using UnityEngine;

public class PauseTimerHelper : RealTime {
    public float GetRealDeltaTime(){
        return deltaTime;
    }
}
