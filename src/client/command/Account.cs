/*
 * Wraps account-related server calls as static methods. Each one sends a class name, a method name
 * and positional arguments through the shared client's request function, then turns the handle's
 * JSON result into model objects before invoking the caller's callback. Most calls send the shared
 * userObjectID and accessToken first. A successful login sets userObjectID, and a successful
 * delete clears both values, so login must succeed before the session-bound calls carry a user.
 * Each callback receives the handle even on failure, with any parsed result left null or default,
 * so callers must check handle.isSucceed themselves.
 */
using System;
using UnityEngine;
using static com.quaretra.superstar.client.Client;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.quaretra.superstar.client.command
{
    /// <summary>
    /// login - Title-Bar        :로그인 처리
    /// createAccount - Title-Bar :아이디 생성
    /// delete - Setting         :아이디 제거
    /// findUser - Setting       :아이디 검색
    /// 
    /// changeAuthentication - Setting      :인증정보 변경
    /// changeCountryFlag - Setting         :국가 플래그 변경
    /// changeLanguage - Setting            :언어 변경
    /// changeProfileImage - Setting        :이미지 변경
    /// validNickname - Title-Bar, Setting  :닉네임이 사용 가능한지 확인
    /// changeNickname - Title-Bar, Setting :닉네임 변경
    /// 
    /// affectDailySubscribeEffect - Event
    /// getAffectedSubscribeEffect - Event
    /// getSubscribeStatus - Event
    /// </summary>
    public class Account
        : ICommand
    {
        #region Response/Request class
        
        /// <summary>
        /// Shape the login result object is deserialized into. The server's "user" field maps to
        /// player, and the nickname arrives beside it rather than inside it, so login copies it
        /// onto the player afterwards.
        /// </summary>
        class LoginResponse
        {
            public string nickname;
            [JsonProperty("user")]
            public Player player;
            public long authObjectID;
        }

        /// <summary>
        /// Shape of the findUser result; like LoginResponse, it carries the nickname next to the
        /// user object instead of inside it.
        /// </summary>
        class FindUserResponse
        {
            public User user;
            public string nickname;
        }

        /// <summary>
        /// Matches the signature shared by client.request and client.requestFront, so login can
        /// pick either one at run time and call it the same way. The bool is the ignore-asset flag,
        /// passed before the class and method names.
        /// </summary>
        private delegate NetworkHandler RequestFunc(Action<NetworkHandler> callback, bool ignoreAsset, string clazz, string method, params object[] paramz);

        #endregion

        #region Gets
        
        /// <summary>
        /// Sends no arguments and no session values. On success the result is cast to JObject and
        /// deserialized into an Authentication; on failure the callback receives null.
        /// </summary>
        public static NetworkHandler createAuthentication(Action<NetworkHandler, Authentication> callback)
        {
            return client.request(
                handle =>
                {
                    Authentication authentication = null;
                    if (handle.isSucceed)
                    {
                        var resp = (JObject)handle.response.result;
                        authentication = resp.ToObject<Authentication>();
                    }

                    if (callback != null)
                        callback(handle, authentication);
                },
                false,
                "Account", "createAuthentication");
        }

        #endregion

        #region Actions
        
        /// <summary>
        /// Sends provider, provider user ID, provider token, nickname, language code and channel,
        /// in that positional order. No session values are sent, and the callback receives only the
        /// handle.
        /// </summary>
        public static NetworkHandler createAccount(Action<NetworkHandler> callback,
            AuthProvider authProvider, string authProviderUserID, string authProviderAccessToken, string nickname, short languageCode, int channel, bool isIgnoreAssetUpdate = true)
        {
            return client.request(
                handle =>
                {
                    if (callback != null)
                        callback(handle);
                },
                false,
                "Account", "createAccount", authProvider, authProviderUserID, authProviderAccessToken,
                nickname, languageCode, channel);
        }

        public static NetworkHandler login(Action<NetworkHandler, Player, long?> callback,
            AuthProvider authProvider, string authProviderUserID, string authProviderAccessToken, int channel, bool immediately, bool isUpdateAccessToken = false, bool isIgnoreAssetUpdate = false)
        {
            // Selects requestFront when isUpdateAccessToken is true and request otherwise; both
            // are called the same way through RequestFunc.
            RequestFunc request = null;
            if (isUpdateAccessToken == true)
            {
                request = client.requestFront;
            }
            else
            {
                request = client.request;
            }

            // Login passes isIgnoreAssetUpdate as the ignore-asset flag, while the other calls in
            // this class pass false.
            return request(
                handle =>
                {
                    // Both values stay null on failure, so the callback then receives (handle,
                    // null, null).
                    Player player = default(Player);
                    long? authObjectID = default(long?);

                    if (handle.isSucceed)
                    {
                        var resp = (JObject)handle.response.result;
                        var loginResponse = resp.ToObject<LoginResponse>();
                        player = loginResponse.player;
                        // The server sends the nickname outside the user object, so it is copied
                        // onto the player before the player is handed to the callback.
                        player.nickname = loginResponse.nickname;
                        authObjectID = loginResponse.authObjectID;

                        // The shared userObjectID set here is sent as the first argument by most
                        // other calls in these command classes.
                        userObjectID = player.objectID;
                    }

                    if (callback != null)
                        callback(handle, player, authObjectID);
                },
                isIgnoreAssetUpdate,
                "Account", "login", authProvider, authProviderUserID, authProviderAccessToken, channel, immediately);
        }

        //Setting
        public static NetworkHandler delete(Action<NetworkHandler> callback) //월드
        {
            // Sends the current userObjectID and accessToken. Both are cleared only on success, so
            // after a failed delete the session values remain in place and later calls keep using
            // them.
            return client.request(
                handle =>
                {
                    if (handle.isSucceed)
                    {
                        userObjectID = null;
                        accessToken = null;
                    }

                    if (callback != null)
                        callback(handle);
                },
                false,
                "Account", "delete", userObjectID, accessToken);
        }

        /// <summary>
        /// Parses the result the same way login does: it deserializes into FindUserResponse and
        /// copies the separately sent nickname onto the user. On failure the callback receives
        /// null.
        /// </summary>
        public static NetworkHandler findUser(Action<NetworkHandler, User> callback, string nickname)
        {
            return client.request(
                handle =>
                {
                    User user = null;
                    if (handle.isSucceed)
                    {
                        var resp = (JObject)handle.response.result;

                        var findUserResponse = resp.ToObject<FindUserResponse>();
                        user = findUserResponse.user;
                        user.nickname = findUserResponse.nickname;
                    }

                    if (callback != null)
                        callback(handle, user);
                },
                false,
                "Account", "findUser", userObjectID, accessToken, nickname);
        }

        //Setting
        public static NetworkHandler changeAuthentication(Action<NetworkHandler> callback,
            long authObjectId, string currentAuthProviderAccessToken, AuthProvider authProvider, string newAuthProviderUserID, string newAuthProviderAccessToken, int newChannelValue) //월드
        {
            // After the session values, the arguments are sent in this order: authObjectId,
            // current provider token, new provider, new provider user ID, new token and channel.
            // The server reads them by position, so any reordering here must be matched on the
            // server side.
            return client.request(
                handle =>
                {
                    if (callback != null)
                        callback(handle);
                },
                false,
                "Account", "changeAuthentication", userObjectID, accessToken, authObjectId, currentAuthProviderAccessToken, authProvider, newAuthProviderUserID, newAuthProviderAccessToken, newChannelValue);
        }

        //Setting
        public static NetworkHandler changeCountryFlag(Action<NetworkHandler> callback, CountryFlag countryFlag)
        {
            // Sends the session values plus the single flag value and reports only the handle. No
            // local state is updated on success, and the same holds for the language and profile
            // image calls below.
            return client.request(
                handle =>
                {
                    if (callback != null)
                        callback(handle);
                },
                false,
                "Account", "changeCountryFlag", userObjectID, accessToken, countryFlag);
        }

        //Setting
        public static NetworkHandler changeLanguage(Action<NetworkHandler> callback, short language)
        {
            return client.request(
                handle =>
                {
                    if (callback != null)
                        callback(handle);
                },
                false,
                "Account", "changeLanguage", userObjectID, accessToken, language);
        }

        //Setting
        public static NetworkHandler changeProfileImage(Action<NetworkHandler> callback, short artistCode)
        {
            return client.request(
                handle =>
                {
                    if (callback != null)
                        callback(handle);
                },
                false,
                "Account", "changeProfileImage", userObjectID, accessToken, artistCode);
        }
        
        /// <summary>
        /// The server method name sent here is "isValidNickname". No result is parsed, so the
        /// verdict is carried only by the handle.
        /// </summary>
        public static NetworkHandler validNickname(Action<NetworkHandler> callback, string nickname)
        {
            return client.request(
                handle =>
                {
                    if (callback != null)
                        callback(handle);
                },
                false,
                "Account", "isValidNickname", userObjectID, accessToken, nickname);
        }

        public static NetworkHandler changeNickname(Action<NetworkHandler> callback, 
            string clientVersion, string channelID, int channel, string nickname)
        {
            // The nickname is sent before clientVersion, channelID and channel, which is not the
            // order of this method's parameters.
            return client.request(
                handle =>
                {
                    if (callback != null)
                        callback(handle);
                },
                false,
                "Account", "changeNickname", userObjectID, accessToken, nickname, clientVersion, channelID, channel);
        }

        #endregion

        #region Event
        
        /// <summary>
        /// Casts the result to JArray and deserializes it into a list of RecentProvide. The list
        /// stays null when the call fails or returns no result.
        /// </summary>
        public static NetworkHandler affectDailySubscribeEffect(Action<NetworkHandler, System.Collections.Generic.List<RecentProvide>> callback, short subscribeType)
        {
            return client.request(
                handle =>
                {
                    System.Collections.Generic.List<RecentProvide> result = null;
                    // Checking for a null result matters because casting null to JArray yields
                    // null, and calling ToObject on it would throw. For example, a successful call
                    // with no result gives callback(handle, null).
                    if (handle.isSucceed && handle.response.result != null)
                    {
                        JArray jsonResp = (JArray)handle.response.result;
                        result = jsonResp.ToObject<System.Collections.Generic.List<RecentProvide>>();
                    }

                    if (callback != null)
                        callback(handle, result);
                },
                false,
                "Account", "affectDailySubscribeEffect", userObjectID, accessToken, subscribeType);
        }

        /// <summary>
        /// Follows the same pattern as affectDailySubscribeEffect, producing a SubscribeAffected
        /// array that is null on failure or when there is no result.
        /// </summary>
        public static NetworkHandler getAffectedSubscribeEffect(Action<NetworkHandler, SubscribeAffected[]> callback)
        {
            return client.request(
                handle =>
                {
                    SubscribeAffected[] results = null;
                    if (handle.isSucceed && handle.response.result != null)
                    {
                        JArray jsonResp = (JArray)handle.response.result;
                        results = jsonResp.ToObject<SubscribeAffected[]>();
                    }

                    if (callback != null)
                        callback(handle, results);
                },
                false,
                "Account", "getAffectedSubscribeEffect", userObjectID, accessToken);
        }

        /// <summary>
        /// 구독 서비스 상태를 확인한다. 구독 가능 여부와 갱신 필요한 구독 서비스 목록이 반환된다.
        /// </summary>
        /// <param name="immediately">true: 이 요청이 끝날 때까지 다른 요청은 하지 않게 월드로 주문이 나감</param>
        public static NetworkHandler getSubscribeStatus(Action<NetworkHandler, Subscribe[]> callback, bool immediately)
        {
            // The immediately flag is sent after the session values. On success the result array
            // is deserialized into Subscribe[].
            return client.request(
                handle =>
                {
                    Subscribe[] subscribes = null;
                    if (handle.isSucceed)
                    {
                        var jsonArr = (JArray)handle.response.result;
                        subscribes = jsonArr.ToObject<Subscribe[]>();
                    }

                    if (callback != null)
                        callback(handle, subscribes);
                },
                false,
                "Account", "getSubscribeStatus", userObjectID, accessToken, immediately);
        }

        #endregion

        #region Cbt

        /// <summary>
        /// Sends only the code, with no session values, to the "CBT" class. The result is cast
        /// directly to bool, and the callback receives false whenever the call fails.
        /// </summary>
        public static NetworkHandler checkCode_Cbt(Action<NetworkHandler, bool> callback, string code)
        {
            return client.request(
                handle =>
                {
                    bool isSucceed = false;
                    if (handle.isSucceed)
                    {
                        var resp = (bool)handle.response.result;
                        isSucceed = resp;
                    }

                    if (callback != null)
                        callback(handle, isSucceed);
                },
                false,
                "CBT", "checkCode", code);
        }

        /// <summary>
        /// Parses the result the same way createAuthentication does, but calls the "CBT" class with
        /// code, nickname and language and sends no session values.
        /// </summary>
        public static NetworkHandler create_Cbt(Action<NetworkHandler, Authentication> callback, string code, string nickname, short language)
        {
            return client.request(
                handle =>
                {
                    Authentication authentication = null;
                    if (handle.isSucceed)
                    {
                        var resp = (JObject)handle.response.result;
                        authentication = resp.ToObject<Authentication>();
                    }
                    if (callback != null)
                        callback(handle, authentication);
                },
                false,
                "CBT", "create", code, nickname, language);
        }

        #endregion
    }
}
