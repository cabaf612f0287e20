/*
 * Loads client script rows into a map by code and acts on the ones it recognizes. For the in-game
 * gem script, it parses the text into IngameLoadingGemData.Instance. It then queues a download for
 * each non-empty note resource and icon, with local paths built from the slot and the resource
 * index. Close drops both the map and that shared instance, so the gem data exists only while this
 * control is open.
 */
using System.Collections.Generic;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;
using Newtonsoft.Json;
using com.quaretra.superstar.app.view.ingame;

namespace com.quaretra.superstar.app.control.contents
{
    public static class ClientScriptControl
    {
        private const string CLASSNAME = "ClientScriptControl";
        
        public static bool IsOpened { get; private set; }
        
        public static void Open()
        {
            Close();
            
            IsOpened = true;
            
            int count = Storage<short, ScriptData>.Count;
            Map = new Dictionary<short, Data>(count);
            foreach (var pair in Storage<short, ScriptData>.KeyValues)
            {
                var data = new Data(pair.Value);
                Map.Add(pair.Key, data);
                
                // The code is cast to TYPE, and only code 0 triggers the gem handling; rows with
                // any other code are only stored.
                switch ((TYPE)data.Code)
                {
                    case TYPE.IngameGemResource:
                        IngameLoadingGemData.Instance = IngameLoadingGemData.Parse(data.Script);
                        for (int slot = 0; slot < IngameLoadingGemData.Instance.Items.Length; slot++)
                        {
                            var item = IngameLoadingGemData.Instance.Items[slot];
                            // Empty or null entries are skipped but still advance index, so each
                            // resource keeps a path tied to its position. For example, slot 2
                            // index 3 always maps to the same file.
                            for (int index = 0; index < item.resource.Length; index++)
                            {
                                string resource = item.resource[index];
                                if (string.IsNullOrEmpty(resource))
                                    continue;
                                
                                var filePath = AssetControl.MakeGemNotePath(item.slot, index);
                                AssetControl.AddDownloadPath(new WWWFile.DownloadPath(resource, filePath, UriQuery.ParseSimple(resource), false));
                            }
                            
                            // One icon per slot, queued only when the icon URL is set.
                            if (!string.IsNullOrEmpty(item.icon))
                            {
                                var resource = item.icon;
                                var filePath = AssetControl.MakeGemIconPath(item.slot);
                                AssetControl.AddDownloadPath(new WWWFile.DownloadPath(resource, filePath, UriQuery.ParseSimple(resource), false));
                            }
                        }
                        break;
                }
            }
        }
        
        public static void Close()
        {
            if (IsOpened == false)
                return;
            
            IsOpened = false;
            
            Map = null;
            
            IngameLoadingGemData.Instance = null;
        }
        
        public enum TYPE
        {
            IngameGemResource = 0
        }
        
        public static Dictionary<short, Data> Map { get; private set; }
        
        /// <summary>
        /// Requires Open first, because Map is null before it and after Close.
        /// </summary>
        public static Data GetData(short code)
        {
            Data data;
            if (Map.TryGetValue(code, out data))
                return data;
            return null;
        }
        
        public class Data
        {
            public Data(ScriptData asset)
            {
                Asset = asset;
            }
            
            ScriptData Asset{ get; set;}
            
            public short Code
            {
                get
                {
                    return Asset.code;
                }
            }
            
            public string Script
            {
                get
                {
                    return Asset.script;
                }
            }
            /// <summary>
            /// Returns the raw asset serialized as indented JSON through Newtonsoft.Json.
            /// </summary>
            public override string ToString()
            {
                return (JsonConvert.SerializeObject(Asset, Formatting.Indented).ToString());
            }
        }
    }
}
