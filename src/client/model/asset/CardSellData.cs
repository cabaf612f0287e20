/*
 * One row per inherited code, holding a single int price.
 */
namespace com.quaretra.superstar.client.model.asset
{
    public class CardSellData : IAsset
    {
        public CardSellData() { }

        /// <summary>
        /// 가격(RP).
        /// </summary>
        public int price { get; set; }
    }
}
