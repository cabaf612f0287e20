/*
 * Builds an in-memory index of event definitions from Storage<short, EventData>. Open wraps each
 * stored record in a Data view and keys it by its storage key in Map. It also collects the same
 * objects into OrderList, sorted by start time. Find, Map and OrderList are only usable between
 * Open and Close, because Close drops both collections, so readers should check IsOpened or go
 * through Find. Data converts the raw record on every property read, turning nullable fields into
 * locale strings, DateTime values or fallback values.
 */
namespace com.quaretra.superstar.app.control.contents {
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using com.quaretra.superstar.app.util;
    using com.quaretra.superstar.client.model.asset;
    using com.quaretra.superstar.client.model.type;
    using com.quaretra.superstar.client.storage;

    public class EventControl {
        // Fields
        private const string CLASSNAME = "EventControl";

        // Methods
        public static Data Find(short code) {
            // Returns null both when the index is closed and when the code is absent, so callers
            // cannot tell these two cases apart from the result.
            Data data;
            if (IsOpened && Map.TryGetValue(code, out data)) {
                return data;
            }
            return null;
        }

        public static void Close() {
            if (IsOpened) {
                IsOpened = false;
                Map = null;
                OrderList = null;
            }
        }

        public static void Open() {
            // Calling Close first makes Open safe to repeat: a second call discards the old
            // collections and rebuilds them from the current storage contents.
            Close();
            IsOpened = true;
            int capacity = Storage<short, EventData>.Count;
            // Map.Add throws if a key repeats. Map and OrderList share the same Data instances, so
            // a lookup and a walk of the list see identical objects.
            Map = new Dictionary<short, Data>(capacity);
            OrderList = new FastArray<Data>(capacity);
            foreach (KeyValuePair<short, EventData> pair in Storage<short, EventData>.KeyValues) {
                Data item = new Data(pair.Value);
                Map.Add(pair.Key, item);
                OrderList.Add(item);
            }

            // Sorts by StartTime ascending and breaks ties by Code descending. For example, codes
            // 3 and 7 with equal start times come out as 7, then 3. Records without a start time
            // compare using the value of SystemExtension.DateNone.
            OrderList.Sort((l, r) => {
                if (l.StartTime > r.StartTime) { return 1; }
                if (l.StartTime < r.StartTime) { return -1; }

                if (l.Code < r.Code) { return 1; }
                if (l.Code > r.Code) { return -1; }

                return 0;
            });
        }

        // Properties
        public static Dictionary<short, Data> Map { get; private set; }

        public static FastArray<Data> OrderList { get; private set; }

        public static bool IsOpened { get; private set; }

        // Nested Types
        public class Data {
            // Fields
            private EventData Raw;

            // Methods
            public Data(EventData raw) {
                Raw = raw;
            }

            // Properties
            public short Code => Raw.code;

            public short Index => Raw.index;

            public short TargetLanguage => Raw.targetLanguage;

            public int TargetChannel => Raw.targetChannel;

            public EventCategory Type => Raw.eventType;

            public string TitleDesc {
                get {
                    if (Raw.localeTitle.HasValue) {
                        return LocaleControl.GetString(Raw.localeTitle.Value);
                    }
                    return null;
                }
            }

            public string TargetText {
                get {
                    if (Raw.localeTarget.HasValue) {
                        return LocaleControl.GetString(Raw.localeTarget.Value);
                    }
                    return null;
                }
            }

            public Term ActivatedTerm => TypeUtility.ToTerm(Raw, 5, -5);

            public DateTime StartTime {
                get {
                    // Stored times are millisecond values converted through MsToDateTime. A
                    // missing value yields SystemExtension.DateNone instead of throwing, and
                    // EndTime and ExpiredTime follow the same rule.
                    if (Raw.timeStartAt.HasValue) {
                        return Raw.timeStartAt.Value.MsToDateTime();
                    }
                    return SystemExtension.DateNone;
                }
            }

            public DateTime EndTime {
                get {
                    if (Raw.timeEndAt.HasValue) {
                        return Raw.timeEndAt.Value.MsToDateTime();
                    }
                    return SystemExtension.DateNone;
                }
            }

            public DateTime ExpiredTime {
                get {
                    if (Raw.expiredAt.HasValue) {
                        return Raw.expiredAt.Value.MsToDateTime();
                    }
                    return SystemExtension.DateNone;
                }
            }

            /// <summary>
            /// Each StepN property returns -1 when its slot is empty, so -1 marks an unused step; a
            /// code that is present is passed through unchanged.
            /// </summary>
            public short Step1 => (Raw.step1.HasValue ? Raw.step1.Value : ((short)-1));

            public short Step2 => (Raw.step2.HasValue ? Raw.step2.Value : ((short)-1));

            public short Step3 => (Raw.step3.HasValue ? Raw.step3.Value : ((short)-1));

            public short Step4 => (Raw.step4.HasValue ? Raw.step4.Value : ((short)-1));

            public short Step5 => (Raw.step5.HasValue ? Raw.step5.Value : ((short)-1));

            public short Step6 => (Raw.step6.HasValue ? Raw.step6.Value : ((short)-1));

            public short Step7 => (Raw.step7.HasValue ? Raw.step7.Value : ((short)-1));
        }
    }
}
