namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 스크립트 에셋 자료형.
    /// </summary>
    public class ScriptData : IAsset
    {
        /// <summary>
        /// 스크립트.
        /// </summary>
        public string script;
    }
}
