// Stand-in for the AnySDK channel SDK (sdkplugin.PluginUser): sign-in answers at once with a stand-in channel account.
namespace sdkplugin
{
    public class PluginUser
    {
        public enum USER_SYSTEM_STATE { GUEST, SSNET, CHANNEL }

        public const string StandInAccountId = "standin-user-1";
        const string StandInToken = "standin-token-1";

        static readonly PluginUser instance = new PluginUser();
        public static PluginUser getInstance() { return instance; }

        public bool IsLogined { get; private set; }
        public bool IsToolBarShown { get; private set; }

        // The game's own Android channel (Channel.ANDROID), the one LoginControl opens and the store rows target.
        public string getChannelId() { return "1000000002"; }
        public USER_SYSTEM_STATE getUserSystemState() { return USER_SYSTEM_STATE.CHANNEL; }

        public void login(string serverId)
        {
            IsLogined = true;
            PluginResult.Send(PluginResult.LOGIN_SUCCESS, "{\"userID\":\"" + StandInAccountId + "\",\"accessToken\":\"" + StandInToken + "\",\"isExist\":true}");
        }

        public void logout()
        {
            IsLogined = false;
            PluginResult.Send(PluginResult.LOGOUT_SUCCESS, string.Empty);
        }

        public void accountSwitch() { logout(); }
        public bool isLogoutFuction() { return true; }
        public bool isAccountFuction() { return false; }
        public bool isExitFuction() { return false; }
        public void exit() { }
        public void getMoreGame() { }
        public void showToolBar(anysdk.ToolBarPlace place) { IsToolBarShown = true; }
        public void hideToolBar() { IsToolBarShown = false; }
    }
}
