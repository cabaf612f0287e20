/*
 * Provides a static, per-channel catalogue of rhythm point store records and the subset currently
 * on display. Open resets state and wraps each record whose targetChannel equals
 * LoginControl.ChannelIdNumber in a Data stored in Map. It registers the product image of each
 * entry with AssetControl, then calls UpdateDisplayList to build DisplayList. UpdateDisplayList
 * can run again later to refresh the list against TimeControl.CurrentTime, and it and Find only
 * act while IsOpened is true.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents {
    public class RhythmPointStoreControl {
        
        public class Data {
            /// <summary>
            /// Set only by the constructor; every member reads the record through it.
            /// </summary>
            private RhythmPointStoreData Asset;
            
            public Data(RhythmPointStoreData asset) {
                Asset = asset;
            }
            
            public short Code {
                get { return Asset.code; }
            }
            
            public Term DisplayTerm {
                // Built anew from the record each time, with no caching.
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
                // Resolved through LocaleControl.GetString on each read; the Iap variants below do
                // the same.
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
                get { return AssetControl.MakeRhythmPointStoreImageFilePath(Code); }
            }
            
            private WWWFile.DownloadPath ProductImageDownloadPath_;
            public WWWFile.DownloadPath ProductImageDownloadPath {
                get {
                    // Built once on first read and reused, so Open and later callers share one
                    // instance.
                    if (ProductImageDownloadPath_ == null) {
                        ProductImageDownloadPath_ = new WWWFile.DownloadPath(ProductImageURL, ProductImageFile, UriQuery.ParseSimple(ProductImageURL), false);
                    }
                    return ProductImageDownloadPath_;
                }
            }
            
            public bool IsDisplayed(DateTime now) {
                return DisplayTerm.Contains(now);
            }
        }
        
        private const string CLASSNAME = "RhythmPointStoreControl";
        
        public static Dictionary<short, Data> Map { get; private set; }
        
        public static FastArray<Data> DisplayList { get; private set; }
        
        public static bool IsOpened { get; private set; }
        
        public static void Open() {
            Close();
            // IsOpened is set before the map is filled so the UpdateDisplayList call at the end
            // runs.
            IsOpened = true;
            int channelId = LoginControl.ChannelIdNumber;
            int capacity = Storage<short, RhythmPointStoreData>.Count;
            Map = new Dictionary<short, Data>(capacity);
            foreach (KeyValuePair<short, RhythmPointStoreData> e in Storage<short, RhythmPointStoreData>.KeyValues) {
                // Only records for the current channel are kept; capacity above counts all
                // records, so it may be larger than needed.
                if (e.Value.targetChannel != channelId) continue;
                Data data = new Data(e.Value);
                Map.Add(e.Key, data);
                AssetControl.AddDownloadPath(data.ProductImageDownloadPath);
            }
            UpdateDisplayList();
        }
        
        public static Data Find(short code) {
            Data ret;
            // A closed control or an unknown storage key gives null; the IsOpened test comes first
            // because Map is null when closed.
            if (IsOpened && Map.TryGetValue(code, out ret)) {
                return ret;
            }
            return null;
        }
        
        public static void UpdateDisplayList() {
            if (IsOpened) {
                DateTime now = TimeControl.CurrentTime;
                int capacity = Map.Count;
                // Entries are placed by Index into an array as long as Map, so Indexes should be
                // unique and run from 0 to Map.Count - 1. An entry with Index -1 throws out of
                // range, is logged and left out, leaving one slot empty.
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
                        // An empty slot throws on null; the catch logs it with the slot number and
                        // moves on, so the list keeps the filled, in-term slots in Index order.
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
        
        public static void Close() {
            if (IsOpened) {
                IsOpened = false;
                Map = null;
                DisplayList = null;
            }
        }
    }
}
