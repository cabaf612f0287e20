using com.quaretra.superstar.client.model.type;
using Newtonsoft.Json;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 리그 데일리 리워드 자료형.
    /// </summary>
    public class LeagueDailyRewardData : IAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public LeagueDailyRewardData() { }


        /// <summary>
        /// 리워드 종류.
        /// </summary>
        [JsonProperty("paymentCategory")]
        public ItemCategory itemCategory { get; set; }

        /// <summary>
        /// 리그 종류.
        /// </summary>
        [JsonProperty("leagueDailyClass")]
        public LeagueDailyClass leagueClass { get; set; }

        /// <summary>
        /// 티어.
        /// </summary>
        public int grade { get; set; }

        /// <summary>
        /// 보상 수량.
        /// </summary>
        public int quantity { get; set; }
    }
}
