namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 레벨 데이터 에셋 자료형.
    /// </summary>
    public class LevelData : IAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public LevelData() { }


        /// <summary>
        /// 필요한 Exp.<br/>
        /// 서버 이전으로 사용하지 않음 : 5700feat.
        /// </summary>
        public int exp { get; set; }

        /// <summary>
        /// 누적 Exp.
        /// </summary>
        public int accrueExp { get; set; }

        /// <summary>
        /// 점수 보상 Rate.
        /// </summary>
        public float scoreBonus { get; set; }

        /// <summary>
        /// RP 보상 Rate.
        /// </summary>
        public float rpBonus { get; set; }
    }
}
