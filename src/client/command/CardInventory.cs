/*
 * Sends card inventory calls through the shared client, passing userObjectID and accessToken ahead
 * of the card arguments. equip chooses between a single-card and a multi-card server method based
 * on how many IDs it is given, and multi-ID arguments are sent as a JSON array string. upgrade and
 * intensify deserialize their result into a CardIntensify, which is null on failure. getCardList
 * loads the full card list into Storage, keyed by each card's objectID.
 */
using System;
using static com.quaretra.superstar.client.Client;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace com.quaretra.superstar.client.command
{
    /// <summary>
    /// CardInventory
    /// 
    /// 카드사용(설정,해제)
    /// 카드강화
    /// 카드판매
    /// 
    /// 전체 카드정보 받기
    /// </summary>
    public class CardInventory
        : ICommand
    {
        #region Actions
        
        // Equip a card or multiple cards
        // one : equip or multi
        public static NetworkHandler equip(Action<NetworkHandler> callback, params long[] cardObjectID)
        {
            // For example, equip(cb, 7) sends "equip" with the ID 7, while equip(cb, 7, 9) sends
            // "multiEquip" with the string "[7,9]".
            if (cardObjectID.Length == 1)
            {
                return client.request(
                    handle =>
                    {
                        if (callback != null)
                            callback(handle);
                    },
                    false,
                    "CardInventory", "equip", userObjectID, accessToken, cardObjectID[0]);
            }
            else if (cardObjectID.Length > 1)
            {
                // The multi-card call carries its IDs as one JSON string argument rather than as
                // separate positional values.
                string cardArrayStr = JsonConvert.SerializeObject(cardObjectID);
                return client.request(
                    handle =>
                    {
                        if (callback != null)
                            callback(handle);
                    },
                    false,
                    "CardInventory", "multiEquip", userObjectID, accessToken, cardArrayStr);
            }
            // When no IDs are given, no request is made, null is returned and the callback is
            // never invoked, so callers must handle a null handle.
            return null;
        }

        // Unequip a card
        public static NetworkHandler unequip(Action<NetworkHandler> callback, long cardObjectID)
        {
            // Takes exactly one card and reports only the handle; no multi-card variant is chosen
            // here.
            return client.request(
                handle =>
                {
                    if (callback != null)
                        callback(handle);
                },
                false,
                "CardInventory", "unequip", userObjectID, accessToken, cardObjectID);
        }

        // Upgrade a card
        public static NetworkHandler upgrade(Action<NetworkHandler, CardIntensify> callback,
            string clientVersion, string channelID, int channel, long requestCardObjectID, long targetCardObjectID)
        {
            // After the session values it sends the requesting card and then the target card,
            // followed by the version and channel values. On failure the callback receives null.
            return client.request(
                handle =>
                {
                    CardIntensify newResult = null;
                    if (handle.isSucceed)
                    {
                        var resp = (JObject) handle.response.result;
                        newResult = resp.ToObject<CardIntensify>();
                    }

                    if (callback != null)
                        callback(handle, newResult);
                },
                false,
                "CardInventory", "upgrade", userObjectID, accessToken, requestCardObjectID, targetCardObjectID, clientVersion, channelID, channel);
        }

        // Intensify a card
        public static NetworkHandler intensify(Action<NetworkHandler, CardIntensify> callback,
            string clientVersion, string channelID, int channel, long intensifyCardObjectID, params long[] materialCardObjectID)
        {
            // The material IDs are serialized to a JSON array string, so 3 and 4 become "[3,4]".
            // An empty params array gives "[]", and the request is still sent.
            string materialCardArrayStr = JsonConvert.SerializeObject(materialCardObjectID);

            return client.request(
                handle =>
                {
                    CardIntensify newResult = null;
                    if (handle.isSucceed)
                    {
                        var resp = (JObject)handle.response.result;
                        newResult = resp.ToObject<CardIntensify>();
                    }

                    if (callback != null)
                        callback(handle, newResult);
                },
                false,
                "CardInventory", "intensify", userObjectID, accessToken, intensifyCardObjectID, materialCardArrayStr, clientVersion, channelID, channel);
        }

        // Sell(Remove) a card
        public static NetworkHandler sell(Action<NetworkHandler> callback, long cardObjectID)
        {
            // Sends a single card ID after the session values and reports only the handle.
            return client.request(
                handle =>
                {
                    if (callback != null)
                        callback(handle);
                },
                false,
                "CardInventory", "sell", userObjectID, accessToken, cardObjectID);
        }

        #endregion

        #region For Debugging

        /// <summary>
        /// GET CARD LIST
        /// </summary>
        public static NetworkHandler getCardList(Action<NetworkHandler> callback)
        {
            return client.request(
                handle =>
                {
                    if (handle.isSucceed)
                    {
                        var resp = (JArray) handle.response.result;
                        // The cards are passed to Storage<long, Card>.Open with objectID as the
                        // key selector and "Storage" as the name. This runs before the callback is
                        // invoked, and only when the call succeeds.
                        Storage<long, Card>.Open(resp.ToObject<Card[]>(), v => v.objectID, "Storage");
                    }

                    if (callback != null)
                        callback(handle);
                },
                false,
                "CardInventory", "getCardList", userObjectID, accessToken);
        }

        #endregion
    }
}
