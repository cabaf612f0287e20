// Stand-in for the AnySDK channel SDK (sdkplugin.PluginResult): carries SDK answers to the game's EventTunnel listeners.
using System;
using System.Linq;
using System.Reflection;

namespace sdkplugin
{
    public static class PluginResult
    {
        public class SDKResponse
        {
            public int code;
            public string stringValue;
        }

        // Answer codes the game registers for: 10002 login, 10003 logout, 10004 exit, 10005 paid, 10006 pay failed, 10007 pay cancelled.
        public const int LOGIN_SUCCESS = 10002, LOGOUT_SUCCESS = 10003, EXIT = 10004, PAY_SUCCESS = 10005, PAY_FAIL = 10006, PAY_CANCEL = 10007;

        static MethodInfo notify;

        // The native SDK answers by message; the game's EventTunnel<int, SDKResponse> lives in the game assembly, so it is reached by name.
        internal static void Send(int code, string value)
        {
            if (null == notify)
            {
                var open = AppDomain.CurrentDomain.GetAssemblies().SelectMany(TypesOf).FirstOrDefault(t => t.Name == "EventTunnel`2");
                notify = open?.MakeGenericType(typeof(int), typeof(SDKResponse)).GetMethod("Notify", BindingFlags.Public | BindingFlags.Static);
                if (null == notify) { return; }
            }
            notify.Invoke(null, new object[] { code, new SDKResponse { code = code, stringValue = value } });
        }

        static Type[] TypesOf(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => null != t).ToArray(); }
        }
    }
}
