/*
 * Loads the intensify table. Each stored row becomes a map from a 0 to 29 grade-level slot to an
 * Item holding a rate and a price. Slots run C1 to C5, B1 to B5, A1 to A5, S1 to S5, then R1 to
 * R10. GetCode turns a grade and level into the same numbering, so the Find overloads can look up
 * by raw codes or by grade and level. Every lookup returns null while the control is closed or
 * when a code does not match.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.client.model.type;
using UnityEngine;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
    public class CardIntensifyControl
    {
        private const string CLASSNAME = "CardIntensifyControl";
        
        /// <summary>
        /// The outer key is the storage row key. Find(grade, level) also looks it up with GetCode's
        /// result, so rows are treated as keyed by the same slot numbering.
        /// </summary>
        public static Dictionary<short, Dictionary<short, Item>> Map { get; private set; }
        
        public static bool IsOpened { get; private set; }
        
        public static void Open()
        {
            Close();
            
            IsOpened = true;
            
            Map = new Dictionary<short, Dictionary<short, Item>>(Storage<short, CardIntensifyData>.Count);
            
            foreach (var pair in Storage<short, CardIntensifyData>.KeyValues)
            {
                // Inner keys 0 to 29 are fixed positions matching GetCode. Changing this order
                // without changing GetCode would pair the wrong rate and price with a level.
                var map = new Dictionary<short, Item>();
                
                var asset = pair.Value;
                map.Add(0, new Item(asset.C1, asset.C1Price));
                map.Add(1, new Item(asset.C2, asset.C2Price));
                map.Add(2, new Item(asset.C3, asset.C3Price));
                map.Add(3, new Item(asset.C4, asset.C4Price));
                map.Add(4, new Item(asset.C5, asset.C5Price));
                map.Add(5, new Item(asset.B1, asset.B1Price));
                map.Add(6, new Item(asset.B2, asset.B2Price));
                map.Add(7, new Item(asset.B3, asset.B3Price));
                map.Add(8, new Item(asset.B4, asset.B4Price));
                map.Add(9, new Item(asset.B5, asset.B5Price));
                map.Add(10, new Item(asset.A1, asset.A1Price));
                map.Add(11, new Item(asset.A2, asset.A2Price));
                map.Add(12, new Item(asset.A3, asset.A3Price));
                map.Add(13, new Item(asset.A4, asset.A4Price));
                map.Add(14, new Item(asset.A5, asset.A5Price));
                map.Add(15, new Item(asset.S1, asset.S1Price));
                map.Add(16, new Item(asset.S2, asset.S2Price));
                map.Add(17, new Item(asset.S3, asset.S3Price));
                map.Add(18, new Item(asset.S4, asset.S4Price));
                map.Add(19, new Item(asset.S5, asset.S5Price));
                map.Add(20, new Item(asset.R1, asset.R1Price));
                map.Add(21, new Item(asset.R2, asset.R2Price));
                map.Add(22, new Item(asset.R3, asset.R3Price));
                map.Add(23, new Item(asset.R4, asset.R4Price));
                map.Add(24, new Item(asset.R5, asset.R5Price));
                map.Add(25, new Item(asset.R6, asset.R6Price));
                map.Add(26, new Item(asset.R7, asset.R7Price));
                map.Add(27, new Item(asset.R8, asset.R8Price));
                map.Add(28, new Item(asset.R9, asset.R9Price));
                map.Add(29, new Item(asset.R10, asset.R10Price));
                
                Map.Add(pair.Key, map);
            }
        }
        

        /// <summary>
        /// Builds a key from the enum name and level. For example, grade B with level 3 gives "B3",
        /// which maps to 7, and R with 10 gives "R10", which maps to 29. Levels above 5 for C to S,
        /// above 10 for R, or below 1 return -1.
        /// </summary>
        public static short GetCode(CardGrade grade, short level)
        {
            string key = string.Format("{0}{1}", grade, level);
            switch (key)
            {
                case "C1":      return 0;
                case "C2":      return 1;
                case "C3":      return 2;
                case "C4":      return 3;
                case "C5":      return 4;
                case "B1":      return 5;
                case "B2":      return 6;
                case "B3":      return 7;
                case "B4":      return 8;
                case "B5":      return 9;
                case "A1":      return 10;
                case "A2":      return 11;
                case "A3":      return 12;
                case "A4":      return 13;
                case "A5":      return 14;
                case "S1":      return 15;
                case "S2":      return 16;
                case "S3":      return 17;
                case "S4":      return 18;
                case "S5":      return 19;
                case "R1":      return 20;
                case "R2":      return 21;
                case "R3":      return 22;
                case "R4":      return 23;
                case "R5":      return 24;
                case "R6":      return 25;
                case "R7":      return 26;
                case "R8":      return 27;
                case "R9":      return 28;
                case "R10":     return 29;
                default:        return -1;
            }
            
        }

        public static Dictionary<short, Item> Find(short code)
        {
            Dictionary<short, Item> map;
            return IsOpened && Map.TryGetValue(code, out map) ? map : null;
        }

        /// <summary>
        /// Both keys are slot codes. Returns null if the table is closed, if the row is missing, or
        /// if the row lacks subCode.
        /// </summary>
        public static Item Find(short code, short subCode)
        {
            if (IsOpened)
            {
                var script = Find(code);
                Item control;
                if (script != null && script.TryGetValue(subCode, out control))
                    return control;
            }
            return null;
        }
        
        public static Dictionary<short, Item> Find(CardGrade grade, short level)
        {
            if (IsOpened)
            {
                short code = GetCode(grade, level);
                if (code != -1)
                    return Find(code);
            }
            return null;
        }

        /// <summary>
        /// For example, A2 intensified with C1 gives code 11 and subCode 0, which reads Map[11][0].
        /// Either grade-level pair being out of range gives null.
        /// </summary>
        public static Item Find(CardGrade grade, short level, CardGrade subGrade, short subLevel)
        {
            if (IsOpened)
            {
                short code = GetCode(grade, level);
                if (code != -1)
                {
                    short subCode = GetCode(subGrade, subLevel);
                    if (subCode != -1)
                        return Find(code, subCode);
                }
            }
            return null;
        }
        
        public static void Close()
        {
            if (IsOpened == false)
                return;
            
            IsOpened = false;
            
            Map = null;
        }
        
        /// <summary>
        /// Plain holder for one slot's rate and price. Its setters are public, so a change alters
        /// the shared table entry until the next Open.
        /// </summary>
        public class Item
        {
            public Item(double rate, int price)
            {
                Rate = rate;
                Price = price;
            }
            public double Rate{ get; set; }
            public int Price{ get; set;}
            
        }
        
    }
}
