/*
 * Exposes the server's fandom calls as static methods. Each method passes userObjectID and
 * accessToken from Client, then its own arguments, to client.request, with "Fandom" and the
 * method's own name as the two strings that name the call, and returns the NetworkHandler it gets
 * back. When a reply arrives, the lambda runs. On success it casts handle.response.result to a
 * JObject or JArray and deserializes it with Json.NET into model types; on failure those values
 * stay null. It then calls the caller's callback, if one was given. The private response classes
 * at the end give the shape of the object results for create, getInfomation and getMyFandom.
 */
using System;
using System.Collections.Generic;
using static com.quaretra.superstar.client.Client;
using com.quaretra.superstar.client.model;
using com.quaretra.superstar.client.model.account;
using Newtonsoft.Json.Linq;

namespace com.quaretra.superstar.client.command
{
    /// <summary>
    /// Fandom
    /// </summary>
    public class Fandom : ICommand
    {
        /// <summary>
        /// Create
        /// </summary>
        public static NetworkHandler create(Action<NetworkHandler, FandomGroup, FandomMember> callback, string name, short groupID, string clientVersion, string channelID, int channel)
        {
            // After the credentials, the request sends name and groupID, then clientVersion,
            // channelID and channel, which is the same trio that donate, cheer and buy send. A
            // successful object result is read through CreateResponse, so one callback receives
            // both the new group and the caller's member record.
            return client.request(handle => {
                // These null defaults are what the callback receives whenever the request fails.
                FandomGroup fandomGroup = null;
                FandomMember fandomMember = null;
                if(handle.isSucceed) {
                    // Only a successful handle is parsed, and the cast expects the result to be a
                    // JSON object with group and member properties.
                    JObject result = (JObject)handle.response.result;
                    CreateResponse response = result.ToObject<CreateResponse>();
                    fandomGroup = response.group;
                    fandomMember = response.member;
                }
                // The callback is optional. When it is null, the request is still sent and the
                // handler is still returned.
                if(callback != null) callback(handle, fandomGroup, fandomMember);
            }, false, "Fandom", "create",
                 userObjectID, accessToken, name, groupID, clientVersion, channelID, channel);
        }

        /// <summary>
        /// IsAvailableName
        /// </summary>
        public static NetworkHandler isAvailableName(Action<NetworkHandler> callback, string name)
        {
            // No result is parsed here, so the caller has to read the answer about the name from
            // the handle itself.
            return client.request(handle => {
                if(callback != null) callback(handle);
            }, false, "Fandom", "isAvailableName",
                 userObjectID, accessToken, name);
        }

        /// <summary>
        /// ChangeMaster
        /// </summary>
        public static NetworkHandler changeMaster(Action<NetworkHandler> callback, long myFandomMemberObjectID, long appointFandomMemberObjectID)
        {
            // After the credentials, the caller's own member ID goes first and the appointed
            // member's ID goes second.
            return client.request(handle => {
                if(callback != null) callback(handle);
            }, false, "Fandom", "changeMaster",
                 userObjectID, accessToken, myFandomMemberObjectID, appointFandomMemberObjectID);
        }

        /// <summary>
        /// AppointStaff
        /// </summary>
        public static NetworkHandler appointStaff(Action<NetworkHandler> callback, long appointFandomMemberObjectID)
        {
            // Unlike changeMaster, dismissalStaff and ban, this request sends no
            // myFandomMemberObjectID, only the target member's ID.
            return client.request(handle => {
                if(callback != null) callback(handle);
            }, false, "Fandom", "appointStaff",
                 userObjectID, accessToken, appointFandomMemberObjectID);
        }

        /// <summary>
        /// DismissalStaff
        /// </summary>
        public static NetworkHandler dismissalStaff(Action<NetworkHandler> callback, long myFandomMemberObjectID, long dismissalFandomMemberObjectID)
        {
            // The caller's member ID is followed by the member being dismissed. The callback
            // receives only the handle.
            return client.request(handle => {
                if(callback != null) callback(handle);
            }, false, "Fandom", "dismissalStaff",
                 userObjectID, accessToken, myFandomMemberObjectID, dismissalFandomMemberObjectID);
        }

        /// <summary>
        /// GetList
        /// </summary>
        public static NetworkHandler getList(Action<NetworkHandler, List<FandomGroup>> callback, int page, short groupID)
        {
            // Results come one page at a time, selected by page, and are filtered by groupID. A
            // successful result is deserialized as an array into a list of FandomGroup.
            return client.request(handle => {
                List<FandomGroup> fandomGroups = null;
                if(handle.isSucceed) {
                    // The cast expects an array; unlike buy, there is no separate check for a null
                    // result here.
                    JArray list = (JArray)handle.response.result;
                    fandomGroups = list.ToObject<List<FandomGroup>>();
                }
                if(callback != null) callback(handle, fandomGroups);
            }, false, "Fandom", "getList",
                 userObjectID, accessToken, page, groupID);
        }

