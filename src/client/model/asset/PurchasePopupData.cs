using com.quaretra.superstar.client.model.type;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// Purchase popup, picked by usescene, refer and language. When several rows match, orderIndex
    /// sets their order.
    /// </summary>
    public class PurchasePopupData : IAsset
    {
        /// <summary>
        /// Parameterless constructor, needed so the object can be built on load.
        /// </summary>
        public PurchasePopupData() { }

        /// <summary>
        ///  팝업 이미지 URL.
        /// </summary>
        public string popupimgurl { get; set; }

        /// <summary>
        /// 언어.
        /// </summary>
        public Language language { get; set; }

        /// <summary>
        /// 비주얼 시나리오.<br/>
        /// (1) : 로비 상단
        /// (2) : 룸 입장시
        /// (3) : 룸 퇴장시
        /// (4) : 게임 시작 전
        /// (5) : 게임 중 곡 재생 중에 Skip
        /// (6) : 게임 시작 후 10 ~ 30초 사이
        /// (7) : 게임 종료시
        /// </summary>
        public short usescene { get; set; }

        /// <summary>
        /// 참조처.<br/>
        /// (1) : 로비 상점 버튼 팝업
        /// (2) : 재화/에너지 탭 버튼 팝업
        /// (3) : 히든 게임 구매 버튼 팝업.
        /// </summary>
        public short refer { get; set; }

        /// <summary>
        /// 오름차순 인덱스.
        /// </summary>
        public short orderIndex { get; set; }

        /// <summary>
        /// 상점 노출 타입.<br/>
        /// (1):RP/Headphone(2):Diamond.
        /// </summary>
        public short type { get; set; }
    }
}
