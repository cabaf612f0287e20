using com.quaretra.superstar.client.model.type;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// Cheer purchase tier, priced in diamonds.
    /// </summary>
    public class FandomCheerData : IAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public FandomCheerData() { }


        /// <summary>
        /// 가격(다이아).
        /// </summary>
        public int price { get; set; }

        /// <summary>
        /// 수량.
        /// </summary>
        public int quantity { get; set; }

        /// <summary>
        /// 보너스 수량.
        /// </summary>
        public int bonusQuantity { get; set; }

        /// <summary>
        /// 유형.
        /// </summary>
        public CheerType type { get; set; }
    }
}
