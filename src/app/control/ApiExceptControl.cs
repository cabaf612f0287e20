using System;
using UnityEngine;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control.external;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.client;

namespace com.quaretra.superstar.app.control
{
    public static class ApiExceptControl
    {
        public const Int32 FLAG_IGNORE = 0x01;

        const string CLASSNAME = "ApiExceptControl";

        public static System.Collections.Generic.FastValueArray<Int32> SendErrorDuplicated = new System.Collections.Generic.FastValueArray<int>(32);

        public static bool IsOpened { get; private set; }

        public static void Open()
        {
            Close();
            IsOpened = true;

            Client.registExceptionHandler(ApiExceptControl.Except);
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;

                Client.unregistExceptionHandler(ApiExceptControl.Except);
            }
        }

        public static void Except(Client.NetworkHandler handle)
        {
            // Non-negative codes and requests flagged to ignore go straight back to the request
            // callback with no popup.
            if (0 <= handle.code || 0 != (FLAG_IGNORE & handle.externalOptionFlag))
            {
                if (null != handle.request.callback)
                {
                    handle.request.callback(handle);
                }
            }
            else
            {
                // Each error code is tracked only once per run; the array is created with 32
                // slots.
                if (false == ApiExceptControl.SendErrorDuplicated.Contains(handle.code))
                {
                    ApiExceptControl.SendErrorDuplicated.Add(handle.code);
                    SSFiveRocks.TrackEvent("Error", "Code", null, null, handle.code.ToString(), 1, null, 0, null, 0);
                }

                // Retry popups pause the client until the player answers; cancelling restarts the
                // game.
                switch (handle.code)
                {
                case -32003:
                    {
                        ViewControl.OpenHttpErrorPopup(status: handle.httpErrorStatus,
                            callback: WrappedCallback((pop, btn) =>
                            {
                                if (btn.isOk)
                                {
                                    Client.instance.requestRetry(handle);
                                }
                                else
                                {
                                    SystemControl.Reset();
                                }
                            }));
                    }
                    break;
                case -1004:
                case -32004:
                case -32002:
                    {
                        ViewControl.OpenNetworkFailedPopup(handle.code,
                            callback: WrappedCallback((pop, btn) =>
                            {
                                if (btn.isOk)
                                {
                                    Client.instance.requestRetry(handle);
                                }
                                else
                                {
                                    SystemControl.Reset();
                                }
                            }), hurl: null);
                    }
                    break;
                case -2002:
                    {
                        ViewControl.OpenAssetDataUpdatedPopup(callback: WrappedCallback((pop, btn) =>
                        {
                            SystemControl.Reset();
                        }));
                    }
                    break;
                case -2003:
                    {
                        ViewControl.OpenClientUpdatedPopup();
                    }
                    break;
                case -3000:
                    {
                        // The old token is captured before refresh so it can be found in the
                        // request params and replaced by the new one.
                        var oldAccessToken = Client.accessToken;
                        System.Action<LoginControl.UPDATE_ACCESSTOKEN_RESULT> accessTokenCallback = (result) =>
                        {
                            // A failed refresh ends in the restart popup, since a retry would carry the old
                            // token again.
                            if (LoginControl.UPDATE_ACCESSTOKEN_RESULT.Ok != result)
                            {
                                Except(handle.code);
                                return;
                            }
                            if ((null != oldAccessToken) && (null != handle.request) && (null != handle.request.paramz))
                            {
                                var paramz = handle.request.paramz;
                                // Only the first param equal to the old token is replaced; if none
                                // match, the retry is sent with the params unchanged.
                                for (int i = 0; i < paramz.Length; i++)
                                {
                                    var p = paramz[i];
                                    if ((null != p) && (p is string))
                                    {
                                        var accessToken = (string)p;
                                        if (accessToken == oldAccessToken)
                                        {
                                            paramz[i] = Client.accessToken;
                                            break;
                                        }
                                    }
                                }
                            }

                            Client.instance.requestRetry(handle);
                        };

                        LoginControl.UpdateAccessToken(callback: accessTokenCallback);
                    }
                    break;
                case -3009:
                    {
                        ViewControl.OpenDuplicateLoginPopup(callback: WrappedCallback((pop, btn) =>
                        {
                            SystemControl.Reset();
                        }));
                    }
                    break;
                // These codes are left for the request's own callback to handle, with no popup
                // here.
                case -13020:
                case -13018:
                case -13017:
                case -13016:
                case -13015:
                case -13014:
                case -13013:
                case -13012:
                case -13011:
                case -13010:
                case -13009:
                case -13008:
                case -13007:
                case -13006:
                case -13005:
                case -13004:
                case -13003:
                case -13002:
                case -13001:
                case -13000:
                case -6016:
                case -6010:
                case -6009:
                case -6007:
                case -6005:
                case -6004:
                case -6003:
                case -6002:
                case -6001:
                case -6000:
                case -3008:
                case -3006:
                case -3002:
                case -3001:
                case -5007:
                case -5006:
                case -5002:
                case -5001:
                case -5000:
                case -9005:
                case -9002:
                case -9001:
                case -9000:
                case -2007:
                case -1001:
                case -11003:
                case -11002:
                case -11001:
                case -10002:
                case -10001:
                case -10000:
                case -4001:
                    {
                        if (null != handle.request.callback)
                        {
                            handle.request.callback(handle);
                        }
                    }
                    break;
                // Unlisted negative codes end in a popup that can only restart the game.
                default:
                    {
                        Except(handle.code);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Pauses the client immediately when the popup opens and resumes it after the wrapped
        /// callback runs, even when callback is null.
        /// </summary>
        static Popup.OnResultCallback WrappedCallback(Popup.OnResultCallback callback)
        {
            Client.instance.pause(true);

            return (pop, btn) =>
            {
                if (null != callback)
                {
                    callback(pop, btn);
                }

                Client.instance.pause(false);
            };
        }

        /// <summary>
        /// A code of 0 means use the last recorded network error code.
        /// </summary>
        public static void Except(Int32 code = 0)
        {
            if (0 == code)
            {
                code = Client.NetworkHandler.lastErrorCode;
            }

            ViewControl.OpenNetworkIrreducibleFailedPopup(code, callback: WrappedCallback((pop, btn) =>
            {
                SystemControl.Reset();
            }), hurl: null);
        }
    }
}