        /// <summary>
        /// Search
        /// </summary>
        public static NetworkHandler search(Action<NetworkHandler, List<FandomGroup>> callback, int page, short groupID, string keyword)
        {
            // Same parsing as getList, with the keyword sent as the last argument after page and
            // groupID.
            return client.request(handle => {
                List<FandomGroup> fandomGroups = null;
                if(handle.isSucceed) {
                    JArray list = (JArray)handle.response.result;
                    fandomGroups = list.ToObject<List<FandomGroup>>();
                }
                if(callback != null) callback(handle, fandomGroups);
            }, false, "Fandom", "search",
                 userObjectID, accessToken, page, groupID, keyword);
        }

        /// <summary>
        /// GetInfomation
        /// </summary>
        public static NetworkHandler getInfomation(Action<NetworkHandler, FandomGroup, List<FandomMember>> callback, long fandomObjectID)
        {
            // One fandomObjectID returns both the group and its members. GetInfomationResponse
            // splits the object into group and memberList for the two callback arguments.
            return client.request(handle => {
                FandomGroup fandomGroup = null;
                List<FandomMember> fandomMembers = null;
                if(handle.isSucceed) {
                    JObject result = (JObject)handle.response.result;
                    GetInfomationResponse response = result.ToObject<GetInfomationResponse>();
                    fandomGroup = response.group;
                    fandomMembers = response.memberList;
                }
                if(callback != null) callback(handle, fandomGroup, fandomMembers);
            }, false, "Fandom", "getInfomation",
                 userObjectID, accessToken, fandomObjectID);
        }

        /// <summary>
        /// GetMyFandom
        /// </summary>
        public static NetworkHandler getMyFandom(Action<NetworkHandler, FandomMember> callback)
        {
            // Only the credentials are sent. Of the deserialized GetMyFandomResponse, the callback
            // receives just the member field.
            return client.request(handle => {
                FandomMember fandomMember = null;
                if(handle.isSucceed) {
                    JObject result = (JObject)handle.response.result;
                    GetMyFandomResponse response = result.ToObject<GetMyFandomResponse>();
                    fandomMember = response.member;
                }
                if(callback != null) callback(handle, fandomMember);
            }, false, "Fandom", "getMyFandom",
                 userObjectID, accessToken);
        }

        /// <summary>
        /// ModifyMessage
        /// </summary>
        public static NetworkHandler modifyMessage(Action<NetworkHandler> callback, long myFandomMemberObjectID, long fandomObjectID, string message)
        {
            // After the credentials, the arguments go in this order: the caller's member ID, the
            // fandom ID, then the new message text.
            return client.request(handle => {
                if(callback != null) callback(handle);
            }, false, "Fandom", "modifyMessage",
                 userObjectID, accessToken, myFandomMemberObjectID, fandomObjectID, message);
        }

        /// <summary>
        /// GetJoinQueueList
        /// </summary>
        public static NetworkHandler getJoinQueueList(Action<NetworkHandler, List<FandomJoinQueue>> callback, long fandomObjectID)
        {
            // The queue entries for the given fandomObjectID are deserialized from an array into
            // FandomJoinQueue objects.
            return client.request(handle => {
                List<FandomJoinQueue> fandomJoinQueues = null;
                if(handle.isSucceed) {
                    JArray list = (JArray)handle.response.result;
                    fandomJoinQueues = list.ToObject<List<FandomJoinQueue>>();
                }
                if(callback != null) callback(handle, fandomJoinQueues);
            }, false, "Fandom", "getJoinQueueList",
                 userObjectID, accessToken, fandomObjectID);
        }

        /// <summary>
        /// GetMyJoinQueueList
        /// </summary>
        public static NetworkHandler getMyJoinQueueList(Action<NetworkHandler, List<MyJoinQueue>> callback)
        {
            // No ID beyond the credentials is sent, so the server picks the entries by the calling
            // user. The array becomes a list of MyJoinQueue.
            return client.request(handle => {
                List<MyJoinQueue> myJoinQueues = null;
                if(handle.isSucceed) {
                    JArray list = (JArray)handle.response.result;
                    myJoinQueues = list.ToObject<List<MyJoinQueue>>();
                }
                if(callback != null) callback(handle, myJoinQueues);
            }, false, "Fandom", "getMyJoinQueueList",
                 userObjectID, accessToken);
        }

        /// <summary>
        /// Join
        /// </summary>
        public static NetworkHandler join(Action<NetworkHandler> callback, long fandomObjectID)
        {
            // Only the target fandomObjectID follows the credentials. No member ID is sent,
            // because the caller has no member record in that fandom yet.
            return client.request(handle => {
                if(callback != null) callback(handle);
            }, false, "Fandom", "join",
                 userObjectID, accessToken, fandomObjectID);
        }

