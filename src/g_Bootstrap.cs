using UnityEngine;

public static class g_Bootstrap
{
    /// <summary>
    /// The game runs at 60 frames a second.
    /// </summary>
    public static void InitQualitySettings()
    {
        Application.targetFrameRate = 60;
    }
}
