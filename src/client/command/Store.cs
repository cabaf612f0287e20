/*
 * Wraps store requests for the current user. Most purchases take two calls. A Begin call returns a
 * purchase object ID from the server. A Check call then sends a purchase object ID with an order
 * ID, and parsePurchaseResponse turns its response into a PurchaseStatus and the granted items.
 * Every Begin call passes ignoreAssetBegin as the request flag and appends orderBase as its last
 * argument, so both fields are read when each Begin request is built. Card packs and inventory
 * expansion use a single request.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.client.command
{
	using NetworkHandler = Client.NetworkHandler;

	public class Store : ICommand
	{
		/// <summary>
		/// Passed as the second request argument to every Begin call, where the other calls pass a
		/// fixed true or false; changing it affects only Begin requests made afterwards.
		/// </summary>
		public static bool ignoreAssetBegin = false;

		/// <summary>
		/// A one-step purchase whose array result is parsed directly; provide is null on failure or
		/// when no result comes back.
		/// </summary>
		public static NetworkHandler buyCardPack(Action<NetworkHandler, List<RecentProvide>> callback, short code, string clientVersion, string channelID, int channel)
		{
			return client.request(handle => {
				List<RecentProvide> provide = null;
				if (handle.isSucceed && handle.response.result != null) {
					var jarray = (JArray)handle.response.result;
					provide = jarray.ToObject<List<RecentProvide>>();
				}
				if (callback != null) {
					callback(handle, provide);
				}
			}, true, "Store", "buyCardPack", Client.userObjectID, Client.accessToken, code, clientVersion, channelID, channel);
		}

		/// <summary>
		/// Unlike the other calls here, the result is a JSON object, converted whole into
		/// IncompleteTransactions; on failure the callback gets null.
		/// </summary>
		public static NetworkHandler getPayStatus(Action<NetworkHandler, IncompleteTransactions> callback)
		{
			return client.request(handle => {
				IncompleteTransactions transactions = null;
				if (handle.isSucceed) {
					var jobject = (JObject)handle.response.result;
					transactions = jobject.ToObject<IncompleteTransactions>();
				}
				if (callback != null) {
					callback(handle, transactions);
				}
			}, false, "Store", "getPayStatus", Client.userObjectID, Client.accessToken);
		}

		/// <summary>
		/// Appended as the final argument of each Begin request and read at the moment the request
		/// is built, so it must be set before calling a Begin method.
		/// </summary>
		public static long orderBase = 0;

		/// <summary>
		/// Turns a Check response into a status. On failure, server code -6009 gives ALREADY, -6010
		/// gives BEGIN and any other code gives FAIL, and list stays null. On success the result is
		/// COMPLETE. For example, a handle with isSucceed false and code -6010 returns BEGIN with a
		/// null list.
		/// </summary>
		public static PurchaseStatus parsePurchaseResponse(NetworkHandler handle, out List<RecentProvide> list)
		{
			list = null;
			if (!handle.isSucceed) {
				switch (handle.code) {
				case -6009:
					return PurchaseStatus.ALREADY;
				case -6010:
					return PurchaseStatus.BEGIN;
				default:
					return PurchaseStatus.FAIL;
				}
			}
			// A successful response may carry no result; the status is still COMPLETE but list
			// stays null.
			if (handle.response.result != null) {
				var jarray = (JArray)handle.response.result;
				list = jarray.ToObject<List<RecentProvide>>();
			}
			return PurchaseStatus.COMPLETE;
		}

		public static NetworkHandler isAvailableBeginnerPackage(Action<NetworkHandler, bool> callback, short beginnerStoreCode)
		{
			return client.request(handle => {
				bool result = false;
				if (handle.isSucceed) {
					// A failed request and a false answer both reach the callback as false, so
					// callers must check handle.isSucceed to tell them apart.
					result = (bool)handle.response.result;
				}
				if (callback != null) {
					callback(handle, result);
				}
			}, false, "Store", "isAvailableBeginnerPackage", Client.userObjectID, Client.accessToken, beginnerStoreCode);
		}

		public static NetworkHandler buyBeginnerPackageBegin(Action<NetworkHandler, long?> callback, short code, string clientVersion, string channelID, int channel)
		{
			return client.request(handle => {
				long? objectID = null;
				if (handle.isSucceed) {
					// The result is cast straight to long; a failed request leaves objectID null,
					// and that null is the callback's sign that no purchase object exists.
					objectID = (long)handle.response.result;
				}

				if (callback != null) {
					callback(handle, objectID);
				}
			}, ignoreAssetBegin, "Store", "buyBeginnerPackageBegin", Client.userObjectID, Client.accessToken, code, clientVersion, channelID, channel, orderBase);
		}

		/// <summary>
		/// Check calls use the fixed true flag rather than ignoreAssetBegin, and delegate all
		/// response parsing to parsePurchaseResponse, so every Check method maps codes the same
		/// way.
		/// </summary>
		public static NetworkHandler buyBeginnerPackageCheck(Action<NetworkHandler, PurchaseStatus, List<RecentProvide>> callback, long purchaseObjectID, string orderID, string clientVersion, string channelID, int channel)
		{
			return client.request(handle => {
				List<RecentProvide> list;
				PurchaseStatus result = parsePurchaseResponse(handle, out list);

				if (callback != null) {
					callback(handle, result, list);
				}
			}, true, "Store", "buyBeginnerPackageCheck", Client.userObjectID, Client.accessToken, purchaseObjectID, orderID, clientVersion, channelID, channel);
		}

		public static NetworkHandler buyStageForceClearBegin(Action<NetworkHandler, long?> callback, short code, string clientVersion, string channelID, int channel, short difficult)
		{
			// The request sends difficult right after code and ahead of clientVersion, so the
			// order on the wire differs from this method's parameter order.
			return client.request(handle => {
				long? objectID = null;
				if (handle.isSucceed) {
					objectID = (long)handle.response.result;
				}
				
				if (callback != null) {
					callback(handle, objectID);
				}
			}, ignoreAssetBegin, "Store", "buyStageForceClearBegin", Client.userObjectID, Client.accessToken, code, difficult, clientVersion, channelID, channel, orderBase);
		}

		public static NetworkHandler buyHeadphoneBegin(Action<NetworkHandler, long?> callback, short code, string clientVersion, string channelID, int channel)
		{
			return client.request(handle => {
				long? objectID = null;
				if (handle.isSucceed) {
					objectID = (long)handle.response.result;
				}
				
				if (callback != null) {
					callback(handle, objectID);
				}
			}, ignoreAssetBegin, "Store", "buyHeadphoneBegin", Client.userObjectID, Client.accessToken, code, clientVersion, channelID, channel, orderBase);
		}
		
		/// <summary>
		/// Follows the same Check pattern as buyBeginnerPackageCheck: fixed true flag, purchase ID
		/// and order ID sent first, status from parsePurchaseResponse.
		/// </summary>
		public static NetworkHandler buyHeadphoneCheck(Action<NetworkHandler, PurchaseStatus, List<RecentProvide>> callback, long purchaseObjectID, string orderID, string clientVersion, string channelID, int channel)
		{
			return client.request(handle => {
				List<RecentProvide> list;
				PurchaseStatus result = parsePurchaseResponse(handle, out list);
				
				if (callback != null) {
					callback(handle, result, list);
				}
			}, true, "Store", "buyHeadphoneCheck", Client.userObjectID, Client.accessToken, purchaseObjectID, orderID, clientVersion, channelID, channel);
		}

		public static NetworkHandler buyRhythmPointBegin(Action<NetworkHandler, long?> callback, short code, string clientVersion, string channelID, int channel)
		{
			return client.request(handle => {
				long? objectID = null;
				if (handle.isSucceed) {
					objectID = (long)handle.response.result;
				}
				
				if (callback != null) {
					callback(handle, objectID);
				}
			}, ignoreAssetBegin, "Store", "buyRhythmPointBegin", Client.userObjectID, Client.accessToken, code, clientVersion, channelID, channel, orderBase);
		}

		public static NetworkHandler buyRhythmPointCheck(Action<NetworkHandler, PurchaseStatus, List<RecentProvide>> callback, long purchaseObjectID, string orderID, string clientVersion, string channelID, int channel)
		{
			return client.request(handle => {
				List<RecentProvide> list;
				PurchaseStatus result = parsePurchaseResponse(handle, out list);
				
				if (callback != null) {
					callback(handle, result, list);
				}
			}, true, "Store", "buyRhythmPointCheck", Client.userObjectID, Client.accessToken, purchaseObjectID, orderID, clientVersion, channelID, channel);
		}

		public static NetworkHandler buyDiamondBegin(Action<NetworkHandler, long?> callback, short code, string clientVersion, string channelID, int channel)
		{
			return client.request(handle => {
				long? objectID = null;
				if (handle.isSucceed) {
					objectID = (long)handle.response.result;
				}
				
				if (callback != null) {
					callback(handle, objectID);
				}
			}, ignoreAssetBegin, "Store", "buyDiamondBegin", Client.userObjectID, Client.accessToken, code, clientVersion, channelID, channel, orderBase);
		}
		
		public static NetworkHandler buyDiamondCheck(Action<NetworkHandler, PurchaseStatus, List<RecentProvide>> callback, long purchaseObjectID, string orderID, string clientVersion, string channelID, int channel)
		{
			return client.request(handle => {
				List<RecentProvide> list;
				PurchaseStatus result = parsePurchaseResponse(handle, out list);
				
				if (callback != null) {
					callback(handle, result, list);
				}
			}, true, "Store", "buyDiamondCheck", Client.userObjectID, Client.accessToken, purchaseObjectID, orderID, clientVersion, channelID, channel);
		}

		public static NetworkHandler buySubscribeBegin(Action<NetworkHandler, long?> callback, short code, string clientVersion, string channelID, int channel)
		{
			return client.request(handle => {
				long? objectID = null;
				if (handle.isSucceed) {
					objectID = (long)handle.response.result;
				}
				
				if (callback != null) {
					callback(handle, objectID);
				}
			}, ignoreAssetBegin, "Store", "buySubscribeBegin", Client.userObjectID, Client.accessToken, code, clientVersion, channelID, channel, orderBase);
		}
		
		public static NetworkHandler buySubscribeCheck(Action<NetworkHandler, PurchaseStatus, List<RecentProvide>> callback, long purchaseObjectID, string orderID, string clientVersion, string channelID, int channel)
		{
			return client.request(handle => {
				List<RecentProvide> list;
				PurchaseStatus result = parsePurchaseResponse(handle, out list);
				
				if (callback != null) {
					callback(handle, result, list);
				}
			}, true, "Store", "buySubscribeCheck", Client.userObjectID, Client.accessToken, purchaseObjectID, orderID, clientVersion, channelID, channel);
		}

		/// <summary>
		/// A single request with no item code and no parsed result; the callback receives only the
		/// handler.
		/// </summary>
		public static NetworkHandler buyInvenExpand(Action<NetworkHandler> callback, string clientVersion, string channelID, int channel)
		{
			return client.request(handle => {
				if (callback != null) {
					callback(handle);
				}
			}, true, "Store", "buyInvenExpand", Client.userObjectID, Client.accessToken, clientVersion, channelID, channel);
		}
	}
}
