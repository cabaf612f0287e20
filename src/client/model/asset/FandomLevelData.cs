namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 팬덤 레벨 에셋.
    /// </summary>
    public class FandomLevelData : IAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public FandomLevelData() { }


        /// <summary>
        /// 필요한 Exp.
        /// </summary>
        public int exp { get; set; }

        /// <summary>
        /// 최대 멤버 수.
        /// </summary>
        public short maxMember { get; set; }
    }
}
