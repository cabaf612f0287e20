/*
 * Wraps a server subscription record, exposes its type and its start and end times as DateTime,
 * and picks a live subscription of a given type from a list.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client;

namespace com.quaretra.superstar.app.control.contents {
    /// <summary>
    /// 만료 시간 처리
    /// </summary>
    public class UserSubscribe {
        /// <summary>
        /// UserSubscribe Information 
        /// </summary>
        public UserSubscribe(Subscribe raw) {
            Raw = raw;
        }

        /// <summary>
        /// Subscribe
        /// </summary>
        public Subscribe Raw { get; private set; }
        /// <summary>
        /// 정액제 종류
        /// </summary>
        public SubscribeType Type { get { return Raw.type; } } 
        /// <summary>
        /// 시작 시간
        /// </summary>
        public DateTime ActivedTime { get { return Raw.activedAt.MsToDateTime(); } } 
        /// <summary>
        /// 만료 시간
        /// </summary>
        public DateTime ExpiredTime {
            get {
                // The expiry is moved one minute (60000 ms) earlier, so an expiredAt of 1,000,000
                // ms is reported as 940,000 ms.
                return (Raw.expiredAt - 60000L).MsToDateTime();
            }
        } 

        /// <summary>
        /// 유저 Subscribe 찾기
        /// </summary>
        public static UserSubscribe FindSubscribe(List<UserSubscribe> list, SubscribeType type, DateTime now) {
            // Only the first entry of the requested type is examined. If that entry has expired,
            // it is removed from the caller's list and null is returned without looking further.
            foreach(var subscribe in list) {
                if(subscribe.Type == type) {
                    if(now < subscribe.ExpiredTime) {
                        return subscribe;
                    }
                    else {
                        list.Remove(subscribe);
                        // The method must return right after Remove, because continuing a foreach
                        // over a modified List would throw InvalidOperationException.
                        return null;
                    }
                }
            }
            return null;
        }
    }
} // com.quaretra.superstar.app.control.contents
