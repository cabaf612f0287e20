using Newtonsoft.Json;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 16bit 고유번호 에셋.
    /// </summary>
    public abstract class IAsset
    {
        /// <summary>
        /// 고유번호.
        /// </summary>
        public short code;
    }

    /// <summary>
    /// 32bit 고유번호 에셋.
    /// </summary>
    public abstract class IAsset32
    {
        /// <summary>
        /// 고유번호.
        /// </summary>
        [JsonProperty("code")]
        public int code32;
    }

    /// <summary>
    /// 64bit 고유번호 에셋.
    /// </summary>
    public abstract class IAsset64
    {
        /// <summary>
        /// 고유번호.
        /// </summary>
        [JsonProperty("code")]
        public long code64;
    }

    /// <summary>
    /// 문자열 고유번호 에셋.
    /// </summary>
    public abstract class IAssetStr
    {
        /// <summary>
        /// 고유번호.
        /// </summary>
        [JsonProperty("code")]
        public string codeStr;
    }
}
