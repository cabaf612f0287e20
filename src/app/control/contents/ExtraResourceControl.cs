/*
 * Loads extra resource entries from Storage<short, ExtraResourceData> into Map. It registers a
 * download path with AssetControl for each entry that resolves to a local file. Each Data picks
 * its local file from its code: codes 1 to 4 are videos, 101 and 1002 have fixed paths, and 201
 * through 999 are icon images. Building a video entry also points slots of OutGameMovie.Instance
 * at the installed file, so opening does more than fill the map. Find returns null while closed or
 * for unknown codes.
 */
namespace com.quaretra.superstar.app.control.contents {
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using com.quaretra.superstar.app.util;
    using com.quaretra.superstar.app.view;
    using com.quaretra.superstar.client.model.asset;
    using com.quaretra.superstar.client.storage;

    public static class ExtraResourceControl {
        // Fields
        private const string CLASSNAME = "ExtraResourceControl";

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
            Close();
            IsOpened = true;
            int capacity = Storage<short, ExtraResourceData>.Count;
            Map = new Dictionary<short, Data>(capacity);
            // Every entry is stored, valid or not, but only valid ones are queued for download.
            // For example, an entry with code 1500 has no file, so it is kept in Map but never
            // passed to AssetControl.
            foreach (KeyValuePair<short, ExtraResourceData> pair in Storage<short, ExtraResourceData>.KeyValues) {
                Data asset = new Data(pair.Value);
                Map.Add(pair.Key, asset);
                if (asset.IsValid) {
                    AssetControl.AddDownloadPath(asset.DownloadPath);
                }
            }
        }

        // Properties
        public static Dictionary<short, Data> Map { get; private set; }

        public static bool IsOpened { get; private set; }

        // Nested Types
        public class Data {
            // Fields
            private string File;
            private WWWFile.DownloadPath DownloadPath_;

            // Methods
            public Data(ExtraResourceData asset) {
                Asset = asset;
                // File must be set before the switch below, because DownloadPath reads IsValid,
                // which depends on File.
                File = GetFile();
                switch (Code) {
                case 1:
                case 2:
                case 3:
                case 4:
                    WWWFile.DownloadPath downloadPath = DownloadPath;
                    OutGameMovie instance = OutGameMovie.Instance;
                    switch (Code) {
                    case 1:
                        // Code 1 feeds two movie slots, 0 and 1, and code 4 feeds slots 4 and 5.
                        // Codes 2 and 3 each feed one slot. Every slot uses the same installed
                        // file URI of this entry.
                        instance.Replace(0, WWWFile.DownloadPath.GetFileInstalledUri(downloadPath), AssetControl.VIDEO_EMPTY);
                        instance.Replace(1, WWWFile.DownloadPath.GetFileInstalledUri(downloadPath), AssetControl.VIDEO_MAIN);
                        break;
                    case 2:
                        instance.Replace(2, WWWFile.DownloadPath.GetFileInstalledUri(downloadPath), AssetControl.VIDEO_EASY);
                        break;
                    case 3:
                        instance.Replace(3, WWWFile.DownloadPath.GetFileInstalledUri(downloadPath), AssetControl.VIDEO_NORMAL);
                        break;
                    case 4:
                        instance.Replace(4, WWWFile.DownloadPath.GetFileInstalledUri(downloadPath), AssetControl.VIDEO_HARD);
                        instance.Replace(5, WWWFile.DownloadPath.GetFileInstalledUri(downloadPath), AssetControl.VIDEO_GEM);
                        break;
                    }
                    break;
                }
            }

            // Properties
            public ExtraResourceData Asset { get; private set; }

            public short Code => Asset.code;

            private string Url => Asset.url;

            public WWWFile.DownloadPath DownloadPath {
                get {
                    if (IsValid) {
                        // The path is built once and cached in DownloadPath_, so later reads
                        // return the same object; invalid entries get null.
                        return (DownloadPath_ ?? (DownloadPath_ = new WWWFile.DownloadPath(Url, File, UriQuery.ParseSimple(Url), false)));
                    }
                    return null;
                }
            }

            public bool IsValid => (null != File);

            public bool IsIcon {
                get {
                    // 0x3e8 is 1000, so icon codes run from 201 to 999 inclusive.
                    if (!((201 <= Code) && (Code < 0x3e8))) {
                        return false;
                    }
                    return true;
                }
            }

            // Methods
            private string GetFile() {
                switch (Code) {
                case 1:
                    return AssetControl.VIDEO_MAIN;

                case 2:
                    return AssetControl.VIDEO_EASY;

                case 3:
                    return AssetControl.VIDEO_NORMAL;

                case 4:
                    return AssetControl.VIDEO_HARD;

                // 0x65 is 101 and 0x3ea is 1002. These fixed codes are matched before the icon
                // range is checked, and a code outside both gets no file.
                case 0x65:
                    return AssetControl.PATH_FILE_EMBLEM_LOADING;

                case 0x3ea:
                    return AssetControl.PATH_FOLDER_STORE_UNLOCK;
                }
                if (IsIcon) {
                    return AssetControl.MakeIconImageFilePath(Code);
                }
                return null;
            }
        }
    }
}
