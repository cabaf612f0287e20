/*
 * Sends game-progress requests through client.request, with "Game" and the method name as the call
 * names and userObjectID and accessToken in front of the arguments, and hands the parsed results
 * to optional callbacks. stageStart and stageComplete share Client.sessionID. A successful
 * stageStart stores the ID from its result, and stageComplete sends whatever Client.sessionID
 * holds at call time, so a stage must be started successfully before its completion is reported.
 * getStageStatus writes its records into Storage instead of passing them to the callback.
 * stageForceClear leaves parsing to Store.parsePurchaseResponse.
 */
using System;
using System.Collections.Generic;
using static com.quaretra.superstar.client.Client;
using com.quaretra.superstar.client.model;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using Newtonsoft.Json.Linq;

namespace com.quaretra.superstar.client.command
{
    /// <summary>
    /// Game
    /// </summary>
    public class Game : ICommand
    {
        /// <summary>
        /// 스테이지 시작
        /// </summary>
        public static NetworkHandler stageStart(Action<NetworkHandler, short> callback, string clientVersion, string channelID, int channel, short chapterCode, short musicCode, short difficult)
        {
            // The stage codes are sent before the clientVersion, channelID and channel trio, which
            // is the reverse of the parameter order.
            return client.request(handle => {
                short bundle = 0;
                if(handle.isSucceed) {
                    // The result is cast to long and then narrowed to int. In an unchecked context
                    // only the low 32 bits are kept, so 4294967297 becomes 1.
                    int result = (int)((long)handle.response.result);
                    Client.sessionID = result;
                }
                // bundle stays 0 in every case. Callers get the new session only through
                // Client.sessionID.
                if(callback != null) callback(handle, bundle);
            }, false, "Game", "stageStart",
                 userObjectID, accessToken, chapterCode, musicCode, difficult, clientVersion, channelID, channel);
        }

        /// <summary>
        /// 스테이지 종료
        /// </summary>
        public static NetworkHandler stageComplete(Action<NetworkHandler, List<RecentProvide>> callback, int score, short miss, short good, short perfect, short sPerfect, short combo, long leaderCardObjectID)
        {
            // Client.sessionID is read when this argument list is built, not when the reply
            // arrives. Calling this before stageStart has succeeded sends whatever ID was stored
            // last.
            return client.request(handle => {
                List<RecentProvide> recentProvides = null;
                // The result is checked for null before the cast, so a successful call with a null
                // result passes a null list to the callback.
                if(handle.isSucceed && handle.response.result != null) {
                    JArray list = (JArray)handle.response.result;
                    recentProvides = list.ToObject<List<RecentProvide>>();
                }
                if(callback != null) callback(handle, recentProvides);
            }, true, "Game", "stageComplete",
                 userObjectID, accessToken, Client.sessionID, score, miss, good, perfect, sPerfect, combo, leaderCardObjectID);
        }

        /// <summary>
        /// 스테이지 강제 해금
        /// </summary>
        public static NetworkHandler stageForceUnlock(Action<NetworkHandler> callback, string clientVersion, string channelID, int channel, short musicCode)
        {
            // The music code goes before the version and channel trio. Only the handle is returned
            // to the callback.
            return client.request(handle => {
                if(callback != null) callback(handle);
            }, true, "Game", "stageForceUnlock",
                 userObjectID, accessToken, musicCode, clientVersion, channelID, channel);
        }

        /// <summary>
        /// Stage force clear
        /// </summary>
        public static NetworkHandler stageForceClear(Action<NetworkHandler, PurchaseStatus, List<RecentProvide>> callback, long purchaseObjectID, string orderID, string clientVersion, string channelID, int channel)
        {
            // Store.parsePurchaseResponse returns both the status and the provide list, and they
            // are passed on whether or not the request succeeded. The returned handler has
            // setTimer(60, -1) applied before it goes back to the caller.
            return client.request(handle => {
                List<RecentProvide> recentProvides;
                PurchaseStatus status = Store.parsePurchaseResponse(handle, out recentProvides);
                if(callback != null) callback(handle, status, recentProvides);
            }, true, "Game", "stageForceClear",
                 userObjectID, accessToken, purchaseObjectID, orderID, clientVersion, channelID, channel).setTimer(60, -1);
        }

        /// <summary>
        /// 튜토리얼 스텝 완료
        /// </summary>
        public static NetworkHandler tutorialStepComplete(Action<NetworkHandler> callback, short step)
        {
            // Only the step number follows the credentials. The callback receives just the handle.
            return client.request(handle => {
                if(callback != null) callback(handle);
            }, false, "Game", "tutorialStepComplete",
                 userObjectID, accessToken, step);
        }

