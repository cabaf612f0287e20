namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 로케일 에셋 자료형.
    /// </summary>
    public class LocaleData : IAsset32
    {
        /// <summary>
        /// One localized string per language.
        /// </summary>
        public string[] value;
    }
}
