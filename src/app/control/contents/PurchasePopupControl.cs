/*
 * Builds a per-language lookup of purchase popups keyed by code from the stored popup records,
 * queues each popup's image for download, and picks which popup to show for a given scene. Open
 * must run before Find or FindBySceneType; Close discards the map. The last time a scene's popup
 * was confirmed is kept in user prefs, and FindBySceneType offers that scene's popup again only
 * once the 06:00 boundary of the current day has passed that time.
 */
using System;
using System.Text;
using System.Collections.Generic;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;
using UnityEngine;



namespace com.quaretra.superstar.app.control.contents
{
    public class PurchasePopupControl
    {
        public static bool IsOpened { get; private set; }

        public static Dictionary<short, Data> Map { get; private set; }

        public enum ButtonType : int
        {
            BUY = 0,
            SHOP = 1
        }

        public enum UseSceneType : int
        {
            LOBBY = 0,
            GAMEOVER = 1,
            INVENTORY = 2,
            SHOP = 3
        }

        /// <summary>
        /// Read-only wrapper over one stored popup record; the enum properties cast the record's
        /// raw numbers directly, so unknown values pass through uncast-checked.
        /// </summary>
        public class Data
        {
            private PurchasePopupData Asset;
            private WWWFile.DownloadPath PopupImageDownloadPath_;

            public Data(PurchasePopupData asset) { this.Asset = asset; }

            public short Code { get { return Asset.code; } }

            public Language Language { get { return Asset.language; } }

            public ButtonType ButtonType { get { return (ButtonType)Asset.type; } }

            public UseSceneType UseSceneType { get { return (UseSceneType)Asset.usescene; } }

            public ShopPopup.TYPE ShopType { get { return (ShopPopup.TYPE)Asset.refer; } }

            public short OrderIndex { get { return Asset.orderIndex; } }
            public WWWFile.DownloadPath PopupImageDownloadPath
            {
                get
                {
                    // Built once on first access and then reused, so Open and later callers share
                    // the same download path object.
                    if (null == PopupImageDownloadPath_)
                    {
                        string file_url = Asset.popupimgurl;
                        string file_path = AssetControl.MakePurchasePopupImageFilePath(Code);
                        PopupImageDownloadPath_ = new WWWFile.DownloadPath(file_url, file_path, UriQuery.ParseSimple(file_url), false);
                    }
                    return PopupImageDownloadPath_;
                }
            } 
        }
        #region STATIC

        private const string CLASSNAME = "PurchasePopupControl";
        public static void Open()
        {
            // Resets any earlier state, so calling Open again rebuilds the map from scratch.
            Close();
            IsOpened = true;
            var count = Storage<short, PurchasePopupData>.Count;
            // Capacity is the full record count even though only the current language's entries
            // are added.
            Map = new Dictionary<short, Data>(count);
            var list = Storage<short, PurchasePopupData>.First;
            while (null != list)
            {
                var item = list.Value;
                // The cursor is advanced before the record is handled, so the loop walks the whole
                // linked list regardless of the filter.
                list = list.Next;
                // Only records whose language matches the active locale enter the map; others are
                // skipped and their images are not queued.
                if ((short)item.Value.language == LocaleControl.LanguageCode)
                {
                    var data = new Data(item.Value);
                    Map.Add(item.Key, data);
                    AssetControl.AddDownloadPath(data.PopupImageDownloadPath);
                }
            }
        }

        public static Data Find(short code)
        {
            Data data;
            // Returns null both when the control is closed and when the code is absent.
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

        public static void SetPurchasePopupConfirmTimeMs(UseSceneType type, long timeMs)
        {
            // The pref key ends with the scene's number, e.g. GAMEOVER writes
            // "PurchasePopupConfirmTimeMs1".
            UserControl.Prefs.SetString("PurchasePopupConfirmTimeMs" + ((int)type).ToString(), timeMs.ToString(), false);
        }

        private static long GetPurchasePopupConfirmTimeMs(UseSceneType type)
        {
            // With nothing stored the default "-1" is parsed.
            return long.Parse(UserControl.Prefs.GetString("PurchasePopupConfirmTimeMs" + ((int)type).ToString(), "-1"));
        }

        public static Data FindBySceneType(UseSceneType type)
        {
            DateTime confirmTime = TimeExtension.MsToDateTime(GetPurchasePopupConfirmTimeMs(type));
            DateTime openableTime;
            DateTime currentDate = TimeControl.CurrentTime.Date;
            // The cutoff is 06:00 on today's date, e.g. on a day where the current time is 14:00
            // the cutoff is 06:00 of that same day.
            openableTime = currentDate.AddHours(6d);
            // A confirm at 23:00 yesterday is before today's 06:00, so a popup is offered; a
            // confirm at 07:00 today is not, so null is returned until the next day's cutoff.
            if (openableTime > confirmTime)
            {
                // Returns the first scene match the dictionary enumerates; OrderIndex is not
                // consulted.
                foreach (Data item in Map.Values)
                {
                    if (item.UseSceneType == type)
                    {
                        return item;
                    }
                }
            }
            else
            {
                return null;
            }

            return null;
        }

        #endregion
    }
}
