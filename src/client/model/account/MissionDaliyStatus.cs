namespace com.quaretra.superstar.client.model.account
{
    /// <summary>
    /// 일일임무 저장 모델.
    /// </summary>
    public class MissionDaliyStatus
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public MissionDaliyStatus() { }

        /// <summary>
        /// 미션 ID.
        /// </summary>
        public short missionID { get; set; }

        /// <summary>
        /// 일일임무 종류.
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 일일임무 달성수치.
        /// </summary>
        public int value { get; set; }

        /// <summary>
        /// 생성일.
        /// </summary>
        public long createdAt { get; set; }

        /// <summary>
        /// 보상수령 유/무.
        /// </summary>
        public bool isTakeReward { get; set; }
    }
}
