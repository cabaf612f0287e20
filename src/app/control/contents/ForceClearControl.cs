/*
 * Keeps only the force-clear product entries whose target channel equals
 * LoginControl.ChannelIdNumber at the time Open runs, keyed by storage key in Map. It queues each
 * kept entry's product image with AssetControl. Entries for other channels are skipped entirely,
 * so Find and FindToChannel see only that channel's products. Data resolves product names through
 * LocaleControl on every read and builds its image download path once, on first use.
 */
namespace com.quaretra.superstar.app.control.contents {
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using com.quaretra.superstar.app.util;
    using com.quaretra.superstar.client;
    using com.quaretra.superstar.client.model.asset;
    using com.quaretra.superstar.client.model.type;
    using com.quaretra.superstar.client.storage;

    public static class ForceClearControl {
        // Fields
        private const string CLASSNAME = "ForceClearControl";

        // Methods
        public static Data Find(short code) {
            Data data;
            if (IsOpened && Map.TryGetValue(code, out data)) {
                return data;
            }
            return null;
        }

        public static Data FindToChannel(int channel) {
            // Scans Map linearly and returns the first match in dictionary enumeration order.
            // Because Open already filtered by channel, any channel other than the one read at
            // Open returns null.
            if (IsOpened) {
                foreach (Data data in Map.Values) {
                    if (data.TargetChannel == channel) {
                        return data;
                    }
                }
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
            Close();
            IsOpened = true;
            // The channel is read once, so LoginControl must hold the right channel before Open.
            // Changing it later has no effect until Open runs again.
            int lcIdNum = LoginControl.ChannelIdNumber;
            int capacity = Storage<short, ForceClearData>.Count;
            Map = new Dictionary<short, Data>(capacity);
            foreach (KeyValuePair<short, ForceClearData> pair in Storage<short, ForceClearData>.KeyValues) {
                if (pair.Value.targetChannel == lcIdNum) {
                    Data item = new Data(pair.Value);
                    Map.Add(pair.Key, item);
                    // Only kept entries are queued, and this read also creates the cached path.
                    AssetControl.AddDownloadPath(item.ProductImageDownloadPath);
                }
            }
        }

        // Properties
        public static bool IsOpened { get; private set; }

        public static Dictionary<short, Data> Map { get; private set; }

        // Nested Types
        public class Data {
            // Fields
            private ForceClearData Asset;
            private WWWFile.DownloadPath ProductImageDownloadPath_;

            // Methods
            public Data(ForceClearData raw) {
                Asset = raw;
            }

            // Properties
            public short Code => Asset.code;

            public int TargetChannel => Asset.targetChannel;

            public double Price => Asset.price;

            public string ProductCode => Asset.productCode;

            /// <summary>
            /// Names are looked up on every access, so they follow whatever LocaleControl returns
            /// at the time of the call.
            /// </summary>
            public string ProductName => LocaleControl.GetString(Asset.productName);

            public string ProductNameForIap1 => LocaleControl.GetString(Asset.productNameForIap1);

            public string ProductNameForIap2 => LocaleControl.GetString(Asset.productNameForIap2);

            public WWWFile.DownloadPath ProductImageDownloadPath {
                get {
                    if (null == ProductImageDownloadPath_) {
                        string fileUrl = Asset.productImage;
                        string filePath = AssetControl.MakeForceClearImageFilePath(Code);
                        ProductImageDownloadPath_ = new WWWFile.DownloadPath(fileUrl, filePath, UriQuery.ParseSimple(fileUrl), false);
                    }
                    return ProductImageDownloadPath_;
                }
            }
        }
    }
}
