/*
 * Keeps a static, channel-filtered catalogue of headphone store records and the subset to show
 * right now. Open clears any earlier state and wraps each storage record whose targetChannel
 * matches LoginControl.ChannelIdNumber in a Data. It keys each Data in Map, registers its image
 * download with AssetControl and ends by calling UpdateDisplayList. That method orders entries by
 * Index and keeps those whose display term contains TimeControl.CurrentTime, and it can be called
 * again later to refresh the list. Find and UpdateDisplayList only act while IsOpened is true, and
 * Close sets Map and DisplayList back to null.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents {
    public class HeadphoneStoreControl {
        
        public class Data {
            private HeadphoneStoreData Asset;
            
            public Data(HeadphoneStoreData asset) {
                Asset = asset;
            }
            
            public short Code {
                get { return Asset.code; }
            }
            
            public Term DisplayTerm {
                // Rebuilt from the record on every read rather than stored, so each IsDisplayed
                // call makes a new term.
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
                get { return AssetControl.MakeHeadphoneStoreImageFilePath(Code); }
            }
            
            private WWWFile.DownloadPath ProductImageDownloadPath_;
            public WWWFile.DownloadPath ProductImageDownloadPath {
                get {
                    // Built on first read and reused after that, so the instance Open passes to
                    // AssetControl is the one later callers get.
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
        
        private const string CLASSNAME = "HeadphoneStoreControl";
        
        public static Dictionary<short, Data> Map { get; private set; }
        
        public static FastArray<Data> DisplayList { get; private set; }
        
        public static bool IsOpened { get; private set; }
        
        public static void Open() {
            // Close runs first so reopening discards the old Map and list; Close itself does
            // nothing when not open.
            Close();
            IsOpened = true;
            int channelId = LoginControl.ChannelIdNumber;
            int capacity = Storage<short, HeadphoneStoreData>.Count;
            Map = new Dictionary<short, Data>(capacity);
            foreach (KeyValuePair<short, HeadphoneStoreData> e in Storage<short, HeadphoneStoreData>.KeyValues) {
                // Records for other channels are skipped, so Map can hold fewer entries than the
                // capacity above.
                if (e.Value.targetChannel != channelId) continue;
                Data data = new Data(e.Value);
                Map.Add(e.Key, data);
                AssetControl.AddDownloadPath(data.ProductImageDownloadPath);
            }
            UpdateDisplayList();
        }
        
        public static Data Find(short code) {
            Data ret;
            // IsOpened is tested first so a closed control returns null without touching the null
            // Map.
            if (IsOpened && Map.TryGetValue(code, out ret)) {
                return ret;
            }
            return null;
        }
        
        public static void UpdateDisplayList() {
            if (IsOpened) {
                DateTime now = TimeControl.CurrentTime;
                int capacity = Map.Count;
                // Each entry goes to the slot numbered by its Index, so Indexes must run from 0 to
                // Map.Count - 1 without repeats. With Indexes 0, 2 and 5 there are 3 slots: 5
                // throws out of range and is logged and dropped, and slot 1 stays empty.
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
                        // An empty slot throws on null here; the catch logs it with the slot
                        // number and the loop goes on, so only filled, in-term slots reach the
                        // list, in Index order.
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
