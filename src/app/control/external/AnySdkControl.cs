using UnityEngine;
using System;
using Newtonsoft.Json;
using sdkplugin;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.control.external
{
    public static class AnySdkControl
    {
        public enum SDK_LOGIN_RESULT
        {
            Login,
            Create,
            SSNet,
            Cancel,
            Except
        }

        const string CLASSNAME = "AnySdkControl";

        public static bool IsOpened { get; private set; }

        /// <summary>
        /// Close first so that opening twice never registers the SDK handlers twice.
        /// </summary>
        public static void Open()
        {
            Close();
            IsOpened = true;

            BindSDKEvents();
            LoginControl.OpenChannel(channelId: Channel);
        }

        /// <summary>
        /// Safe to call repeatedly; only the first call after Open releases handlers and resets the
        /// toolbar state.
        /// </summary>
        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;

                ReleaseSDKEvents();
                FBtn.Clear();
            }
        }

        /// <summary>
        /// Each id maps to one SDK callback; ReleaseSDKEvents must unregister the same seven ids.
        /// </summary>
        static void BindSDKEvents()
        {
            EventTunnel<int, PluginResult.SDKResponse>.Regist(10001, (r) =>
            {
            });
            EventTunnel<int, PluginResult.SDKResponse>.Regist(10002, (r) =>
            {
                var jsonString = r.stringValue;
                LoginToSdkResult(jsonString: jsonString);
            });
            // Logout or account switch drops both accounts; a login in progress is reported as
            // cancelled, otherwise the game restarts.
            EventTunnel<int, PluginResult.SDKResponse>.Regist(10003, (r) =>
            {
                LoginControl.ClearAccount();
                LoginControl.ClearChannelAccount();
                if (IsLoginWait)
                {
                    LoginToSdkCancel();
                }
                else
                {
                    SystemControl.Reset();
                }
            });
            EventTunnel<int, PluginResult.SDKResponse>.Regist(10004, (r) =>
            {
                SystemControl.Quit();
            });
            // The order id string is also parsed as the purchase object id, so it must hold a
            // number.
            EventTunnel<int, PluginResult.SDKResponse>.Regist(10005, (r) =>
            {
                var orderid = r.stringValue;
                var objectID = orderid.ToLong();
                StoreControl.IAP_Done(purchaseObjectId: objectID, serverOrderId: orderid);
            });
            EventTunnel<int, PluginResult.SDKResponse>.Regist(10006, (r) =>
            {
                StoreControl.IAP_Fail();
            });
            EventTunnel<int, PluginResult.SDKResponse>.Regist(10007, (r) =>
            {
                StoreControl.IAP_Cancel();
            });
        }

        static void ReleaseSDKEvents()
        {
            EventTunnel<int, PluginResult.SDKResponse>.Unregist(10001);
            EventTunnel<int, PluginResult.SDKResponse>.Unregist(10002);
            EventTunnel<int, PluginResult.SDKResponse>.Unregist(10003);
            EventTunnel<int, PluginResult.SDKResponse>.Unregist(10004);
            EventTunnel<int, PluginResult.SDKResponse>.Unregist(10005);
            EventTunnel<int, PluginResult.SDKResponse>.Unregist(10006);
            EventTunnel<int, PluginResult.SDKResponse>.Unregist(10007);
        }

        public static string Channel { get { var sdkUser = PluginUser.getInstance(); return sdkUser.getChannelId(); } }
        public static bool UseGuestOnly { get { var sdkUser = PluginUser.getInstance(); return (PluginUser.USER_SYSTEM_STATE.GUEST == sdkUser.getUserSystemState()); } }
        public static bool UseSSNet { get { var sdkUser = PluginUser.getInstance(); return (PluginUser.USER_SYSTEM_STATE.SSNET == sdkUser.getUserSystemState()); } }
        public static bool UseChannel { get { var sdkUser = PluginUser.getInstance(); return (PluginUser.USER_SYSTEM_STATE.CHANNEL == sdkUser.getUserSystemState()); } }

        /// <summary>
        /// Holds the pending login callback; a non-null value is what makes IsLoginWait true.
        /// </summary>
        static Action<SDK_LOGIN_RESULT> KeepSdkLoginCallback = null;
        public static bool IsLoginWait { get { return (null != AnySdkControl.KeepSdkLoginCallback); } }

        /// <summary>
        /// SSNet and guest users skip the channel login and get the SSNet result at once; otherwise
        /// the result arrives later through event 10002 or 10003.
        /// </summary>
        public static void LoginToSdk(Action<SDK_LOGIN_RESULT> callback)
        {
            if (UseSSNet || UseGuestOnly)
            {
                if (null != callback)
                {
                    callback(SDK_LOGIN_RESULT.SSNet);
                }
            }
            else
            {
                AnySdkControl.KeepSdkLoginCallback = callback;
                var serverNumber = VersionControl.ServerNumber.ToString();
                var sdkUser = PluginUser.getInstance();
                sdkUser.login(serverNumber);
            }
        }

        public static void LoginToSdkCancel()
        {
            // The callback is cleared before it is invoked so a re-entrant login started from it
            // is not wiped out.
            var keepSdkLoginCallback = AnySdkControl.KeepSdkLoginCallback;
            AnySdkControl.KeepSdkLoginCallback = null;

            if (null != keepSdkLoginCallback)
            {
                keepSdkLoginCallback(SDK_LOGIN_RESULT.Cancel);
            }
        }

        class extResponse
        {
            public string userID { get; set; }
            public string accessToken { get; set; }
            public bool isExist { get; set; }
        }

        public static void LoginToSdkResult(string jsonString)
        {
            // Clearing first means a second SDK result with no pending login still stores the
            // account but calls nobody.
            var keepSdkLoginCallback = AnySdkControl.KeepSdkLoginCallback;
            AnySdkControl.KeepSdkLoginCallback = null;

            try
            {
                var resp = JsonConvert.DeserializeObject<extResponse>(jsonString);
                // The channel account is stored even when no game account exists yet, so the
                // Create path can use it.
                LoginControl.SetChannelAccount(auth: AuthProvider.ANYSDK, channelAccountCode: resp.userID, channelAccessToken: resp.accessToken);

                if (resp.isExist)
                {
                    LoginControl.SetupAccount(auth: AuthProvider.ANYSDK, accountCode: resp.userID, accessToken: resp.accessToken);
                    if (null != keepSdkLoginCallback)
                    {
                        keepSdkLoginCallback(SDK_LOGIN_RESULT.Login);
                    }
                }
                else
                {
                    LoginControl.ClearAccount();
                    if (null != keepSdkLoginCallback)
                    {
                        keepSdkLoginCallback(SDK_LOGIN_RESULT.Create);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogWarning(ex);
                if (null != keepSdkLoginCallback)
                {
                    keepSdkLoginCallback(SDK_LOGIN_RESULT.Except);
                }
            }
        }

        public static void LogoutToSdk()
        {
            var sdkUser = PluginUser.getInstance();
            // Logout is preferred when the channel supports both; if it supports neither, nothing
            // happens.
            if (IsChannelLogout)
            {
                sdkUser.logout();
            }
            else if (IsChannelSwitchAccount)
            {
                sdkUser.accountSwitch();
            }
        }

        public static void KPI_SetAccount()
        {
            var sdkAnalytics = PluginAnalytics.getInstance();
            var obj = UserControl.ObjectID.ToString();
            sdkAnalytics.setAccount(obj, UserControl.Nickname, string.Empty, anysdk.AccountOperate.ACCOUNT_LOGIN_OP);
        }

        /// <summary>
        /// The object id is turned into a 16-digit zero-filled string; if that fails the purchase
        /// is aborted through IAP_Except and the SDK is never called.
        /// </summary>
        public static void TryPurchase(long purchaseObjectID, string productCode, string productNameForIap1, string productNameForIap2, double price)
        {
            string purchaseObjectIDText = null;
            try
            {
                purchaseObjectIDText = purchaseObjectID.ToZeroFilledString(digit: 16, nullOrDivider: VersionControl.ServerNumber);
            }
            catch (Exception ex)
            {
                Debug.LogWarning(ex);
                Debug.LogWarning("IAP BUG! OBJECT_ID:" + purchaseObjectID);

                StoreControl.IAP_Except();
                return;
            }

            var sdkPay = PluginPay.getInstance();
            sdkPay.payForProduct(purchaseObjectIDText, productCode, productNameForIap1, price.ToString(), LoginControl.AccountCode, UserControl.Nickname, "1", UserControl.Diamond.ToString());
        }

        public static bool IsOperator { get { return PluginBridge.isOperator(); } }
        public static bool IsChannelLogout { get { var pluginUser = PluginUser.getInstance(); return pluginUser.isLogoutFuction(); } }
        public static bool IsChannelSwitchAccount { get { var pluginUser = PluginUser.getInstance(); return pluginUser.isAccountFuction(); } }

        /// <summary>
        /// Returns true only when the channel has its own exit flow and it was started; on false
        /// the caller handles the quit itself.
        /// </summary>
        public static bool DoExit()
        {
            var pluginUser = PluginUser.getInstance();
            if (pluginUser.isExitFuction())
            {
                pluginUser.exit();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Floating toolbar state: it is visible only when shown, enabled and not locked; the SDK
        /// is called only when visibility actually changes.
        /// </summary>
        public static class FBtn
        {
            public static bool IsEnabled { get { return FBtn.IsEnabled_; } }
            static bool IsEnabled_ = false;
            public static bool IsActive { get { return (FBtn.IsEnabled && 0 == LockCount_); } }
            public static bool IsShow { get { return FBtn.IsShow_; } }
            public static bool IsVisibled { get { return FBtn.IsVisibled_; } }

            public static void Clear()
            {
                if (FBtn.IsVisibled)
                {
                    FBtn.SetVisible(false);
                }

                // reset state
                FBtn.IsEnabled_ = false;
                FBtn.LockCount_ = 0;
                FBtn.IsShow_ = false;
            }

            public static void Enable(bool enabled)
            {
                if (IsEnabled != enabled)
                {
                    IsEnabled_ = enabled;
                    FBtn.UpdateVisible();
                }
            }

            static int LockCount_ = 0;

            /// <summary>
            /// Lock and Unlock must be paired; extra Unlock calls push the count below zero and
            /// keep the toolbar inactive until Reset.
            /// </summary>
            public static void Lock()
            {
                FBtn.LockCount_++;
                FBtn.UpdateVisible();
            }

            public static void Unlock()
            {
                FBtn.LockCount_--;
                FBtn.UpdateVisible();
            }

            public static void Reset()
            {
                FBtn.LockCount_ = 0;
                FBtn.UpdateVisible();
            }

            static bool IsShow_ = false;

            public static void Show()
            {
                if (false == FBtn.IsShow)
                {
                    FBtn.IsShow_ = true;

                    if (FBtn.IsActive)
                    {
                        FBtn.SetVisible(true);
                    }
                }
            }

            public static void Hide()
            {
                if (FBtn.IsShow)
                {
                    FBtn.IsShow_ = false;
                    FBtn.SetVisible(false);
                }
            }

            /// <summary>
            /// Does nothing while hidden, so Enable or Lock changes take effect on the next Show.
            /// </summary>
            static void UpdateVisible()
            {
                if (FBtn.IsShow)
                {
                    if (FBtn.IsActive)
                    {
                        FBtn.SetVisible(true);
                    }
                    else
                    {
                        FBtn.SetVisible(false);
                    }
                }
            }
            static bool IsVisibled_ = false;

            static void SetVisible(bool visibled)
            {
                if (FBtn.IsVisibled_ != visibled)
                {
                    FBtn.IsVisibled_ = visibled;

                    var sdkUser = PluginUser.getInstance();
                    if (visibled)
                    {
                        sdkUser.showToolBar(anysdk.ToolBarPlace.kToolBarMidRight);
                    }
                    else
                    {
                        sdkUser.hideToolBar();
                    }
                }
            }
        }
    }
}
