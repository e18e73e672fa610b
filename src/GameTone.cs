/// <summary>
/// The screen's sepia tone: 0 is normal colour, 2 full sepia. GameManager.Slowdown drives it.
/// </summary>
public static class GameTone
{
    public static float sepia;
}
