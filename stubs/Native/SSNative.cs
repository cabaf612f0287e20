// Stand-in for the game's native helper library (SSNative): nothing to set up here.
public static class SSNative
{
    public static bool IsSetup { get; private set; }
    public static void Setup() { IsSetup = true; }
}
