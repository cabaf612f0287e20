/*
 * Builds a lookup of theme wrappers keyed by theme code from every stored theme record and queues
 * a small and a large name image for each one. Open clears any previous state and fills the map;
 * Find only answers while opened and returns null otherwise; Close drops the map. Each wrapper
 * creates its two download paths lazily and caches them, so the objects queued during Open are the
 * same ones later readers get.
 */
using System.Text;
using System.Collections.Generic;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;
using UnityEngine;

namespace com.quaretra.superstar.app.control.contents
{
    public class ThemeControl
    {
        /// <summary>
        /// Null until Open runs and again after Close.
        /// </summary>
        public static Dictionary<short, Data> Map { get; private set; }

        public static bool IsOpened { get; private set; }

        /// <summary>
        /// Wraps one stored theme record and derives its localized name and image locations from
        /// it.
        /// </summary>
        public class Data
        {
            private ThemeData Asset;
            private WWWFile.DownloadPath SmallNameImageDownloadPath_;
            private WWWFile.DownloadPath LargeNameImageDownloadPath_;

            public Data(ThemeData asset) { this.Asset = asset; }

            public short Code { get { return Asset.code; } }

            /// <summary>
            /// Looked up through the locale on every read, so it follows the language active at the
            /// time of the call.
            /// </summary>
            public string Name { get { return LocaleControl.GetString(this.Asset.localeName); } }

            private string SmallNameImageURL { get { return this.Asset.nameImageSmall; } }

            /// <summary>
            /// The local file path is derived from the theme code, not from the URL.
            /// </summary>
            private string SmallNameImageFile { get { return AssetControl.MakeThemeSmallNameImageFilePath(Code); } }

            private string LargeNameImageURL { get { return this.Asset.nameImageLarge; } }

            private string LargeNameImageFile { get { return AssetControl.MakeThemeLargeNameImageFilePath(Code); } }

            public WWWFile.DownloadPath SmallNameImageDownloadPath
            {
                get
                {
                    // Created on first access and kept, so repeated reads return one shared
                    // object.
                    if (null == this.SmallNameImageDownloadPath_)
                    {
                        this.SmallNameImageDownloadPath_ = new WWWFile.DownloadPath(SmallNameImageURL, SmallNameImageFile, UriQuery.ParseSimple(SmallNameImageURL), false);
                    }
                    return this.SmallNameImageDownloadPath_;
                }
            }

            public WWWFile.DownloadPath LargeNameImageDownloadPath
            {
                get
                {
                    if (null == this.LargeNameImageDownloadPath_)
                    {
                        this.LargeNameImageDownloadPath_ = new WWWFile.DownloadPath(LargeNameImageURL, LargeNameImageFile, UriQuery.ParseSimple(LargeNameImageURL), false);
                    }
                    return this.LargeNameImageDownloadPath_;
                }
            }

        }

        #region STATIC

        private const string CLASSNAME = "ThemeControl";

        public static void Open()
        {
            // Close first so a second Open replaces the old map instead of adding duplicate keys
            // to it.
            Close();
            IsOpened = true;
            var count = Storage<short, ThemeData>.Count;
            Map = new Dictionary<short, Data>(count);
            // Unlike purchase popups, every theme is included with no language filter.
            foreach (KeyValuePair<short, ThemeData> item in Storage<short, ThemeData>.KeyValues)
            {
                var data = new Data(item.Value);
                Map.Add(item.Key, data);
                // Reading these properties here also creates and caches both paths on the wrapper.
                AssetControl.AddDownloadPath(data.SmallNameImageDownloadPath);
                AssetControl.AddDownloadPath(data.LargeNameImageDownloadPath);
            }
        }

        public static Data Find(short code)
        {
            Data data;
            // Null is returned when closed or when no theme has that code.
            if (IsOpened && Map.TryGetValue(code, out data))
            {
                return data;
            }
            return null;
        }

        public static void Close()
        {
            if (IsOpened)
            {
                IsOpened = false;
                Map = null;
            }
        }
        #endregion
    }

}
