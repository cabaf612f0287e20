/*
 * Wraps each CardIntensifyFailBenefit row in a Data that exposes its item category and quantity,
 * keyed by the row's storage key. Lookups work by raw code or by card grade, and return null while
 * closed or when nothing matches. Open rebuilds the map from current storage each time, after
 * Close resets it.
 */
using System.Collections.Generic;
using com.quaretra.superstar.client.model.type;
using UnityEngine;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
    public class CardIntensifyFBControl
    {
        private const string CLASSNAME = "CardIntensifyFBControl";
        
        public static Dictionary<short, Data> Map { get; private set; }
        
        public static bool IsOpened { get; private set; }
        
        public static void Open()
        {
            Close();
            
            IsOpened = true;
            
            int count = Storage<short, CardIntensifyFailBenefit>.Count;
            
            Map = new Dictionary<short, Data>(count);
            
            foreach (var pair in Storage<short, CardIntensifyFailBenefit>.KeyValues)
            {
                var data= new Data(pair.Value);
                Map.Add(pair.Key, data);
            }
        }

        public static Data Find(short code)
        {
            Data control;
            return IsOpened && Map.TryGetValue(code, out control) ? control : null;
        }
        
        /// <summary>
        /// Casts the grade's numeric enum value to short, so a grade finds a row only if that row
        /// is keyed by that value.
        /// </summary>
        public static Data Find(CardGrade grade)
        {
            Data control;
            return IsOpened && Map.TryGetValue((short)grade, out control ) ? control : null;
        }
        
        /// <summary>
        /// Returns early when already closed, so calling it twice does nothing more.
        /// </summary>
        public static void Close()
        {
            if (IsOpened == false)
                return;
            
            IsOpened = false;
            
            Map = null;
        }
        
        public class Data
        {
            CardIntensifyFailBenefit Asset;
            
            public Data(CardIntensifyFailBenefit asset)
            {
                Asset = asset;
            }

            public ItemCategory ItemType
            {
                get
                {
                    return Asset.itemCategory;
                }
            }
            
            public int Quantity
            {
                get
                {
                    return Asset.quantity;
                }
            }
        }
        
    }
    
}
