/*
 * Keeps the news list. Update runs a coroutine that checks the version of a remote news file, then
 * either reuses the cached file when it is current or downloads a new one. The text is decrypted
 * and loaded asynchronously into Storage<Int16, NewsData>, after which Map is rebuilt and IsLoaded
 * is set. UpdateDisplayList orders entries by Index and keeps those whose display term contains
 * the current time, and PreloadNewsPage loads textures for the first entries of that list. A
 * generation counter plus IsOpened cancel any run superseded by a newer Update or by Close.
 */
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.superstar.app.control.contents {
    public static class NewsControl {
        private const string CLASSNAME = "NewsControl";
        /// <summary>
        /// Minimum seconds between checks as judged by CheckForUpdate.
        /// </summary>
        public static int CheckDelaySec = 120;
        public static bool IsOpened {
            get;
            private set;
        }
        public static bool IsLoaded {
            get;
            private set;
        }
        /// <summary>
        /// Resetting LastUpdateTime makes the next CheckForUpdate report true. Map and DisplayList
        /// stay null until a load completes and UpdateDisplayList runs.
        /// </summary>
        public static void Open() {
            Close();
            IsOpened = true;
            IsLoaded = false;
            LastUpdateTime = default(DateTime);
        }
        public static void Close() {
            if(IsOpened) {
                IsOpened = false;
                IsLoaded = false;
                IsDownloading = false;
                Map = null;
                DisplayList = null;
            }
        }

        /// <summary>
        /// When Update is called with true, the coroutine waits before downloading until
        /// TryDownload clears this flag.
        /// </summary>
        public static bool IsRequireTryDownload {
            get;
            private set;
        }
        public static bool IsDownloading {
            get;
            private set;
        }
        /// <summary>
        /// Releases a coroutine waiting at the download step. With no such wait, this only leaves
        /// the flag false.
        /// </summary>
        public static void TryDownload() {
            IsRequireTryDownload = false;
        }

        /// <summary>
        /// True when nothing is loaded or no update time is recorded; otherwise true only once
        /// CheckDelaySec has passed. With the default 120, an update 100 s ago gives false and one
        /// 130 s ago gives true. Failure paths store the default time, so the next check after them
        /// is true.
        /// </summary>
        public static bool CheckForUpdate(DateTime now) {
            if(IsLoaded && default(DateTime) != LastUpdateTime)
                return (now - LastUpdateTime).TotalSeconds >= CheckDelaySec;
            return true;
        }
        private static DateTime LastUpdateTime = default(DateTime);
        /// <summary>
        /// Incremented by each Update; a running coroutine compares its captured value to detect
        /// that it was superseded.
        /// </summary>
        private static int Generation = 0;
        public static void Update(string url, string filePath, bool useAssetControl, bool isRequireTryDownload, Action callback = null) {
            IsRequireTryDownload = isRequireTryDownload;

            // If two calls take generations 1 and then 2, the first run's signal reports canceled,
            // so only the second run gets past its next cancel check.
            var gen = ++Generation;
            CoroutineTaskManager.AddTask(
                OnUpdate(
                    new CancellableSignal(() => !IsOpened || gen != Generation),
                    url, filePath, useAssetControl, callback)
            );
        }
        private static IEnumerator OnUpdate(CancellableSignal signal, string url, string filePath, bool useAssetControl, Action callback) {
            if(CancellableSignal.IsCanceled(signal))
                yield break;

            var isWait = true;
            CustomAssetControl.CHECK_VERSION_RESULT checkVersionRet = CustomAssetControl.CHECK_VERSION_RESULT.Except;
            string checkVersionString = null;
            CustomAssetControl.CheckVersion(
                signal,
                url,
                filePath,
                delegate(CustomAssetControl.CHECK_VERSION_RESULT ret, string ver) {
                    checkVersionRet = ret;
                    checkVersionString = ver;
                    isWait = false;
                }
            );
            // Polls once per frame until the version callback fires, checking for cancellation
            // between frames.
            while(isWait) {
                yield return 0;
                if(CancellableSignal.IsCanceled(signal))
                    yield break;
            }

            string newVersion = null;
            switch(checkVersionRet) {
                // A current cached file is read. If data is already loaded, only the callback
                // runs. If reading fails, control falls through to the download with newVersion
                // still null.
                case CustomAssetControl.CHECK_VERSION_RESULT.Saved: {
                    string rawText;
                    if(CustomAssetControl.TryReadFile(filePath, out rawText)) {
                        if(IsLoaded) {
                            if(callback != null)
                                callback();
                        } else {
                            LoadData(signal, TimeControl.CurrentTime, rawText, useAssetControl, callback);
                        }
                        yield break;
                    }
                    break;
                }
                case CustomAssetControl.CHECK_VERSION_RESULT.New:
                    newVersion = checkVersionString;
                    break;
                // A failed version check loads empty text stamped with the default time instead of
                // downloading.
                case CustomAssetControl.CHECK_VERSION_RESULT.Except:
                    Debug.LogWarning("NEWS_LOAD_FAILED:" + checkVersionString);
                    LoadData(signal, default(DateTime), string.Empty, useAssetControl, callback);
                    yield break;
            }

            // IsDownloading is raised before the optional wait on IsRequireTryDownload, so it is
            // already true while waiting.
            IsDownloading = true;
            while(IsRequireTryDownload) {
                yield return 0;
                if(CancellableSignal.IsCanceled(signal))
                    yield break;
            }

            CustomAssetControl.Update(
                signal,
                url,
                filePath,
                newVersion,
                delegate(CustomAssetControl.UPDATE_RESULT retUpdate, string updatedRawText) {
                    // Ok loads the downloaded text stamped with the current time; Except loads
                    // empty text with the default time.
                    switch(retUpdate) {
                        case CustomAssetControl.UPDATE_RESULT.Ok: {
                            LoadData(signal, TimeControl.CurrentTime, updatedRawText, useAssetControl, callback);
                            break;
                        }
                        case CustomAssetControl.UPDATE_RESULT.Except: {
                            Debug.LogWarning("NEWS_UPDATE_FAILED#2:" + updatedRawText);
                            LoadData(signal, default(DateTime), string.Empty, useAssetControl, callback);
                            break;
                        }
                    }
                }
            );
        }
        private static void LoadData(CancellableSignal signal, DateTime now, string rawText, bool useAssetControl, Action callback) {
            // Stored before decryption, so the time the caller passes is kept even if decryption
            // fails; failure paths pass the default time.
            LastUpdateTime = now;

            string decrypted = null;
            // Empty or undecryptable text leaves decrypted null, and the storage is still opened
            // with it.
            if(!string.IsNullOrEmpty(rawText)) {
                try {
                    decrypted = CipherSimple.decrypt(rawText, null);
                } catch(Exception e) {
                    Debug.LogWarning(string.Format("NEWS_RAW_TEXT_READ_FAILED:{0}", e));
                }
            }

            AssetControl.OpenStorageAsync<Int16, NewsData>(
                signal,
                decrypted,
                delegate(NewsData v) { return v.code; },
                delegate(AssetControl.OPEN_STORAGE_ASYNC_RESULT ret) {
                    // The result code is not inspected: Map is rebuilt from Storage whatever the
                    // outcome, then IsLoaded is set and the callback runs.
                    var c = Storage<Int16, NewsData>.Count;
                    Map = new Dictionary<Int16, Data>(c);
                    foreach(var kv in Storage<Int16, NewsData>.KeyValues) {
                        var data = new Data(kv.Value);
                        Map.Add(kv.Key, data);
                        if(useAssetControl) {
                            AssetControl.AddDownloadPath(data.ImageDownloadPath);
                        }
                    }
                    IsLoaded = true;
                    if(callback != null)
                        callback();
                }
            );
        }

        /// <summary>
        /// DisplayList must have been built by UpdateDisplayList. Only the first min(preloadCount,
        /// count) images are preloaded; for example, preloadCount 5 with 3 displayed items preloads
        /// 3.
        /// </summary>
        public static void PreloadNewsPage(int preloadCount, Action callback) {
            var il = new List<WWWFile.DownloadPath>();
            for(var i = 0; Mathf.Min(preloadCount, DisplayList.Count) > i; ++i) {
                var data = DisplayList[i];
                il.Add(data.ImageDownloadPath);
            }
            AssetControl.PreloadTexture(il, delegate() {
                if(callback != null)
                    callback();
            });
        }

        public static Dictionary<Int16, Data> Map {
            get;
            private set;
        }

        public static FastArray<Data> DisplayList {
            get;
            private set;
        }

        /// <summary>
        /// Negative codes give null. Map must have been loaded; otherwise the lookup runs on null
        /// and throws.
        /// </summary>
        public static Data GetData(Int16 code) {
            if(0 > code)
                return null;

            Data ret;
            if(Map.TryGetValue(code, out ret)) {
                return ret;
            }
            return null;
        }

        /// <summary>
        /// Acts only while open, and Map must already be loaded because Map.Count is read outside
        /// any try.
        /// </summary>
        public static void UpdateDisplayList() {
            if(IsOpened) {
                var now = TimeControl.CurrentTime;

                var c = Map.Count;
                var indexList = new Data[c];
                // Each entry lands in the slot named by its Index, so indices need to run from 0
                // to Count-1 without gaps. An index outside that range throws, is logged and drops
                // the entry, and a repeated index overwrites the earlier one.
                foreach(var d in Map.Values) {
                    try {
                        indexList[d.Index] = d;
                    } catch(Exception e) {
                        Debug.LogWarning("NEWS_UPDATE_DISPLAYLIST_EXCEPT:" + e);
                    }
                }

                DisplayList = new FastArray<Data>(indexList.Length);

                // Slots left empty hold null, so IsDisplayed throws for them and the slot is
                // logged and skipped. With three entries indexed 0, 1 and 5, entry 5 is dropped in
                // the first loop and slot 2 is logged here.
                for(var i = 0; indexList.Length > i; ++i) {
                    try {
                        var d = indexList[i];
                        if(d.IsDisplayed(now)) {
                            DisplayList.Add(d);
                        }
                    } catch(Exception e) {
                        Debug.LogWarning("NEWS_UPDATE_DISPLAYLIST_EXCEPT#2:" + e);
                        Debug.LogWarning("IDX:" + i);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps one NewsData record. The display term and image file path are rebuilt on each
        /// access, while the image download path is built once and cached.
        /// </summary>
        public class Data {
            /// <summary>
            /// The Uri is parsed right away; an invalid uri string leaves Uri null.
            /// </summary>
            public Data(NewsData asset) {
                // Asset goes first because UriString reads it.
                Asset = asset;
                System.Uri parsed;
                Uri = System.Uri.TryCreate(UriString, UriKind.Absolute, out parsed) ? parsed : null;
            }
            public NewsData Asset {
                get;
                private set;
            }

            public Int16 Code {
                get { return Asset.code; }
            }
            public Int16 Index {
                get { return Asset.index; }
            }

            /// <summary>
            /// A new Term is made on every access, so each IsDisplayed call builds a fresh one.
            /// </summary>
            public Term DisplayTerm {
                get { return TypeUtility.ToTerm(Asset, 5, -5); }
            }

            private string ImageUrl {
                get { return Asset.image; }
            }
            private string ImageFile {
                get { return AssetControl.MakeNewsImageFilePath(Code); }
            }
            private WWWFile.DownloadPath ImageDownloadPath_;
            public WWWFile.DownloadPath ImageDownloadPath {
                get {
                    if(ImageDownloadPath_ == null) {
                        ImageDownloadPath_ = new WWWFile.DownloadPath(
                            ImageUrl,
                            ImageFile,
                            UriQuery.ParseSimple(ImageUrl),
                            false
                        );
                    }
                    return ImageDownloadPath_;
                }
            }

            public Uri Uri {
                get;
                private set;
            }
            public string UriString {
                get { return Asset.uri; }
            }
            public bool IsDisplayed(DateTime now) {
                return DisplayTerm.Contains(now);
            }
        }
    }
}
