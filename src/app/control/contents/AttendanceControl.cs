/*
 * Builds an attendance reward table from the attendance storage and serves lookups by code, with
 * the same Open, Find and Close lifecycle as the other content tables. Each Data gathers up to
 * five reward slots into PackageItem objects, keeping only slots that have a type, an icon and a
 * quantity. It also derives a header icon for the whole entry: the single reward itself when there
 * is exactly one, or an icon chosen by the record's header type when there are several.
 * GiftBoxCode is static and is read while entries are built, so it must be set before Open.
 */
using System;
using System.Collections.Generic;
using IconType = com.quaretra.superstar.client.model.type.IconType;
using AttendanceData = com.quaretra.superstar.client.model.asset.AttendanceData;
using AttendanceEventType = com.quaretra.superstar.client.model.type.AttendanceEventType;
using AttendanceStorage = com.quaretra.superstar.client.storage.Storage<short, com.quaretra.superstar.client.model.asset.AttendanceData>;

namespace com.quaretra.superstar.app.control.contents {
    /// <summary>
    /// 출석 처리
    /// </summary>
    public class AttendanceControl {
        /// <summary>
        /// 클래스명
        /// </summary>
        private const String CLASSNAME = "AttendanceControl";

        /// <summary>
        /// Attendance Information
        /// </summary>
        public AttendanceControl() {
        }

        /// <summary>
        /// The Data constructor reads this for GIFT_BOX headers. A change made after Open does not
        /// reach entries that are already built.
        /// </summary>
        public static Int16 GiftBoxCode { get; set; }

        /// <summary>
        /// 출석 정보
        /// </summary>
        public static Dictionary<Int16, Data> Map { get; private set; }

        /// <summary>
        /// 오픈 상태
        /// </summary>
        public static bool IsOpened { get; private set; }

        /// <summary>
        /// 출석 정보 초기화
        /// </summary>
        public static void Open() {
            Close();


            IsOpened = true;

            // 테이블 크기만큼 사전 확보
            int count = AttendanceStorage.Count;
            Map = new Dictionary<Int16, Data>(count);

            foreach(var keyValue in AttendanceStorage.KeyValues) {
                var attend = new AttendanceControl.Data(keyValue.Value);
                Map.Add(keyValue.Key, attend);
            }
        }

        /// <summary>
        /// 출석 정보 찾기
        /// </summary>
        public static Data Find(Int16 code) {
            Data attend;
            return (IsOpened && Map.TryGetValue(code, out attend)) ? attend : null;
        }

        /// <summary>
        /// 출석 정보 정리
        /// </summary>
        public static void Close() {
            if(true == IsOpened) {
                IsOpened = false;
                Map = null;
            }
        }

        /// <summary>
        /// 출석 정보
        /// </summary>
        public class Data {
            private AttendanceData Raw;

            public Data(AttendanceData raw) {
                Raw = raw;

                // Slots are checked in order 1 to 5, so Item keeps their order and skips invalid
                // slots. For example, valid slots 1 and 3 give a two-item list.
                Item = new List<PackageItem>();
                AddItem(raw.iconType1, raw.icon1, raw.quantity1);
                AddItem(raw.iconType2, raw.icon2, raw.quantity2);
                AddItem(raw.iconType3, raw.icon3, raw.quantity3);
                AddItem(raw.iconType4, raw.icon4, raw.quantity4);
                AddItem(raw.iconType5, raw.icon5, raw.quantity5);

                HeaderQuantity = 0;

                // With two or more rewards, the header comes from headerIconType and
                // HeaderQuantity stays 0. If the record has no header type, all header fields keep
                // their defaults.
                if(1 < Item.Count) {
                    if(true == raw.headerIconType.HasValue) {
                        HeaderIconType = (IconType)raw.headerIconType.Value;
                        // For header types other than the two handled here, HeaderIcon stays 0 and
                        // the resource lookup below runs with code 0.
                        switch(HeaderIconType) {
                        case com.quaretra.superstar.client.model.type.IconType.GIFT_BOX:
                            HeaderIcon = GiftBoxCode;
                            break;

                        case com.quaretra.superstar.client.model.type.IconType.BIRTH_DAY:
                            if(true == Birthday.HasValue) {
                                HeaderIcon = Birthday.Value;
                            }
                            break;
                        }

                        var extra = ExtraResourceControl.Find(HeaderIcon);
                        // The download path is kept only for a resource marked as an icon;
                        // otherwise HeaderIconDownloadPath stays null.
                        if(null != extra && true == extra.IsIcon) {
                            HeaderIconDownloadPath = extra.DownloadPath;
                        }
                    }
                }
                else {
                    // With one reward the header copies it. The .Value reads cannot fail because
                    // AddItem stored only items with all three values present. With no rewards the
                    // header fields stay at their defaults.
                    var item = (0 < Item.Count) ? Item[0] : null;
                    if(null != item) {
                        HeaderIconType = (IconType)item.IconType.Value;
                        HeaderIcon = item.Icon.Value;
                        HeaderQuantity = item.Quantity.Value;
                        HeaderIconDownloadPath = item.IconDownloadPath;
                    }
                }
            }

            /// <summary>
            /// ID
            /// </summary>
            public short Code { get { return Raw.code; } }
            /// <summary>
            /// short  // 출석 월
            /// </summary>
            public short Months { get { return Raw.months; } }
            /// <summary>
            /// short // 출석 일수
            /// </summary>
            public short Days { get { return Raw.days; } }
            public AttendanceEventType Type { get { return Raw.eventType; } }

            public Int16? Birthday { 
                // Nothing sets this yet, so it stays null; the BIRTH_DAY case above reads it.
                get; private set;
            }

            public IconType HeaderIconType { get; private set; }
            public short HeaderIcon { get; private set; }
            public Int32 HeaderQuantity { get; private set; }
            public WWWFile.DownloadPath HeaderIconDownloadPath { get; private set; }
            public List<PackageItem> Item { get; private set; }

            private void AddItem(Int16? iconType, Int16? icon, Int32? quantity) {
                var item = new PackageItem(iconType, icon, quantity);
                if(true == item.IsValid) {
                    Item.Add(item);
                }
            }
        }
    }
} // com.quaretra.superstar.app.control.contents
