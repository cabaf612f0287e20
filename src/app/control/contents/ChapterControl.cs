/*
 * Builds the chapter table. Each ChapterData row becomes a Data holding its music rows sorted by
 * stage. Open then places the chapters in OrderList and gives each a StageStart equal to the total
 * stage count of the chapters before it. DisplayedMusicCount ends as the sum of all stage counts.
 * Data resolves its music controls lazily, so MusicControl needs to be open only by the first
 * MusicControlDatas access.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.client.model.asset;

namespace com.quaretra.superstar.app.control.contents
{
    public static class ChapterControl
    {
        private const string CLASSNAME = "ChapterControl";
        
        public static bool IsOpened { get; private set; }
        
        /// <summary>
        /// Reset and recomputed by Open; it keeps its last value after Close.
        /// </summary>
        public static int DisplayedMusicCount = 0;
        
        public static void Open()
        {
            Close();
            
            IsOpened = true;
            
            int count = Storage<short, MusicData>.Count;
            
            Map = new Dictionary<short, Data>(count);
            foreach (var pair in Storage<short, ChapterData>.KeyValues)
            {
                var data = new Data(pair.Value);
                Map.Add(pair.Key, data);
            }
            // Before placement, orderIndex is overwritten with the code, so Index equals Code and
            // each chapter goes into the slot numbered by its code. Codes are therefore expected
            // to run from 0 to count-1.
            OrderList = new FastArray<Data>(Map.Count, Map.Count);
            foreach (var data in Map.Values)
            {
                // This writes into the ChapterData object that the Data holds, not into a copy.
                data.Asset.orderIndex = data.Code;
                OrderList[(int)data.Index] = data;
            }
            
            DisplayedMusicCount = 0;
            // Running total in slot order. For example, chapters with 3, 4 and 2 stages get
            // StageStart 0, 3 and 7, and DisplayedMusicCount ends at 9.
            for(int i = 0; i < OrderList.Count; i++)
            {
                Data procData = OrderList[i];
                procData.StageStart = (short)DisplayedMusicCount;
                DisplayedMusicCount += procData.StageCount;
            }
        }
        
        public static void Close()
        {
            if (IsOpened == false)
                return;
            
            IsOpened = false;
            
            Map = null;
            OrderList = null;
        }
        
        public static Dictionary<short, Data> Map { get; private set; }
        
        public static FastArray<Data> OrderList { get; private set; }
        
        /// <summary>
        /// Requires Open first, because Map is null before it and after Close. Negative codes
        /// return null without a lookup.
        /// </summary>
        public static Data GetData(short code)
        {
            if (code < 0)
                return null;
            
            Data data;
            if (Map.TryGetValue(code, out data))
                return data;
            return null;
        }

        public class Data
        {
            public Data(ChapterData asset)
            {
                Asset = asset;
                // Asset must be set first because Code reads it. Every stored music row is scanned
                // for each chapter, keeping those whose chapter equals this code.
                MusicAssets = new List<MusicData>();
                
                foreach (var music in Storage<short, MusicData>.Values)
                {
                    if (music.chapter != Code)
                        continue;
                    MusicAssets.Add(music);
                }
                
                // Sorts ascending by stage. List.Sort is not stable, so rows with an equal stage
                // may come out in any order.
                MusicAssets.Sort((MusicData l, MusicData r) =>
                                 {
                                     return l.stage < r.stage ? -1 : l.stage > r.stage ? 1 : 0;
                                 });
            }
            
            public ChapterData Asset { get; private set; }
            
            public short Code
            {
                get
                {
                    return Asset.code;
                }
            }
            
            public short Index
            {
                get
                {
                    return Asset.orderIndex;
                }
            }
            
            public short UnlockStars
            {
                get
                {
                    return Asset.unlockStars;
                }
            }
            
            public client.model.type.ItemCategory? RewardType
            {
                get
                {
                    return Asset.rewardCategory;
                }
            }
            
            public int? RewardQuantity
            {
                get
                {
                    return Asset.quantity;
                }
            }
            
            public List<MusicData> MusicAssets { get; private set; }
            
            public short StageStart { get; set; }
            
            public short StageCount
            {
                get
                {
                    return (short)MusicAssets.Count;
                }
            }

            
            /// <summary>
            /// Excluded from serialization, and built on the first read of MusicControlDatas.
            /// </summary>
            [NonSerialized]
            FastArray<MusicControl.Data> MusicControlDatas_;
            /// <summary>
            /// Converted in stage order from MusicAssets through MusicControl.GetData and then
            /// cached, so later changes in MusicControl are not reflected.
            /// </summary>
            public FastArray<MusicControl.Data> MusicControlDatas
            {
                get
                {
                    if (MusicControlDatas_ == null)
                    {
                        MusicControlDatas_ = new FastArray<MusicControl.Data>(MusicAssets.Count);
                        for (int i = 0; i < MusicAssets.Count; ++i)
                            MusicControlDatas_.Add(MusicControl.GetData(MusicAssets[i].code));
                    }
                    return MusicControlDatas_;
                }
            }
        }
    }
}
