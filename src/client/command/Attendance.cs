/*
 * Sends attendance-board calls through the shared client. Each call passes userObjectID first and
 * accessToken last, with the month and day values in between. getAttendanceInfo deserializes the
 * result object into an AttendanceInfo, while checkAttendance and requestReplenishment report only
 * the handle, so callers read success from it.
 */
using System;
using static com.quaretra.superstar.client.Client;
using com.quaretra.superstar.client.model.account;
using Newtonsoft.Json.Linq;

namespace com.quaretra.superstar.client.command
{
    /// <summary>
    /// 출석체크 게시판
    /// 
    /// 일일 출석부.
    /// </summary>
    public class Attendance : ICommand
    {
        #region Static methods

        /// <summary>
        /// 출석 체크 IncreaseStep정보
        /// </summary>
        /// <param name="months">20150705 형식의 년월</param>
        /// <param name="days">첫 출석일에 기반한 몇일 차 출석연차 상황</param>
        public static NetworkHandler getAttendanceInfo(Action<NetworkHandler, AttendanceInfo> callback, int months, int days)
        {
            // Here accessToken is sent last, after months and days, whereas the Account calls send
            // it second. On failure the callback receives a null AttendanceInfo.
            return client.request(
                handle =>
                {
                    AttendanceInfo attendanceInfo = null;
                    if (handle.isSucceed)
                    {
                        var resp = (JObject)handle.response.result;
                        attendanceInfo = resp.ToObject<AttendanceInfo>();
                    }

                    if (callback != null)
                        callback(handle, attendanceInfo);
                },
                false,
                "Attendance", "getAttendanceInfo", userObjectID, months, days, accessToken);
        }

        public static NetworkHandler checkAttendance(Action<NetworkHandler> callback, int months, int days)
        {
            return client.request(
                handle =>
                {
                    if (callback != null)
                        callback(handle);
                },
                false,
                "Attendance", "checkAttendance", userObjectID, months, days, accessToken);
        }

        /// <summary>
        /// The arguments go out in this order: userObjectID, months, days, checkingDay,
        /// clientVersion, channelID, channel and finally the token. The server reads them by
        /// position, so the order matters.
        /// </summary>
        public static NetworkHandler requestReplenishment(Action<NetworkHandler> callback, 
            string clientVersion, string channelID, int channel, int months, int days, int checkingDay)
        {
            return client.request(
                handle =>
                {
                    if (callback != null)
                        callback(handle);
                },
                false,
                "Attendance", "requestReplenishment", userObjectID, months, days, checkingDay, clientVersion, channelID, channel, accessToken);
        }

        #endregion
    }
}
