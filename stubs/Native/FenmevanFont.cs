// Stand-in for the native font plug-in (FenmevanFont): keeps only its open state.
public static class FenmevanFont
{
    public static bool IsOpened { get; private set; }
    public static void Open() { IsOpened = true; }
    public static void Close() { IsOpened = false; }
}
