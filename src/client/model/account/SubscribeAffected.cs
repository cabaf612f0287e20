namespace com.quaretra.superstar.client.model.account
{
    /// <summary>
    /// 정기구독 효과.
    /// </summary>
    public class SubscribeAffected
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public SubscribeAffected() { }

        /// <summary>
        /// 영향 효과.
        /// </summary>
        public short effect { get; set; }
        /// <summary>
        /// 영향 변수.
        /// </summary>
        public short category { get; set; }
        /// <summary>
        /// 영향 타입.
        /// </summary>
        public short type { get; set; }

        /// <summary>
        /// 정기구독 고유번호.
        /// </summary>
        public long subscribeID { get; set; }

        /// <summary>
        /// 정기구독 적용 양.
        /// </summary>
        public int quantity { get; set; }
    }
}
