namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 테마 에셋 자료형.
    /// </summary>
    public class ThemeData : IAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public ThemeData() { }


        /// <summary>
        /// 32bit 로컬 스트링 고유번호.
        /// </summary>
        public int localeName { get; set; }

        /// <summary>
        /// 명패 이미지 경로.
        /// </summary>
        public string nameImageSmall { get; set; }

        /// <summary>
        /// 명패 이미지 경로.
        /// </summary>
        public string nameImageLarge { get; set; }
    }
}
