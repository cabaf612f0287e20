namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// Fandom donation tier; type tells the kinds apart.
    /// </summary>
    public class FandomDonateData : IAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public FandomDonateData() { }


        /// <summary>
        /// 타입.
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 가격.
        /// </summary>
        public int price { get; set; }

        /// <summary>
        /// 팬덤 후원 포인트 수량.
        /// </summary>
        public int quantity { get; set; }

        /// <summary>
        /// 수량.
        /// </summary>
        public int bonusQuantity { get; set; }
    }
}
