/*
 * Keeps a server-based clock. Refresh asks Platform for a timestamp and, on success, pairs it with
 * the native monotonic millisecond counter read at that moment. Later times are the server time
 * plus the monotonic time elapsed since then, so device clock changes don't shift them; the one
 * exception is RealTimeBySystem, which uses the device's UTC clock. Current values are cached once
 * per frame counted by Update, while Real values are recomputed on each read. All of them return a
 * sentinel until a sync succeeds.
 */
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;
using System;
using NetworkHandler = com.quaretra.superstar.client.Client.NetworkHandler;

namespace com.quaretra.superstar.app.control
{
    /// <summary>
    /// 시간을 처리하는 컨트롤
    /// </summary>
    public static class TimeControl
    {
        public static long NativeMonotonicTimeMs { get => (long)SEQ.seq.seq_platform_time_ms(); }

        #region VAR 변수선언
        private const String CLASSNAME = "TimeControl";
        public const long MILLISECONDS_PER_S = 1000;
        public const long SECONDS_PER_MINUTE = 60;
        #endregion

        public static bool IsOpened { get; private set; }
        /// <summary>
        /// Runs a refresh with the network-test flag set.
        /// </summary>
        public static void Open(Action<NetworkHandler> callback)
        {
            Close();
            IsOpened = true;

            Refresh(callback, isNetworkTest: true);
        }

        /// <summary>
        /// Clears only IsSynced; the stored times stay as they were.
        /// </summary>
        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                IsSynced = false;
            }
        }

        // 서버에서 가져온 시간(타임존 모두 적용되어 있음)
        public static long ServerRealTimeMs { get; private set; }
        public static DateTime ServerRealTime { get; private set; }

        // 로컬에 설정된 시간으로 변환하여 가져온 시간
        public static long BaseCpuTimeMs { get; private set; }
        public static DateTime BaseCpuTime { get; private set; }

        // UTC와 비교한 시간
        public static TimeSpan SystemTimeTerm { get; private set; }

        public static bool IsSynced { get; private set; }

        public static void Update()
        {
            // Advancing Frame is what invalidates the Current cache; if Update is not called, the
            // Current values freeze.
            ++Frame;
        }

        private static ulong Frame = 0;

        private static ulong CurrentLocalTimePerFrame_ = 0;
        private static long CurrentLocalTimeMs_ = 0;
        private static long CurrentTimeMs_ = 0;
        private static DateTime CurrentTime_ = new DateTime();


        /// <summary>
        /// Example: a sync at server time 1,000,000 ms while the counter read 5,000, then a read of
        /// 8,500, gives local 3,500 and current 1,003,500.
        /// </summary>
        private static void UpdateCurrentTimes()
        {
            if (CurrentLocalTimePerFrame_ != Frame)
            {
                CurrentLocalTimePerFrame_ = Frame;

                CurrentLocalTimeMs_ = TimeControl.NativeMonotonicTimeMs - TimeControl.BaseCpuTimeMs;
                CurrentTimeMs_ = TimeControl.ServerRealTimeMs + CurrentLocalTimeMs_;
                CurrentTime_ = CurrentTimeMs_.MsToDateTime();
            }
        }

        // FRAME UPDATE
        public static long CurrentLocalTimeMs { get { if (!IsSynced) { return -1; } UpdateCurrentTimes(); return CurrentLocalTimeMs_; } }
        public static long CurrentTimeMs { get { if (!IsSynced) { return -1; } UpdateCurrentTimes(); return CurrentTimeMs_; } }
        public static DateTime CurrentTime { get { if (!IsSynced) { return DateTime.MinValue; } UpdateCurrentTimes(); return CurrentTime_; } }

        /// <summary>
        /// Whole days counted from DateTime's year-one origin, truncated.
        /// </summary>
        public static long CurrentDay { get { if (!IsSynced) { return 0; } return (long)(new TimeSpan(TimeControl.CurrentTime.Ticks)).TotalDays; } }
        public static int CurrentDayOfMonth { get { if (!IsSynced) { return 0; } return TimeControl.CurrentTime.Day; } }
        /// <summary>
        /// When unsynced, this returns (DayOfWeek)0, which is Sunday.
        /// </summary>
        public static DayOfWeek CurrentDayOfWeek { get { if (!IsSynced) { return 0; } return TimeControl.CurrentTime.DayOfWeek; } }

        public static long RealLocalTimeMs { get { if (!IsSynced) { return -1; } return TimeControl.NativeMonotonicTimeMs - TimeControl.BaseCpuTimeMs; } }
        public static long RealTimeMs { get { if (!IsSynced) { return -1; } return TimeControl.ServerRealTimeMs + RealLocalTimeMs; } }
        public static DateTime RealTime { get { if (!IsSynced) { return DateTime.MinValue; } return TimeControl.RealTimeMs.MsToDateTime(); } }

        public static long RealDay { get { if (!IsSynced) { return 0; } return (long)(new TimeSpan(TimeControl.RealTime.Ticks)).TotalDays; } }
        public static int RealDayOfMonth { get { if (!IsSynced) { return 0; } return TimeControl.RealTime.Day; } }
        public static DayOfWeek RealDayOfWeek { get { if (!IsSynced) { return 0; } return TimeControl.RealTime.DayOfWeek; } }

        /// <summary>
        /// Device UTC plus the offset measured at sync, so this value follows device clock changes.
        /// </summary>
        public static DateTime RealTimeBySystem { get { if (!IsSynced) { return DateTime.MinValue; } return DateTime.UtcNow.Add(SystemTimeTerm); } }


        // 서버에서 TimeStamp를 가져오는 코드..................
        public static int RefreshGeneration { get; private set; } = 0;
        private static NetworkHandler RequestTimestamp = null;
        /// <summary>
        /// Each call bumps RefreshGeneration and cancels any held request, so a reply from an older
        /// call returns without touching state. IsSynced stays false until a successful reply.
        /// </summary>
        public static void Refresh(Action<NetworkHandler> callback, bool isNetworkTest = false)
        {
            var generation = ++RefreshGeneration;

            if(RequestTimestamp != null)
            {
                RequestTimestamp.cancel();
                RequestTimestamp = null;
            }

            IsSynced = false;
            Platform.getTimestamp((NetworkHandler handle, long timestamp) =>
            {
                if (generation != RefreshGeneration) { return; }
                RequestTimestamp = null;

                if (handle.isSucceed)
                {
                    ServerRealTimeMs = timestamp;
                    ServerRealTime = ServerRealTimeMs.MsToDateTime();

                    BaseCpuTimeMs = TimeControl.NativeMonotonicTimeMs;
                    BaseCpuTime = TimeControl.BaseCpuTimeMs.MsToDateTime();

                    // Server minus device UTC; for example, a device 30 s behind gives +30 s.
                    SystemTimeTerm = ServerRealTime - DateTime.UtcNow;

                    IsSynced = true;
                }

                // The callback also runs on failure, with the failed handle.
                if (callback != null) { callback(handle); }
            }, isNetworkTest)
                .setTimer(15f, -1f) // 15초
                .setExternalOption(isNetworkTest ? 1 : 0);
        }
    }
}
