using com.quaretra.superstar.client.itf;
using com.quaretra.superstar.client.model.type;
using Newtonsoft.Json;

namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 단계 별 출석
    /// </summary>
    public class EventData : IAsset, ISorted, ITiming
    {
        /// <summary>
        /// 이벤트 home 표시 설명(key).
        /// </summary>
        public System.Nullable<int> localeTitle;


        /// <summary>
        /// 단계별 출석 특전 설명(key).
        /// </summary>
        public System.Nullable<int> localeTarget;

        /// <summary>
        /// 이벤트 언어.
        /// </summary>
        public short targetLanguage;

        /// <summary>
        /// 이벤트 플랫폼.
        /// </summary>
        [JsonProperty("targetDevice")]
        public int targetChannel;

        /// <summary>
        /// 이벤트 종류 ID.
        /// </summary>
        [JsonProperty("promotionType")]
        public EventCategory eventType;

        /// <summary>
        /// 1단계 기능.
        /// </summary>
        public System.Nullable<short> step1;

        /// <summary>
        /// 2단계 기능.
        /// </summary>
        public System.Nullable<short> step2;

        /// <summary>
        /// 3단계 기능.
        /// </summary>
        public System.Nullable<short> step3;

        /// <summary>
        /// 4단계 기능.
        /// </summary>
        public System.Nullable<short> step4;

        /// <summary>
        /// 5단계 기능.
        /// </summary>
        public System.Nullable<short> step5;

        /// <summary>
        /// 6단계 기능.
        /// </summary>
        public System.Nullable<short> step6;

        /// <summary>
        /// 7단계 기능.
        /// </summary>
        public System.Nullable<short> step7;

        /// <summary>
        /// 이벤트 종료 시간.
        /// </summary>
        public System.Nullable<long> expiredAt;

        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public EventData() { }


        /// <summary>
        /// 오름차순 인덱스.
        /// </summary>
        [JsonProperty("orderIndex")]
        public short index { get; set; }

        /// <summary>
        /// 이벤트 시작 시간.
        /// </summary>
        [JsonProperty("startAt")]
        public System.Nullable<long> timeStartAt { get; set; }

        /// <summary>
        /// 이벤트 종료 시간.
        /// </summary>
        [JsonProperty("endAt")]
        public System.Nullable<long> timeEndAt { get; set; }

    }
}
