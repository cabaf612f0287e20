namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 테마 상점 에셋 자료형.
    /// </summary>
    public class ThemeStoreData : IAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public ThemeStoreData() { }
    }
}
