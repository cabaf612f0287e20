using com.quaretra.superstar.client.itf;
using Newtonsoft.Json;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 상점 에셋.
    /// </summary>
    public abstract class IStoreAsset : IAsset, ITiming
    {
        /// <summary>
        /// 수량.
        /// </summary>
        public int quantity;

        /// <summary>
        /// 보너스 수량.
        /// </summary>
        public int bonusQuantity;

        /// <summary>
        /// 플랫폼.
        /// </summary>
        [JsonProperty("targetDevice")]
        public int targetChannel;

        /// <summary>
        /// 판매 시작 시간.
        /// </summary>
        [JsonProperty("sellStartAt")]
        public System.Nullable<long> timeStartAt { get; set; }

        /// <summary>
        /// 판매 종료 시간.
        /// </summary>
        [JsonProperty("sellEndAt")]
        public System.Nullable<long> timeEndAt { get; set; }
    }

    /// <summary>
    /// 정렬되는 상점 에셋.
    /// </summary>
    public abstract class IOrderedStoreAsset : IStoreAsset, ISorted
    {
        /// <summary>
        /// 오름차순 인덱스.
        /// </summary>
        [JsonProperty("orderIndex")]
        public short index { get; set; }
    }

    /// <summary>
    /// 게임 재화로 구매하는 상점 에셋.
    /// </summary>
    public abstract class IOrderedStoreGameMoneyAsset : IOrderedStoreAsset
    {
        /// <summary>
        /// 가격.
        /// </summary>
        public int price;
    }

    /// <summary>
    /// 현금으로 구매하는 상점 에셋.
    /// </summary>
    public abstract class IOrderedStoreRealMoneyAsset : IOrderedStoreAsset
    {
        /// <summary>
        /// 가격.
        /// </summary>
        public double price;
    }
}
