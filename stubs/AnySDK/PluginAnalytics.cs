// Stand-in for the AnySDK channel SDK (sdkplugin.PluginAnalytics): reports go nowhere.
namespace sdkplugin
{
    public class PluginAnalytics
    {
        static readonly PluginAnalytics instance = new PluginAnalytics();
        public static PluginAnalytics getInstance() { return instance; }

        public void setAccount(string accountId, string accountName, string gameServer, anysdk.AccountOperate operate) { }
    }
}
