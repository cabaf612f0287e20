/*
 * Fetches league rankings and claims league rewards. Weekly calls go to "LeagueWeekly" and daily
 * calls to "LeagueDaily", each using the server method name getRank or getReward rather than the
 * C# method name. Each call sends only the credentials, deserializes a successful object result
 * into the matching model, and passes null to the optional callback on failure.
 */
using System;
using static com.quaretra.superstar.client.Client;
using com.quaretra.superstar.client.model.account;
using Newtonsoft.Json.Linq;

namespace com.quaretra.superstar.client.command
{
    /// <summary>
    /// League
    /// </summary>
    public class League : ICommand
    {
        /// <summary>
        /// 주간 리그 랭킹 얻기
        /// </summary>
        public static NetworkHandler getWeeklyRank(Action<NetworkHandler, LeagueWeekly> callback)
        {
            // getWeeklyRank maps to getRank on LeagueWeekly, so the C# name and the server name
            // differ.
            return client.request(handle => {
                LeagueWeekly leagueWeekly = null;
                if(handle.isSucceed) {
                    // The cast expects an object result; there is no separate null check as there
                    // is in Game.getMusicRanking.
                    JObject result = (JObject)handle.response.result;
                    leagueWeekly = result.ToObject<LeagueWeekly>();
                }
                if(callback != null) callback(handle, leagueWeekly);
            }, false, "LeagueWeekly", "getRank",
                 userObjectID, accessToken);
        }

        /// <summary>
        /// 데일리 리그 랭킹 얻기
        /// </summary>
        public static NetworkHandler getDailyRank(Action<NetworkHandler, LeagueDaily> callback)
        {
            // Same request shape as the weekly call, sent to LeagueDaily and deserialized into
            // LeagueDaily.
            return client.request(handle => {
                LeagueDaily leagueDaily = null;
                if(handle.isSucceed) {
                    JObject result = (JObject)handle.response.result;
                    leagueDaily = result.ToObject<LeagueDaily>();
                }
                if(callback != null) callback(handle, leagueDaily);
            }, false, "LeagueDaily", "getRank",
                 userObjectID, accessToken);
        }

        /// <summary>
        /// 주간 리그 랭킹 보상 받기 
        /// </summary>
        public static NetworkHandler getWeeklyReward(Action<NetworkHandler, LeagueWeeklyReward> callback)
        {
            // Claiming a reward uses the same credentials-only request as reading a rank. The
            // callback receives the parsed reward object, or null on failure.
            return client.request(handle => {
                LeagueWeeklyReward leagueWeeklyReward = null;
                if(handle.isSucceed) {
                    JObject result = (JObject)handle.response.result;
                    leagueWeeklyReward = result.ToObject<LeagueWeeklyReward>();
                }
                if(callback != null) callback(handle, leagueWeeklyReward);
            }, false, "LeagueWeekly", "getReward",
                 userObjectID, accessToken);
        }

        /// <summary>
        /// 데일리 리그 랭킹 보상 받기
        /// </summary>
        public static NetworkHandler getDailyReward(Action<NetworkHandler, LeagueDailyReward> callback)
        {
            // The daily reward is claimed through getReward on LeagueDaily and parsed into
            // LeagueDailyReward.
            return client.request(handle => {
                LeagueDailyReward leagueDailyReward = null;
                if(handle.isSucceed) {
                    JObject result = (JObject)handle.response.result;
                    leagueDailyReward = result.ToObject<LeagueDailyReward>();
                }
                if(callback != null) callback(handle, leagueDailyReward);
            }, false, "LeagueDaily", "getReward",
                 userObjectID, accessToken);
        }
    }
}