        /// <summary>
        /// AcceptJoin
        /// </summary>
        public static NetworkHandler acceptJoin(Action<NetworkHandler> callback, long myFandomMemberObjectID, long acceptJoinUserObjectID, long fandomObjectID)
        {
            // Acceptance names the applicant by user object ID plus fandomObjectID, whereas
            // deniedJoin names a queue entry by its own object ID. A caller must therefore take
            // different fields from a queue entry for each of the two calls.
            return client.request(handle => {
                if(callback != null) callback(handle);
            }, false, "Fandom", "acceptJoin",
                 userObjectID, accessToken, myFandomMemberObjectID, acceptJoinUserObjectID, fandomObjectID);
        }

        /// <summary>
        /// DeniedJoin
        /// </summary>
        public static NetworkHandler deniedJoin(Action<NetworkHandler> callback, long myFandomMemberObjectID, long deniedJoinQueueObjectID)
        {
            // Denial needs only the caller's member ID and the queue entry's object ID, with no
            // fandom ID.
            return client.request(handle => {
                if(callback != null) callback(handle);
            }, false, "Fandom", "deniedJoin",
                 userObjectID, accessToken, myFandomMemberObjectID, deniedJoinQueueObjectID);
        }

        /// <summary>
        /// Leave
        /// </summary>
        public static NetworkHandler leave(Action<NetworkHandler> callback, long myFandomMemberObjectID)
        {
            // Only the caller's own member ID is sent. The result is reported only through the
            // handle.
            return client.request(handle => {
                if(callback != null) callback(handle);
            }, false, "Fandom", "leave",
                 userObjectID, accessToken, myFandomMemberObjectID);
        }

        /// <summary>
        /// Ban
        /// </summary>
        public static NetworkHandler ban(Action<NetworkHandler> callback, long myFandomMemberObjectID, long banFandomMemberObjectID)
        {
            // The caller's member ID comes first and the banned member's ID second, the same order
            // as changeMaster and dismissalStaff.
            return client.request(handle => {
                if(callback != null) callback(handle);
            }, false, "Fandom", "ban",
                 userObjectID, accessToken, myFandomMemberObjectID, banFandomMemberObjectID);
        }

        /// <summary>
        /// Donate
        /// </summary>
        public static NetworkHandler donate(Action<NetworkHandler> callback, long myFandomMemberObjectID, short fandomDonateDataID, string clientVersion, string channelID, int channel)
        {
            // Donate and cheer have the same argument shape: member ID, a short data ID, and the
            // clientVersion, channelID and channel trio.
            return client.request(handle => {
                if(callback != null) callback(handle);
            }, false, "Fandom", "donate",
                 userObjectID, accessToken, myFandomMemberObjectID, fandomDonateDataID, clientVersion, channelID, channel);
        }

        /// <summary>
        /// Cheer
        /// </summary>
        public static NetworkHandler cheer(Action<NetworkHandler> callback, long myFandomMemberObjectID, short fandomCheerDataID, string clientVersion, string channelID, int channel)
        {
            // Same arguments as donate, except that the data ID is a fandomCheerDataID.
            return client.request(handle => {
                if(callback != null) callback(handle);
            }, false, "Fandom", "cheer",
                 userObjectID, accessToken, myFandomMemberObjectID, fandomCheerDataID, clientVersion, channelID, channel);
        }

        /// <summary>
        /// Buy
        /// </summary>
        public static NetworkHandler buy(Action<NetworkHandler, List<RecentProvide>> callback, short fandomStoreDataID, string clientVersion, string channelID, int channel)
        {
            // No member ID is sent, only the store data ID and the version and channel trio.
            return client.request(handle => {
                List<RecentProvide> recentProvides = null;
                // This method also checks the result for null, so a successful call whose result
                // is null reaches the callback with a null list.
                if(handle.isSucceed && handle.response.result != null) {
                    JArray list = (JArray)handle.response.result;
                    recentProvides = list.ToObject<List<RecentProvide>>();
                }
                if(callback != null) callback(handle, recentProvides);
            }, false, "Fandom", "buy",
                 userObjectID, accessToken, fandomStoreDataID, clientVersion, channelID, channel);
        }

        /// <summary>
        /// Json.NET fills these fields by matching the names of the result object's properties,
        /// group and member.
        /// </summary>
        private class CreateResponse
        {
            /// <summary>
            /// 팬덤 정보
            /// </summary>
            public FandomGroup group;
            /// <summary>
            /// 멤버 정보
            /// </summary>
            public FandomMember member;
        }

        /// <summary>
        /// Json.NET maps the object's group and memberList properties onto this type for
        /// getInfomation.
        /// </summary>
        private class GetInfomationResponse
        {
            /// <summary>
            /// 팬덤 정보
            /// </summary>
            public FandomGroup group;
            /// <summary>
            /// 멤버 리스트
            /// </summary>
            public List<FandomMember> memberList;
        }

        /// <summary>
        /// Holds the object result of getMyFandom; only member is read from it after
        /// deserialization.
        /// </summary>
        private class GetMyFandomResponse
        {
            /// <summary>
            /// 멤버 정보
            /// </summary>
            public FandomMember member;
            /// <summary>
            /// 포인트 정보
            /// </summary>
            public FandomPointState state;
        }
    }
}
