using com.quaretra.superstar.client.model.type;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 일일임무 자료형.
    /// </summary>
    public class MissionDailyData : IAsset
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
        /// 최대 달성수치.
        /// </summary>
        public int value;

        /// <summary>
        /// 일일임무 종류.
        /// </summary>
        public MissionDailyType type;

        /// <summary>
        /// 수량.
        /// </summary>
        public int quantity;
    }
}
