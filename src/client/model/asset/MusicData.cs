using com.quaretra.superstar.client.model.type;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 음악 데이터 에셋 자료형.
    /// </summary>
    public class MusicData : IAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public MusicData() { }


        /// <summary>
        /// <see cref="GroupData.code"/> 그룹 고유번호.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("groupData")] public short group { get; set; }

        /// <summary>
        /// 로컬화 키.
        /// </summary>
        public int localeName { get; set; }

        /// <summary>
        /// ingame에서 표출되는 아티스트명에는 localizing, 그 외 노출지점에선 일관된 데이터를 보여주기 위해 group명을 출력.
        /// </summary>
        public int localeDisplayGroupName { get; set; }

        /// <summary>
        /// 작곡가.
        /// </summary>
        public string composer { get; set; }

        /// <summary>
        /// 음원 파일 경로.
        /// </summary>
        public string sound { get; set; }

        /// <summary>
        /// 미리듣기 음원 경로.
        /// </summary>
        public string previewSound { get; set; }

        /// <summary>
        /// 이미지 경로.
        /// </summary>
        public string image { get; set; }

        /// <summary>
        /// 이지 난이도 시퀀스 경로.
        /// </summary>
        public string seqEasy { get; set; }

        /// <summary>
        /// 일반 난이도 시퀀스 경로.
        /// </summary>
        public string seqNormal { get; set; }

        /// <summary>
        /// 하드 난이도 시퀀스 경로.
        /// </summary>
        public string seqHard { get; set; }

        /// <summary>
        /// 앨범.
        /// </summary>
        public string album { get; set; }

        /// <summary>
        /// 앨범 배경색.
        /// </summary>
        public string albumBgColor { get; set; }

        /// <summary>
        /// 앨범 폰트색.
        /// </summary>
        public string albumFontColor { get; set; }

        /// <summary>
        /// <see cref="ChapterData.orderIndex"/> 챕터 고유번호.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("chapterID")] public short chapter { get; set; }

        /// <summary>
        /// 스테이지.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("orderIndex")] public short stage { get; set; }

        /// <summary>
        /// 타입.
        /// </summary>
        public MusicType type { get; set; }

        /// <summary>
        /// 곡 등록일.
        /// </summary>
        public System.Nullable<long> publishedAt { get; set; }

        /// <summary>
        /// 곡 클리어 시 보상 포인트.
        /// </summary>
        public int clearPrice { get; set; }

        /// <summary>
        /// 곡 잠금해제 보상 포인트.
        /// </summary>
        public int unlockPrice { get; set; }

        /// <summary>
        /// 곡에 정의된 normal pattern 개수.
        /// </summary>
        public short normalPatternCount { get; set; }

        /// <summary>
        /// 곡에 정의된 hard pattern 개수.
        /// </summary>
        public short hardPatternCount { get; set; }

        /// <summary>
        /// 곡에 정의된 easy pattern 개수.
        /// </summary>
        public short easyPatternCount { get; set; }

        /// <summary>
        /// 히든곡 여부.
        /// </summary>
        public bool isHidden { get; set; }

        /// <summary>
        /// 별 판정 조건 1.
        /// </summary>
        public StarAchieveType easyStarAchieveType1 { get; set; }

        /// <summary>
        /// 별 판정 조건 값 1.
        /// </summary>
        public int easyStarAchieveValue1 { get; set; }

        /// <summary>
        /// 별 판정 조건 2.
        /// </summary>
        public StarAchieveType easyStarAchieveType2 { get; set; }

        /// <summary>
        /// 별 판정 조건 값 2.
        /// </summary>
        public int easyStarAchieveValue2 { get; set; }

        /// <summary>
        /// 별 판정 조건 3.
        /// </summary>
        public StarAchieveType easyStarAchieveType3 { get; set; }

        /// <summary>
        /// 별 판정 조건 값 3.
        /// </summary>
        public int easyStarAchieveValue3 { get; set; }

        /// <summary>
        /// 별 판정 조건 1.
        /// </summary>
        public StarAchieveType normalStarAchieveType1 { get; set; }

        /// <summary>
        /// 별 판정 조건 값 1.
        /// </summary>
        public int normalStarAchieveValue1 { get; set; }

        /// <summary>
        /// 별 판정 조건 2.
        /// </summary>
        public StarAchieveType normalStarAchieveType2 { get; set; }

        /// <summary>
        /// 별 판정 조건 값 2.
        /// </summary>
        public int normalStarAchieveValue2 { get; set; }

        /// <summary>
        /// 별 판정 조건 3.
        /// </summary>
        public StarAchieveType normalStarAchieveType3 { get; set; }

        /// <summary>
        /// 별 판정 조건 값 3.
        /// </summary>
        public int normalStarAchieveValue3 { get; set; }

        /// <summary>
        /// 별 판정 조건 1.
        /// </summary>
        public StarAchieveType hardStarAchieveType1 { get; set; }

        /// <summary>
        /// 별 판정 조건 값 1.
        /// </summary>
        public int hardStarAchieveValue1 { get; set; }

        /// <summary>
        /// 별 판정 조건 2.
        /// </summary>
        public StarAchieveType hardStarAchieveType2 { get; set; }

        /// <summary>
        /// 별 판정 조건 값 2.
        /// </summary>
        public int hardStarAchieveValue2 { get; set; }

        /// <summary>
        /// 별 판정 조건 3.
        /// </summary>
        public StarAchieveType hardStarAchieveType3 { get; set; }

        /// <summary>
        /// 별 판정 조건 값 3.
        /// </summary>
        public int hardStarAchieveValue3 { get; set; }
    }
}