        /// <summary>
        /// 음악 랭킹
        /// </summary>
        public static NetworkHandler getMusicRanking(Action<NetworkHandler, MusicRank> callback, short musicCode)
        {
            // A successful call with a null result leaves musicRank null instead of attempting the
            // cast.
            return client.request(handle => {
                MusicRank musicRank = null;
                if(handle.isSucceed && handle.response.result != null) {
                    JObject result = (JObject)handle.response.result;
                    musicRank = result.ToObject<MusicRank>();
                }
                if(callback != null) callback(handle, musicRank);
            }, false, "Game", "getMusicRanking",
                 userObjectID, accessToken, musicCode);
        }

        /// <summary>
        /// 챕터 오픈 보상
        /// </summary>
        public static NetworkHandler chapterOpenReward(Action<NetworkHandler, List<RecentProvide>> callback, short chapterCode)
        {
            // The rewards for the given chapter arrive as an array of RecentProvide. A null result
            // yields a null list.
            return client.request(handle => {
                List<RecentProvide> recentProvides = null;
                if(handle.isSucceed && handle.response.result != null) {
                    JArray list = (JArray)handle.response.result;
                    recentProvides = list.ToObject<List<RecentProvide>>();
                }
                if(callback != null) callback(handle, recentProvides);
            }, false, "Game", "chapterOpenReward",
                 userObjectID, accessToken, chapterCode);
        }

        /// <summary>
        /// 클리어한 스테이지 기록 얻기
        /// </summary>
        public static NetworkHandler getStageStatus(Action<NetworkHandler> callback)
        {
            // The callback receives only the handle. The stage records themselves are reachable
            // afterwards through Storage, not through callback arguments.
            return client.request(handle => {
                if(handle.isSucceed) {
                    JArray list = (JArray)handle.response.result;
                    // The records are opened in Storage<short, Record> using each record's musicID
                    // as its key, so this has finished before the callback below runs.
                    Storage<short, Record>.Open(list.ToObject<Record[]>(), (v) => v.musicID, "Storage");
                }
                if(callback != null) callback(handle);
            }, false, "Game", "getStageStatus",
                 userObjectID, accessToken);
        }

        /// <summary>
        /// 챕터 오픈 보상 받은 것인지에 대한 정적값 가져옴
        /// </summary>
        public static NetworkHandler getChapterRewardStatus(Action<NetworkHandler, short[]> callback)
        {
            // A successful result is read as an array of shorts. On failure the callback gets
            // null.
            return client.request(handle => {
                short[] bundle = null;
                if(handle.isSucceed) {
                    JArray list = (JArray)handle.response.result;
                    bundle = list.ToObject<short[]>();
                }
                if(callback != null) callback(handle, bundle);
            }, false, "Game", "getChapterRewardStatus",
                 userObjectID, accessToken);
        }

        /// <summary>
        /// 데일리 미션 보상
        /// </summary>
        public static NetworkHandler getMissionReward(Action<NetworkHandler, List<RecentProvide>> callback, short missionDailyID)
        {
            // The reward for one missionDailyID arrives as an array of RecentProvide. A null
            // result gives a null list.
            return client.request(handle => {
                List<RecentProvide> recentProvides = null;
                if(handle.isSucceed && handle.response.result != null) {
                    JArray list = (JArray)handle.response.result;
                    recentProvides = list.ToObject<List<RecentProvide>>();
                }
                if(callback != null) callback(handle, recentProvides);
            }, false, "Game", "getMissionReward",
                 userObjectID, accessToken, missionDailyID);
        }

        /// <summary>
        /// Gets the Mission Status.
        /// </summary>
        /// <param name="callback"> callback</param>
        public static NetworkHandler getMissionStatus(Action<NetworkHandler, MissionDaliyStatus[]> callback)
        {
            // The statuses arrive as an array, deserialized straight into a MissionDaliyStatus
            // array rather than a list.
            return client.request(handle => {
                MissionDaliyStatus[] statusBundle = null;
                if(handle.isSucceed) {
                    JArray list = (JArray)handle.response.result;
                    statusBundle = list.ToObject<MissionDaliyStatus[]>();
                }
                if(callback != null) callback(handle, statusBundle);
            }, false, "Game", "getMissionStatus",
                 userObjectID, accessToken);
        }
    }
}
