/*
 * Wraps the post-box server calls. Each call sends the current user ID and access token through
 * client.request, then hands the NetworkHandler to an optional callback, along with any parsed
 * result. The two attachment calls turn a JSON array result into a RecentProvide list. The
 * message-list call first loads the received messages into Storage and only then invokes the
 * callback.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.client.command
{
	using NetworkHandler = Client.NetworkHandler;

	public class PostBox : ICommand
	{
		public static NetworkHandler takeAttachment(Action<NetworkHandler, List<RecentProvide>> callback, long messageObjectID)
		{
			return client.request(handle => {
				List<RecentProvide> provide = null;
				// provide stays null when the request failed or the server sent no result, so
				// callbacks must accept a null list.
				if (handle.isSucceed && handle.response.result != null) {
					var jarray = (JArray)handle.response.result;
					provide = jarray.ToObject<List<RecentProvide>>();
				}
				if (callback != null) {
					callback(handle, provide);
				}
			}, false, "PostBox", "takeAttachment", Client.userObjectID, Client.accessToken, messageObjectID);
		}

		/// <summary>
		/// Same parsing as takeAttachment, but no message ID is sent, so the request covers every
		/// message.
		/// </summary>
		public static NetworkHandler takeAttachmentAll(Action<NetworkHandler, List<RecentProvide>> callback)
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
			}, false, "PostBox", "takeAttachmentAll", Client.userObjectID, Client.accessToken);
		}

		public static NetworkHandler delete(Action<NetworkHandler> callback, long messageObjectID)
		{
			return client.request(handle => {
				if (callback != null) {
					callback(handle);
				}
			}, false, "PostBox", "delete", Client.userObjectID, Client.accessToken, messageObjectID);
		}

		public static NetworkHandler pullNoticeMessage(Action<NetworkHandler> callback)
		{
			return client.request(handle => {
				if (callback != null) {
					callback(handle);
				}
			}, false, "PostBox", "pullNoticeMessage", Client.userObjectID, Client.accessToken);
		}

		public static NetworkHandler getMessageList(Action<NetworkHandler> callback)
		{
			return client.request(handle => {
				// Only success is checked here; the result is cast to JArray without a null test.
				if (handle.isSucceed) {
					var jarray = (JArray)handle.response.result;
					// Messages are loaded into Storage, keyed by each message's objectID, before
					// the callback runs, so the callback can read them.
					Storage<long, Message>.Open(jarray.ToObject<Message[]>(), v => v.objectID, "Storage");
				}
				if (callback != null) {
					callback(handle);
				}
			}, false, "PostBox", "getMessageList", Client.userObjectID, Client.accessToken);
		}
	}
}
