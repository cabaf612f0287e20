/*
 * Indexes event step definitions from Storage<short, EventStepData> by storage key, and Find
 * returns null when the index is closed or the code is missing. When each Data is built, it
 * collects up to five reward slots into Item and derives a single header icon, quantity and
 * download path for display. Building a header may read the static GiftBoxCode and call
 * ExtraResourceControl.Find, so both should be ready before Open runs. Otherwise the header falls
 * back to default values.
 */
namespace com.quaretra.superstar.app.control.contents {
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using com.quaretra.superstar.client.model.asset;
    using com.quaretra.superstar.client.model.type;
    using com.quaretra.superstar.client.storage;

    public class EventStepControl {
        // Fields
        private const string CLASSNAME = "EventStepControl";

        // Methods
        public static Data Find(short code) {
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
            }
        }

        public static void Open() {
            // Closing first lets Open rebuild the map from scratch on repeat calls. Each Data is
            // constructed here, so header values reflect GiftBoxCode and ExtraResourceControl as
            // they stand at this moment.
            Close();
            IsOpened = true;
            int capacity = Storage<short, EventStepData>.Count;
            Map = new Dictionary<short, Data>(capacity);
            foreach (KeyValuePair<short, EventStepData> pair in Storage<short, EventStepData>.KeyValues) {
                Data item = new Data(pair.Value);
                Map.Add(pair.Key, item);
            }
        }

        // Properties
        public static short GiftBoxCode { get; set; }

        public static Dictionary<short, Data> Map { get; private set; }

        public static bool IsOpened { get; private set; }

        // Nested Types
        public class Data {
            // Fields
            private EventStepData Raw;

            // Methods
            public Data(EventStepData raw) {
                Raw = raw;
                // Slots are tried in order 1 to 5 and only valid ones are kept, so Item has no
                // gaps. For example, with slots 1 and 3 filled, Item holds two entries at indexes
                // 0 and 1.
                Item = new List<PackageItem>();
                AddItem(raw.iconType1, raw.icon1, raw.quantity1);
                AddItem(raw.iconType2, raw.icon2, raw.quantity2);
                AddItem(raw.iconType3, raw.icon3, raw.quantity3);
                AddItem(raw.iconType4, raw.icon4, raw.quantity4);
                AddItem(raw.iconType5, raw.icon5, raw.quantity5);

                HeaderQuantity = 0;
                // With two or more items the header keeps quantity 0. The header is only filled
                // when headerIconType is present; otherwise type, icon and path stay at their
                // defaults.
                if(1 < Item.Count) {
                    if (raw.headerIconType.HasValue) {
                        HeaderIconType = (IconType)raw.headerIconType;
                        switch (HeaderIconType) {
                        case IconType.GIFT_BOX:
                            // For GIFT_BOX the icon code comes from the static GiftBoxCode. For
                            // other types, HeaderIcon is left at its default 0 before the lookup
                            // below.
                            HeaderIcon = EventStepControl.GiftBoxCode;
                            break;
                        default:
                            break;
                        }
                        // The lookup only succeeds while ExtraResourceControl is open, and the
                        // entry is used only if its code is in the icon range. A miss leaves
                        // HeaderIconDownloadPath null.
                        ExtraResourceControl.Data data = ExtraResourceControl.Find(HeaderIcon);
                        if ((data != null) && data.IsIcon) {
                            HeaderIconDownloadPath = data.DownloadPath;
                        }
                    }
                }
                else if (0 < Item.Count) {
                    // This branch runs when exactly one item was valid; with none the header
                    // keeps its defaults.
                    PackageItem item = Item[0];
                    if (item != null) {
                        HeaderIconType = (IconType)item.IconType;
                        HeaderIcon = (short)item.Icon;
                        HeaderQuantity = (int)item.Quantity;
                        HeaderIconDownloadPath = item.IconDownloadPath;
                    }
                }
            }

            // Properties
            public short Code => Raw.code;

            public int Value => Raw.value;

            public IconType HeaderIconType { get; private set; }

            public short HeaderIcon { get; private set; }

            public int HeaderQuantity { get; private set; }

            public WWWFile.DownloadPath HeaderIconDownloadPath { get; private set; }

            public string StepDescription {
                get {
                    if (Raw.localeStepDesc.HasValue) {
                        return LocaleControl.GetString(Raw.localeStepDesc.Value);
                    }
                    return null;
                }
            }

            public List<PackageItem> Item { get; private set; }

            // Methods
            private void AddItem(short? iconType, short? icon, int? quantity) {
                // Slots judged invalid by PackageItem.IsValid are dropped without being stored.
                PackageItem item = new PackageItem(iconType, icon, quantity);
                if (item.IsValid) {
                    Item.Add(item);
                }
            }
        }
    }
}
