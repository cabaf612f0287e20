/*
 * Manages a static catalogue of package store entries, built from BeginnerStoreData records that
 * target the current channel, plus the list of those on display now. Open clears previous state,
 * filters records by LoginControl.ChannelIdNumber and wraps each in a Data keyed by its storage
 * key in Map. It registers the large and small product images of each entry with AssetControl and
 * finishes with UpdateDisplayList. That method rebuilds DisplayList in Index order from entries
 * whose display term contains TimeControl.CurrentTime. While IsOpened is false, Find returns null
 * and UpdateDisplayList does nothing.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents {
    public class PackageStoreControl {
        
        public class Data {
            
            public Data(BeginnerStoreData asset) {
                Asset = asset;
            }
            
            /// <summary>
            /// Set once in the constructor; the other members read their values from it.
            /// </summary>
            public BeginnerStoreData Asset { get; private set; }
            
            public short Code {
                get { return Asset.code; }
            }
            
            public Term DisplayTerm {
                // Recomputed from the record each time it is read; IsDisplayed depends on it.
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
                get { return LocaleControl.GetString(Asset.productName); }
            }
            
            public string ProductNameForIap1 {
                get { return LocaleControl.GetString(Asset.productNameForIap1); }
            }
            
            public string ProductNameForIap2 {
                get { return LocaleControl.GetString(Asset.productNameForIap2); }
            }
            
            private string ProductImageURL {
                get { return Asset.productImage; }
            }
            
            private string ProductImageFile {
                // Local file paths for both images come from AssetControl and depend only on Code.
                get { return AssetControl.MakeBeginnerStoreImageFilePath(Code); }
            }
            
            private string ProductSmallImageURL {
                get { return Asset.productSmallImage; }
            }
            
            private string ProductSmallImageFile {
                get { return AssetControl.MakeBeginnerStoreSmallImageFilePath(Code); }
            }
            
            private WWWFile.DownloadPath ProductImageDownloadPath_;
            public WWWFile.DownloadPath ProductImageDownloadPath {
                get {
                    // Created on first access and cached, so repeated reads, including the one in
                    // Open, return a single instance; the small image path below follows the same
                    // pattern.
                    if (ProductImageDownloadPath_ == null) {
                        ProductImageDownloadPath_ = new WWWFile.DownloadPath(ProductImageURL, ProductImageFile, UriQuery.ParseSimple(ProductImageURL), false);
                    }
                    return ProductImageDownloadPath_;
                }
            }
            
            private WWWFile.DownloadPath ProductSmallImageDownloadPath_;
            public WWWFile.DownloadPath ProductSmallImageDownloadPath {
                get {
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
        
        private const string CLASSNAME = "PackageStoreControl";
        
        public static Dictionary<short, Data> Map { get; private set; }
        
        public static FastArray<Data> DisplayList { get; private set; }
        
        public static bool IsOpened { get; private set; }
        
        public static void Open() {
            // Close is called first so a second Open starts from empty collections.
            Close();
            IsOpened = true;
            int channelId = LoginControl.ChannelIdNumber;
            int capacity = Storage<short, BeginnerStoreData>.Count;
            Map = new Dictionary<short, Data>(capacity);
            foreach (KeyValuePair<short, BeginnerStoreData> e in Storage<short, BeginnerStoreData>.KeyValues) {
                // Records meant for another channel are skipped before any Data is made for them.
                if (e.Value.targetChannel != channelId) continue;
                Data data = new Data(e.Value);
                Map.Add(e.Key, data);
                // Reading these properties builds the cached paths and registers both images with
                // AssetControl.
                AssetControl.AddDownloadPath(data.ProductImageDownloadPath);
                AssetControl.AddDownloadPath(data.ProductSmallImageDownloadPath);
            }
            UpdateDisplayList();
        }
        
        public static void Close() {
            if (IsOpened) {
                IsOpened = false;
                // With both collections cleared and IsOpened false, Find returns null and
                // DisplayList reads as null until the next Open.
                Map = null;
                DisplayList = null;
            }
        }
        
        public static Data Find(short code) {
            Data ret;
            // The IsOpened check comes first so Map, which is null after Close, is never
            // dereferenced.
            if (IsOpened && Map.TryGetValue(code, out ret)) {
                return ret;
            }
            return null;
        }
        
        public static void UpdateDisplayList() {
            if (IsOpened) {
                DateTime now = TimeControl.CurrentTime;
                int capacity = Map.Count;
                // Array length equals the number of entries and each entry lands at its Index, so
                // Indexes should cover 0 to Map.Count - 1 once each. With three entries indexed 1,
                // 2 and 3, Index 3 is out of range and dropped with a warning, and slot 0 stays
                // empty.
                Data[] sorter = new Data[capacity];
                foreach (Data e in Map.Values) {
                    try {
                        sorter[e.Index] = e;
                    }
                    catch (Exception ex) {
                        UnityEngine.Debug.LogWarning(ex);
                    }
                }
                DisplayList = new FastArray<Data>(sorter.Length);
                for (int i=0; i<sorter.Length; i++) {
                    try {
                        Data data = sorter[i];
                        // A null slot throws here, and the catch logs the exception and the slot
                        // number; the loop continues, so filled slots whose term contains now are
                        // added in Index order.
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
