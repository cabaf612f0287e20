namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 게임 설정 에셋 자료형.
    /// </summary>
    public class GameConfigData : IAsset
    {
        /// <summary>
        /// boolean 타입 값.
        /// </summary>
        public System.Nullable<bool> booleanValue;

        /// <summary>
        /// 정수 타입 값.
        /// </summary>
        public System.Nullable<int> integerValue;

        /// <summary>
        /// 부동소수점 타입 값.
        /// </summary>
        public System.Nullable<float> floatValue;

        /// <summary>
        /// 문자열 타입 값.
        /// </summary>
        public string stringValue;
    }
}
