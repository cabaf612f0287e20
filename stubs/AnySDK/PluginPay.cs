// Stand-in for the AnySDK channel SDK (sdkplugin.PluginPay): no payment channel here, so every purchase answers unpaid.
namespace sdkplugin
{
    public class PluginPay
    {
        // Only a test's own call sets this; then a purchase answers paid with its order id.
        public static bool AnswerPaid = false;

        static readonly PluginPay instance = new PluginPay();
        public static PluginPay getInstance() { return instance; }

        public void payForProduct(string orderId, string productId, string productName, string price, string roleId, string roleName, string count, string balance)
        {
            if (AnswerPaid) { PluginResult.Send(PluginResult.PAY_SUCCESS, orderId); }
            else { PluginResult.Send(PluginResult.PAY_FAIL, string.Empty); }
        }
    }
}
