// Stand-in for the native screen plug-in (ScreenReducer): keeps the quality level asked for; there is no screen to resize.
public static class ScreenReducer
{
    public static int Quality { get; private set; } = -1;
    public static void ResetResolution(int quality) { Quality = quality; }
}
