// Stand-in for the native pthread shim (pthread_win): .NET threads need no setup.
public static class pthread_win
{
    public static void Setup() { }
}
