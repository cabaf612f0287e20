/*
 * Sends the two "Platform" requests, neither of which includes the user credentials. One reads a
 * server timestamp. The other checks an asset-bundle version and lets a callback decide whether
 * Client.assetVersion moves to the version the server returned.
 */
using System;
using static com.quaretra.superstar.client.Client;
using com.quaretra.superstar.client.model;
using com.quaretra.superstar.client.model.asset;
using Newtonsoft.Json.Linq;

namespace com.quaretra.superstar.client.command
{
    /// <summary>
    /// Platform
    /// </summary>
    public class Platform : ICommand
    {
        /// <summary>
        /// Gets the timestamp.
        /// </summary>
        /// <param name="callback">Callback</param>
        public static NetworkHandler getTimestamp(Action<NetworkHandler, long> callback, bool isIgnoreAsset = false)
        {
            // isIgnoreAsset is passed in the flag position that other commands fill with a
            // literal. The callback gets 0 as the timestamp when the request fails.
            return client.request(handle => {
                long timestamp = 0;
                if(handle.isSucceed) 
                    timestamp = (long)handle.response.result;
                if(callback != null) callback(handle, timestamp);
            }, isIgnoreAsset, "Platform", "getTimestamp");
        }

        /// <summary>
        /// On install asset callback
        /// </summary>
        /// <returns>The install asset.</returns>
        /// <param name="handle">레퍼런스 메타</param>
        /// <param name="bundle">번들</param>
        public delegate bool OnInstallAsset(NetworkHandler handle, AssetContext bundle);

        /// <summary>
        /// Check asset bundle
        /// </summary>
        public static NetworkHandler checkAssetBundle(OnInstallAsset callback, int clientAssetBundleVersion = -1)
        {
            // -1 acts as the marker for "not given", so the currently stored Client.assetVersion
            // is sent instead.
            if(clientAssetBundleVersion == -1) clientAssetBundleVersion = Client.assetVersion;
            // Only the version number is sent, with no userObjectID or accessToken.
            return client.request(handle => {
                AssetContext bundle = null;
                if(handle.isSucceed && handle.response.result != null) {
                    JObject result = (JObject)handle.response.result;
                    bundle = result.ToObject<AssetContext>();
                }
                //  유니티 바운들 업데이트 확인
                if(callback != null && callback(handle, bundle) && bundle != null) {
                    // This runs only when a callback exists, it returns true, and the bundle is
                    // not null. The callback is still invoked first, even on failure with a null
                    // bundle. For example, if the stored version is 5 and the server returns 7, a
                    // true from the callback makes it 7, while false leaves it at 5.
                    Client.assetVersion = bundle.version;
                }
            }, true, "Platform", "checkAssetBundle",
                 clientAssetBundleVersion);
        }
    }
}
