using com.quaretra.superstar.client.model.asset;


namespace com.quaretra.superstar.client.model.account
{
    /// <summary>
    /// 기록.
    /// </summary>
    public class Record
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public Record() { }


        /// <summary>
        /// <see cref="IMusicIDMapping"/>.
        /// </summary>
        public short musicID { get; set; }

        /// <summary>
        /// 최고점수.
        /// </summary>
        public int highscore { get; set; }

        /// <summary>
        /// 쉬움 난이도 점수 등급.
        /// </summary>
        public System.Nullable<type.ScoreGrade> easyScoreGrade { get; set; }

        /// <summary>
        /// 보통 난이도 점수 등급.
        /// </summary>
        public System.Nullable<type.ScoreGrade> normalScoreGrade { get; set; }

        /// <summary>
        /// 어려움 난이도 점수 등급.
        /// </summary>
        public System.Nullable<type.ScoreGrade> hardScoreGrade { get; set; }

        /// <summary>
        /// 업데이트된 시간.
        /// </summary>
        public long updatedAt { get; set; }

        /// <summary>
        /// 젬 정보.
        /// </summary>
        public int gemStat { get; set; }

        /// <summary>
        /// 강제 언락.
        /// </summary>
        public bool isForceUnlock { get; set; }

        /// <summary>
        /// 문자열 변환.
        /// </summary>
        /// <returns>문자열.</returns>
        public override string ToString()
        {
            // Json.NET already returns a string, so the ToString call does nothing; the indented
            // JSON is meant for logs.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented).ToString();
        }
    }
}
