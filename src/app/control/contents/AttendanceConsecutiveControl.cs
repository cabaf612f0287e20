using System;
using System.Collections.Generic;
using AttendanceConsecutiveData = com.quaretra.superstar.client.model.asset.AttendanceConsecutiveData;
using AttendanceConsecutiveStorage = com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.AttendanceConsecutiveData>;

namespace com.quaretra.superstar.app.control.contents {
    /// <summary>
    /// 연속 출석 완수 보상 처리
    /// </summary>
    public class AttendanceConsecutiveControl {
        /// <summary>
        /// 클래스명
        /// </summary>
        private const String CLASSNAME = "AttendanceConsecutiveControl";

        /// <summary>
        /// AttendanceConsecutive Information
        /// </summary>
        public AttendanceConsecutiveControl() {
        }

        /// <summary>
        /// 연속 출석 정보
        /// </summary>
        public static Dictionary<Int16, Data> Map { get; private set; }

        /// <summary>
        /// 오픈 상태
        /// </summary>
        public static bool IsOpened { get; private set; }

        /// <summary>
        /// 연속 출석 정보 초기화
        /// </summary>
        public static void Open() {
            // Close first, so Open can be called again to reload from storage.
            Close();

            // Set before the map is filled; a duplicate key in Add below throws and leaves the map
            // open but partly filled.
            IsOpened = true;

            // 테이블 크기만큼 사전 확보
            int count = AttendanceConsecutiveStorage.Count;
            Map = new Dictionary<Int16, Data>(count);

            // Keys come from storage, so Map has the same keys as AttendanceConsecutiveStorage.
            foreach(var keyValue in AttendanceConsecutiveStorage.KeyValues) {
                var attend = new AttendanceConsecutiveControl.Data(keyValue.Value);
                Map.Add(keyValue.Key, attend);
            }
        }

        /// <summary>
        /// 연속 출석 정보 찾기
        /// </summary>
        public static Data Find(Int16 code) {
            Data attend;
            // Null when closed or when the code is missing.
            return (IsOpened && Map.TryGetValue(code, out attend)) ? attend : null;
        }

        /// <summary>
        /// 연속 출석 정보 정리
        /// </summary>
        public static void Close() {
            if(true == IsOpened) {
                IsOpened = false;
                Map = null;
            }
        }

        /// <summary>
        /// 연속 출석 정보
        /// </summary>
        public class Data {
            private AttendanceConsecutiveData Raw;

            public Data(AttendanceConsecutiveData raw) {
                Raw = raw;
                // The reward is kept only if icon type, icon and quantity are all present.
                var item = new PackageItem(raw.iconType, raw.icon, raw.quantity);
                if(true == item.IsValid) {
                    Item = item;
                }
            }

            /// <summary>
            /// 연속 출석 정보 ID
            /// </summary>
            public Int16 Code { get { return Raw.code; } }
            /// <summary>
            /// 연속 출석 월
            /// </summary>
            public Int16 Months { get { return Raw.months; } }
            /// <summary>
            /// 연속 출석 일
            /// </summary>
            public Int16 Consecutive { get { return Raw.consecutive; } }
            /// <summary>
            /// Null when the reward row is incomplete; callers must check before use.
            /// </summary>
            public PackageItem Item { get; private set; }
        }
    }
} // com.quaretra.superstar.app.control.contents
