using com.quaretra.superstar.client.itf;
using com.quaretra.superstar.client.model.type;
using Newtonsoft.Json;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 히든게임 에셋 자료형.
    /// </summary>
    public class HiddenGameData : IAsset, ITiming
    {
        /// <summary>
        /// Song played in this hidden game.
        /// </summary>
        public short musicCode;


        /// <summary>
        /// 히든게임 로딩 이미지.
        /// </summary>
        public string loadingImage;

        /// <summary>
        /// 게임 난이도.
        /// </summary>
        public System.Nullable<Difficult> forceDifficult;

        /// <summary>
        /// 조건 100% 달성시 RP 계산 비율.
        /// </summary>
        public float rate;


        /// <summary>
        /// 진행가능조건.<br/>
        /// lua script 결과값이 true일 경우 해당 히든게임 리스트 출력.
        /// </summary>
        public string conditionScript;


        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public HiddenGameData() { }


        /// <summary>
        /// 시작 시간.
        /// </summary>
        [JsonProperty("displayStartAt")]
        public System.Nullable<long> timeStartAt { get; set; }

        /// <summary>
        /// 종료 시간.
        /// </summary>
        [JsonProperty("displayEndAt")]
        public System.Nullable<long> timeEndAt { get; set; }


        /// <summary>
        /// 문자열 변환.
        /// </summary>
        /// <returns>문자열.</returns>
        public override string ToString()
        {
            // Indented JSON, meant for logs.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
