using com.quaretra.superstar.client.itf;
using Newtonsoft.Json;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 그룹(아이돌) 에셋 자료형.
    /// </summary>
    public class GroupData : IAsset, ISorted, ITiming
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public GroupData() { }


        /// <summary>
        /// 착용 슬롯.
        /// </summary>
        [JsonProperty("equipableSlot")] public short memberCount { get; set; }

        /// <summary>
        /// 32bit 로컬 스트링 고유번호.
        /// </summary>
        public int localeName { get; set; }

        /// <summary>
        /// 그룹 엠블럼 이미지 경로.
        /// </summary>
        public string emblemImage { get; set; }

        /// <summary>
        /// 엠블럼 GUI에서 표시될 순서. <see cref="emblemImage"/>, <see cref="emblemBuiltInResId"/>와 같이 사용.
        /// </summary>
        public System.Nullable<short> emblemIndex { get; set; }

        /// <summary>
        /// 엠블럼을 꼬리표에 사용할 때 표시할 그룹의 엠블럼 리소스 path.
        /// </summary>
        public string emblemBuiltInResId { get; set; }

        /// <summary>
        /// 노출 시작 시간.
        /// </summary>
        [JsonProperty("displayStartAt")]
        public System.Nullable<long> timeStartAt { get; set; }

        /// <summary>
        /// 노출 종료 시간.
        /// </summary>
        [JsonProperty("displayEndAt")]
        public System.Nullable<long> timeEndAt { get; set; }

        /// <summary>
        /// 오름차순 인덱스.
        /// </summary>
        [JsonProperty("orderIndex")]
        public short index { get; set; }
    }
}
