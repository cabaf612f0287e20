/*
 * Holds a static catalogue of subscription store records for the current channel and the ones to
 * display at the current time. Open resets state and keeps records whose targetChannel equals
 * LoginControl.ChannelIdNumber, wrapping each in a Data stored in Map under its storage key. It
 * registers both the full-size and small image downloads of each entry with AssetControl, then
 * calls UpdateDisplayList. UpdateDisplayList places entries by Index and keeps those whose term
 * contains TimeControl.CurrentTime. Find and UpdateDisplayList need IsOpened to be true, and Close
 * drops Map and DisplayList.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents {
    public class MonthlyFeeStoreControl {
        
        public class Data {
            
            public Data(SubscribeStoreData asset) {
                Asset = asset;
            }
            
            /// <summary>
            /// The wrapped record is readable by callers but set only by the constructor.
            /// </summary>
            public SubscribeStoreData Asset { get; private set; }
            
            public short Code {
                get { return Asset.code; }
            }
            
            public Term DisplayTerm {
                get { return TypeUtility.ToTerm(Asset, +5, -5); }
            }
            
            public int Index {
                get { return Asset.index; }
            }
            
            public int Quantity {
                get { return Asset.quantity; }
            }
            
            public int BonusQuantity {
                get { return Asset.bonusQuantity; }
            }
            
            public double Price {
                get { return Asset.price; }
            }
            
            public string ProductCode {
                get { return Asset.productCode; }
            }
            
            public string ProductName {
                // Passed through LocaleControl.GetString on each read and not cached; the Iap
                // names below behave the same.
                get { return LocaleControl.GetString(Asset.productName); }
            }
            
            public string ProductNameForIap1 {
                get { return LocaleControl.GetString(Asset.productNameForIap1); }
            }
            
            public string ProductNameForIap2 {
                get { return LocaleControl.GetString(Asset.productNameForIap2); }
            }
            
            public SubscribeType Type {
                get { return Asset.subscribeType; }
            }
            
            private string ProductImageURL {
                get { return Asset.productImage; }
            }
            
            private string ProductImageFile {
                get { return AssetControl.MakeSubscribeStoreImageFilePath(Code); }
            }
            
            private string ProductSmallImageURL {
                get { return Asset.productSmallImage; }
            }
            
            private string ProductSmallImageFile {
                get { return AssetControl.MakeSubscribeStoreSmallImageFilePath(Code); }
            }
            
            private WWWFile.DownloadPath ProductImageDownloadPath_;
            public WWWFile.DownloadPath ProductImageDownloadPath {
                get {
                    if (ProductImageDownloadPath_ == null) {
                        ProductImageDownloadPath_ = new WWWFile.DownloadPath(ProductImageURL, ProductImageFile, UriQuery.ParseSimple(ProductImageURL), false);
                    }
                    return ProductImageDownloadPath_;
                }
            }
            
            private WWWFile.DownloadPath ProductSmallImageDownloadPath_;
            public WWWFile.DownloadPath ProductSmallImageDownloadPath {
                get {
                    // Same lazy caching as the full-size path above: built once on first read,
                    // then the same instance is returned.
                    if (ProductSmallImageDownloadPath_ == null) {
                        ProductSmallImageDownloadPath_ = new WWWFile.DownloadPath(ProductSmallImageURL, ProductSmallImageFile, UriQuery.ParseSimple(ProductSmallImageURL), false);
                    }
                    return ProductSmallImageDownloadPath_;
                }
            }
            
            public bool IsDisplayed(DateTime now) {
                return DisplayTerm.Contains(now);
            }
        }
        
        private const string CLASSNAME = "MonthlyFeeStoreControl";
        
        public static Dictionary<short, Data> Map { get; private set; }
        
        public static FastArray<Data> DisplayList { get; private set; }
        
        public static bool IsOpened { get; private set; }
        
        public static void Open() {
            // Close runs first; it is a no-op when nothing is open, and otherwise discards the
            // previous Map and list.
            Close();
            IsOpened = true;
            int channelId = LoginControl.ChannelIdNumber;
            // Sized for every stored record, though the channel check below may keep fewer.
            int capacity = Storage<short, SubscribeStoreData>.Count;
            Map = new Dictionary<short, Data>(capacity);
            foreach (KeyValuePair<short, SubscribeStoreData> e in Storage<short, SubscribeStoreData>.KeyValues) {
                if (e.Value.targetChannel != channelId) continue;
                Data data = new Data(e.Value);
                Map.Add(e.Key, data);
                AssetControl.AddDownloadPath(data.ProductImageDownloadPath);
                // Both image paths are read here, which builds and caches them, and each is handed
                // to AssetControl.
                AssetControl.AddDownloadPath(data.ProductSmallImageDownloadPath);
            }
            UpdateDisplayList();
        }
        
        public static void Close() {
            if (IsOpened) {
                IsOpened = false;
                Map = null;
                DisplayList = null;
            }
        }
        
        public static Data Find(short code) {
            Data ret;
            // Returns null when closed or when no entry has this storage key; IsOpened is checked
            // first because Map is null while closed.
            if (IsOpened && Map.TryGetValue(code, out ret)) {
                return ret;
            }
            return null;
        }
        
        public static void UpdateDisplayList() {
            if (IsOpened) {
                DateTime now = TimeControl.CurrentTime;
                int capacity = Map.Count;
                // Slot positions come straight from Index, so Indexes are expected to be unique
                // and within 0 to Map.Count - 1. If Map holds two entries that both have Index 0,
                // whichever Map enumerates last wins slot 0, the other is lost without a warning,
                // and slot 1 stays empty.
                Data[] sorter = new Data[capacity];
                foreach (Data e in Map.Values) {
                    try {
                        sorter[e.Index] = e;
                    }
                    catch (Exception ex) {
                        // Out-of-range Index values end up here; the entry is logged and left out
                        // of the list.
                        UnityEngine.Debug.LogWarning(ex);
                    }
                }
                DisplayList = new FastArray<Data>(sorter.Length);
                for (int i=0; i<sorter.Length; i++) {
                    try {
                        Data data = sorter[i];
                        // An empty slot makes this throw on null; it is logged with its slot
                        // number and skipped, so the list holds the filled slots whose term
                        // contains now.
                        if (data.IsDisplayed(now)) {
                            DisplayList.Add(data);
                        }
                    }
                    catch (Exception e) {
                        UnityEngine.Debug.LogWarning(e);
                        UnityEngine.Debug.LogWarning("IDX:"+i);
                    }
                }
            }
        }
    }
}
