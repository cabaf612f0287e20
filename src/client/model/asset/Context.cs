/*
 * Asset version manifest: an overall int version plus a map from key to file name and per-file
 * version. ToString writes the whole manifest as indented JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 에셋 버전에 대한 값. 
    /// </summary>
    public class AssetContext
    {
        public int version;
        public IDictionary<string, Context> context;
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented).ToString();
        }


        public class Context
        {
            public string file;
            public int version;
        }
    }
}
