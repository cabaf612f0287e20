using com.quaretra.superstar.client.itf;
using com.quaretra.superstar.client.model.type;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 젬 알림 문구.
    /// </summary>
    public class GemNoteData : IAsset, ITiming
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public GemNoteData() { }


        /// <summary>
        /// 젬 타입.
        /// </summary>
        public GemType gem { get; set; }

        /// <summary>
        /// 시작 시간.
        /// </summary>
        public System.Nullable<long> timeStartAt { get; set; }

        /// <summary>
        /// 종료 시간.
        /// </summary>
        public System.Nullable<long> timeEndAt { get; set; }
    }
}
