// Stand-in for the AnySDK channel SDK (sdkplugin.PluginBridge): operator queries answer "plain channel"; share, phone and web view do nothing.
using System.Collections.Generic;

namespace sdkplugin
{
    public static class PluginBridge
    {
        public enum SHARE_PAGE { MUSIC, PLAY, SCORE, REVERSAL, stack_end }
        public enum SHARE_TYPE { WECHAT, WeChat, FRIENDS, Friends, FRIEND_CIRCLE, 我的动态, 好友消息 }

        public const string EDITON_EGAME = "egame";

        public static bool isOpe() { return false; }
        public static bool isOperator() { return false; }
        public static string getOpType() { return string.Empty; }
        public static string getVersion() { return SystemBridgeCS.BundleVersion; }
        public static void Log(string message) { }
        public static void ToShare(SHARE_TYPE type, SHARE_PAGE page, List<string> data) { }
        public static void callPhone(string number) { }
        public static void showWebView(string url) { }
    }
}
