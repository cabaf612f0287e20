namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// Reward row for consecutive attendance in a given month.
    /// </summary>
    public class AttendanceConsecutiveData : IAsset
    {
        /// <summary>
        /// 종류.
        /// </summary>
        public short iconType;

        /// <summary>
        /// 그림.
        /// </summary>
        public short icon;

        /// <summary>
        /// 개근 달.
        /// </summary>
        public short months;

        /// <summary>
        /// 개근일.
        /// </summary>
        public short consecutive;

        /// <summary>
        /// 출석일 종류.
        /// </summary>
        public int quantity;
    }
}
