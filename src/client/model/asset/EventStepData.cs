namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// Step event board. Each numbered board has an iconType, an icon and a quantity that share the
    /// same index, like AttendanceData.
    /// </summary>
    public class EventStepData : IAsset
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
        /// 단계 설명(key).
        /// </summary>
        public System.Nullable<int> localeStepDesc;

        /// <summary>
        /// 단계별 출석 달성한 값(출석 일수, 미입력한 단계 설명 유무 판단).
        /// </summary>
        public int value;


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
