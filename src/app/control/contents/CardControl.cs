/*
 * Holds the card artwork used by card views and a per-card lookup table. LoadTextures fills static
 * dictionaries and lists of tier frames and level badges from Resources. The getters hand those
 * textures out by grade. UnloadTextures releases them and nulls the fields, so LoadTextures must
 * run again before any getter is used. Separately, Open wraps every stored CardData in a Data
 * keyed by card code and queues both image downloads of each card with AssetControl. Find answers
 * only while the map is open, and Close drops it. The texture set and the card map do not depend
 * on each other.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.client.model.asset;
using UnityEngine;

namespace com.quaretra.superstar.app.control.contents
{
    public static class CardControl
    {
        private const string CLASSNAME = "CardControl";
        
        
        public enum SIZE
        {
            Small,
            Large
        }
        
        /// <summary>
        /// Loaded from fixed Resources paths by LoadTextures; these are null until then and are
        /// released again by UnloadTextures.
        /// </summary>
        public static Texture2D NullTexture;
        public static Texture2D EmptySmallTierTexture;
        public static Texture2D EmptyLargeTierTexture;
        /// <summary>
        /// Tier dictionaries hold every grade from C through R. The level dictionaries below skip
        /// R, whose levels are drawn from the digit lists instead.
        /// </summary>
        public static Dictionary<CardGrade, Texture2D> SmallTierTextures;
        public static Dictionary<CardGrade, Texture2D> LargeTierTextures;
        public static Dictionary<CardGrade, Texture2D[]> SmallLevelTextures;
        public static Dictionary<CardGrade, Texture2D[]> LargeLevelTextures;
        /// <summary>
        /// Ten digit textures, where index s holds file rs_s (small) or rs (large), used as level
        /// badges for R cards.
        /// </summary>
        public static List<Texture2D> SmallLevelTextures_RCard;
        public static List<Texture2D> LargeLevelTextures_RCard;
        
        public static void LoadTextures()
        {
            NullTexture = Resources.Load<Texture2D>("Texture/Cards/Photos/empty");
            EmptySmallTierTexture = Resources.Load<Texture2D>("Texture/Cards/Tiers/small_empty");
            EmptyLargeTierTexture = Resources.Load<Texture2D>("Texture/Cards/Tiers/large_empty");
            
            SmallTierTextures = new Dictionary<CardGrade, Texture2D>();
            LargeTierTextures = new Dictionary<CardGrade, Texture2D>();
            SmallLevelTextures = new Dictionary<CardGrade, Texture2D[]>();
            LargeLevelTextures = new Dictionary<CardGrade, Texture2D[]>();
            
            
            // Walks the grades by incrementing the enum from C until it passes R, so it relies on
            // the grades between them being consecutive values. Each grade gets its small and
            // large tier frame; for example, grade C loads small_c and large_c.
            CardGrade grade = CardGrade.C;
            do
            {
                string gradeString = grade.ToString().ToLower();
                
                SmallTierTextures.Add(grade, Resources.Load<Texture2D>(string.Format("Texture/Cards/Tiers/small_{0}", gradeString)));
                LargeTierTextures.Add(grade, Resources.Load<Texture2D>(string.Format("Texture/Cards/Tiers/large_{0}", gradeString)));
                
                // Non-R grades get five level badges from files suffixed _1 to _5, stored at array
                // index 0 to 4, so level n sits at index n-1.
                if (grade != CardGrade.R)
                {
                    int length = 5;
                    var small = new Texture2D[length];
                    var large = new Texture2D[length];
                    
                    for (int i = 0; i < length; i++)
                    {
                        small[i] = Resources.Load<Texture2D>(string.Format("Texture/Cards/Levels/small_{0}_{1}", gradeString, i + 1));
                        large[i] = Resources.Load<Texture2D>(string.Format("Texture/Cards/Levels/large_{0}_{1}", gradeString, i + 1));
                    }
                    
                    SmallLevelTextures.Add(grade, small);
                    LargeLevelTextures.Add(grade, large);
                }
                
                ++grade;
            } while (grade <= CardGrade.R);
            
            // Filled with the files for digits 0 to 9 in order, so the list index equals the
            // digit.
            SmallLevelTextures_RCard = new List<Texture2D>(16);
            LargeLevelTextures_RCard = new List<Texture2D>(16);
            for (int s = 0; s < 10; ++s)
            {
                SmallLevelTextures_RCard.Add(Resources.Load<Texture2D>(string.Format("Texture/Cards/RNum/rs_{0}", s)));
                LargeLevelTextures_RCard.Add(Resources.Load<Texture2D>(string.Format("Texture/Cards/RNum/r{0}", s)));
            }
        }
        
        /// <summary>
        /// For R cards the grade is ignored, and each call returns a fresh array copied from the
        /// digit list. Otherwise the shared array is returned. A grade with no entry, such as R
        /// with isRCard false, throws KeyNotFoundException. Both paths need LoadTextures to have
        /// run.
        /// </summary>
        public static Texture2D[] GetSmallLevelTextures(bool isRCard, CardGrade grade)
        {
            if (isRCard == false)
                return SmallLevelTextures[grade];
            else
                return SmallLevelTextures_RCard.ToArray();
        }
        
        public static Texture2D[] GetLargeLevelTextures(bool isRCard, CardGrade grade)
        {
            if (isRCard == false)
                return LargeLevelTextures[grade];
            else
                return LargeLevelTextures_RCard.ToArray();
        }
        
        /// <summary>
        /// Each collection is released, cleared and set to null only if it is present, so a second
        /// call, or a call before LoadTextures, skips it. Afterwards the getters fail until
        /// LoadTextures runs again.
        /// </summary>
        public static void UnloadTextures()
        {
            UnloadTexture.Unload(ref NullTexture);
            UnloadTexture.Unload(ref EmptySmallTierTexture);
            UnloadTexture.Unload(ref EmptyLargeTierTexture);
            
            if (SmallTierTextures != null)
            {
                UnloadTexture.UnloadAssetCollection(SmallTierTextures.Values);
                SmallTierTextures.Clear();
                SmallTierTextures = null;
            }
            if (LargeTierTextures != null)
            {
                UnloadTexture.UnloadAssetCollection(LargeTierTextures.Values);
                LargeTierTextures.Clear();
                LargeTierTextures = null;
            }
            
            if (SmallLevelTextures != null)
            {
                UnloadTexture.UnloadAssetsArrayCollection(SmallLevelTextures.Values);
                SmallLevelTextures.Clear();
                SmallLevelTextures = null;
            }
            if (LargeLevelTextures != null)
            {
                UnloadTexture.UnloadAssetsArrayCollection(LargeLevelTextures.Values);
                LargeLevelTextures.Clear();
                LargeLevelTextures = null;
            }
            
            if (SmallLevelTextures_RCard != null)
            {
                UnloadTexture.UnloadAssetCollection(SmallLevelTextures_RCard.ToArray());
                SmallLevelTextures_RCard.Clear();
                SmallLevelTextures_RCard = null;
            }
            if (LargeLevelTextures_RCard != null)
            {
                UnloadTexture.UnloadAssetCollection(LargeLevelTextures_RCard.ToArray());
                LargeLevelTextures_RCard.Clear();
                LargeLevelTextures_RCard = null;
            }
        }
        
        public static bool IsOpened { get; private set; }
        
        public static Dictionary<short, Data> Map { get; private set; }
        
        /// <summary>
        /// Close runs first to reset state, then the map is rebuilt from scratch and sized to the
        /// storage row count.
        /// </summary>
        public static void Open()
        {
            Close();
            
            IsOpened = true;
            
            int count = Storage<short, CardData>.Count;
            
            Map = new Dictionary<short, Data>(count);
            
            foreach (var pair in Storage<short, CardData>.KeyValues)
            {
                // Building a Data also resolves the card's group, artist and theme. Reading the
                // two path properties here creates and caches them, so every card's images are
                // queued.
                var control = new Data(pair.Value);
                Map.Add(pair.Key, control);
                
                AssetControl.AddDownloadPath(control.SmallImageDownloadPath);   // 카드 작은 이미지
                AssetControl.AddDownloadPath(control.LargeImageDownloadPath);   // 카드 큰 이미지
            }
        }
        
        /// <summary>
        /// Returns null when the map is closed or the code is unknown, rather than throwing.
        /// </summary>
        public static Data Find(short code)
        {
            Data control;
            return IsOpened && Map.TryGetValue(code, out control) ? control : null;
        }
        
        public static void Close()
        {
            if (IsOpened == false)
                return;

            IsOpened = false;
            
            Map = null;
        }
        
        
        /// <summary>
        /// Read-only view over one CardData row plus the group, artist and theme it refers to.
        /// </summary>
        public class Data
        {
            CardData Raw;
            WWWFile.DownloadPath SmallImageDownloadPath_;
            WWWFile.DownloadPath LargeImageDownloadPath_;
            GroupData GroupRaw;
            
            public Data(CardData raw)
            {
                Raw = raw;
                // Raw must be set first because the code properties read it. Artist and Theme are
                // looked up once here, so they reflect what ArtistControl and ThemeControl hold at
                // the moment CardControl.Open runs.
                GroupRaw = Storage<short, GroupData>.Find(GroupCode);
                
                Artist = ArtistControl.Find(ArtistCode);
                Theme = ThemeControl.Find(ThemeCode);
            }
            
            public short Code
            {
                get
                {
                    return Raw.code;
                }
            }
            
            public short GroupCode
            {
                get
                {
                    return Raw.group;
                }
            }
            
            public short ArtistCode
            {
                get
                {
                    return Raw.artist;
                }
            }
            
            public short ThemeCode
            {
                get
                {
                    return Raw.theme;
                }
            }
            
            /// <summary>
            /// Built on first access and then cached. The local file path is derived from the card
            /// code, and the URL comes from the row.
            /// </summary>
            public WWWFile.DownloadPath SmallImageDownloadPath
            {
                get
                {
                    if (SmallImageDownloadPath_ == null)
                    {
                        string url = Raw.cardImageSmall;
                        string filePath = AssetControl.MakeCardSmallImageFilePath(Code);
                        SmallImageDownloadPath_ = new WWWFile.DownloadPath(url, filePath, UriQuery.ParseSimple(url), false);
                    }
                    return SmallImageDownloadPath_;
                }
            }
            
            public WWWFile.DownloadPath LargeImageDownloadPath
            {
                get
                {
                    if (LargeImageDownloadPath_ == null)
                    {
                        string url = Raw.cardImageLarge;
                        string filePath = AssetControl.MakeCardLargeImageFilePath(Code);
                        LargeImageDownloadPath_ = new WWWFile.DownloadPath(url, filePath, UriQuery.ParseSimple(url), false);
                    }
                    return LargeImageDownloadPath_;
                }
            }
            
            /// <summary>
            /// Localized through LocaleControl from the group row's locale key on every read.
            /// </summary>
            public string GroupName
            {
                get
                {
                    return LocaleControl.GetString(GroupRaw.localeName);
                }
            }
            
            public int GroupIndex
            {
                get
                {
                    return GroupRaw.index;
                }
            }
            
            public ArtistControl.Data Artist { get; set; }
            public ThemeControl.Data Theme { get; set; }
        }
    }
}
