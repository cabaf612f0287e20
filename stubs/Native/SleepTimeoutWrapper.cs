// Stand-in for the native screen-sleep plug-in (SleepTimeoutWrapper): keeps the sleep mode asked for; there is no screen.
namespace com.quaretra.superstar.app.util
{
    public static class SleepTimeoutWrapper
    {
        public static bool IsNeverSleep { get; private set; }

        public static void SetNeverSleep() { IsNeverSleep = true; }
        public static void SetSystemSetting() { IsNeverSleep = false; }
        public static void UpdateSystemSetting() { }
    }
}
