namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// NPC opponent in the league.
    /// </summary>
    public class LeagueNpcData : IAsset
    {
        /// <summary>
        /// Parameterless constructor, needed so the object can be built on load.
        /// </summary>
        public LeagueNpcData() { }

        /// <summary>
        /// 닉네임 로컬라이징.
        /// </summary>
        public int nickname { get; set; }

        /// <summary>
        /// 아티스트 고유번호 값.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("artistID")] public short artist { get; set; }
    }
}
