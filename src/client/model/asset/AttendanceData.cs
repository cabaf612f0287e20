using com.quaretra.superstar.client.model.type;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// Daily attendance board row for one month and day. Each numbered board has an iconType, an
    /// icon and a quantity that share the same index, so all three must stay in step.
    /// </summary>
    public class AttendanceData : IAsset
    {
        /// <summary>
        /// 출석 툴팁.
        /// </summary>
        public System.Nullable<short> headerIconType;


        /// <summary>
        /// 보드1 종류.
        /// </summary>
        public System.Nullable<short> iconType1;

        /// <summary>
        /// 보드2 종류.
        /// </summary>
        public System.Nullable<short> iconType2;

        /// <summary>
        /// 보드3 종류.
        /// </summary>
        public System.Nullable<short> iconType3;

        /// <summary>
        /// 보드4 종류.
        /// </summary>
        public System.Nullable<short> iconType4;

        /// <summary>
        /// 보드5 종류.
        /// </summary>
        public System.Nullable<short> iconType5;


        /// <summary>
        /// 보드1 그림.
        /// </summary>
        public System.Nullable<short> icon1;

        /// <summary>
        /// 보드2 그림.
        /// </summary>
        public System.Nullable<short> icon2;

        /// <summary>
        /// 보드3 그림.
        /// </summary>
        public System.Nullable<short> icon3;

        /// <summary>
        /// 보드4 그림.
        /// </summary>
        public System.Nullable<short> icon4;

        /// <summary>
        /// 보드5 그림.
        /// </summary>
        public System.Nullable<short> icon5;

        /// <summary>
        /// 생일 그림.
        /// </summary>
        public System.Nullable<short> birthday;


        /// <summary>
        /// 기준 월.
        /// </summary>
        public short months;

        /// <summary>
        /// 기준 일자.
        /// </summary>
        public short days;

        /// <summary>
        /// 출석 날짜에 대한 판별값.
        /// </summary>
        public AttendanceEventType eventType;


        /// <summary>
        /// 보드1 출석일 종류.
        /// </summary>
        public System.Nullable<int> quantity1;

        /// <summary>
        /// 보드2 출석일 종류.
        /// </summary>
        public System.Nullable<int> quantity2;

        /// <summary>
        /// 보드3 출석일 종류.
        /// </summary>
        public System.Nullable<int> quantity3;

        /// <summary>
        /// 보드4 출석일 종류.
        /// </summary>
        public System.Nullable<int> quantity4;

        /// <summary>
        /// 보드5 출석일 종류.
        /// </summary>
        public System.Nullable<int> quantity5;
    }
}
