/*
 * Sends coupon, event-reward and event-status requests for the current user, each with true as the
 * request's second argument. Array results are converted into RecentProvide or EventStatus lists
 * for an optional callback.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using com.quaretra.superstar.client.model.account;

namespace com.quaretra.superstar.client.command
{
	using NetworkHandler = Client.NetworkHandler;

	public class Promotion : ICommand
	{
		/// <summary>
		/// The coupon number is sent as given, and the callback receives only the handler.
		/// </summary>
		public static NetworkHandler useCoupon(Action<NetworkHandler> callback, string number)
		{
			return client.request(handle => {
				if (callback != null) {
					callback(handle);
				}
			}, true, "Promotion", "useCoupon", Client.userObjectID, Client.accessToken, number);
		}

		public static NetworkHandler getReward(Action<NetworkHandler, List<RecentProvide>> callback, short eventID, short step)
		{
			return client.request(handle => {
				List<RecentProvide> provide = null;
				// Only success is checked before the JArray cast; when the request fails, the list
				// passed to the callback is null.
				if (handle.isSucceed) {
					var jarray = (JArray)handle.response.result;
					provide = jarray.ToObject<List<RecentProvide>>();
				}
				if (callback != null) {
					callback(handle, provide);
				}
			}, true, "Promotion", "getReward", Client.userObjectID, Client.accessToken, eventID, step);
		}

		/// <summary>
		/// The language and channel arguments are sent after the token; on failure the callback
		/// receives a null status list.
		/// </summary>
		public static NetworkHandler getStatus(Action<NetworkHandler, List<EventStatus>> callback, short language, int channel)
		{
			return client.request(handle => {
				List<EventStatus> statuses = null;
				if (handle.isSucceed) {
					var jarray = (JArray)handle.response.result;
					statuses = jarray.ToObject<List<EventStatus>>();
				}
				if (callback != null) {
					callback(handle, statuses);
				}
			}, true, "Promotion", "getStatus", Client.userObjectID, Client.accessToken, language, channel);
		}
	}
}
