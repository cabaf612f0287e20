namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 리그 팝업 리스트 데이터.
    /// </summary>
    public class LeagueWeeklyInfoData : IAsset
    {
        /// <summary>
        /// 강등 인원.
        /// </summary>
        public short degrade;
        /// <summary>
        /// 승급 인원.
        /// </summary>
        public short promote;
        /// <summary>
        /// 등급 이름.
        /// </summary>
        public int className;
        /// <summary>
        /// 텍스트 색상.
        /// </summary>
        public string classColor;
    }
}
