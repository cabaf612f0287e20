namespace com.quaretra.superstar.client.model.account
{
    /// <summary>
    /// 우편함.
    /// </summary>
    public class Message
    {
        /// <summary>
        /// 우편함 인덱스.
        /// </summary>
        public long objectID;

        /// <summary>
        /// 보상 항목.
        /// </summary>
        public System.Nullable<type.ItemCategory> provideItem;

        /// <summary>
        /// 보상 수량.
        /// </summary>
        public System.Nullable<int> quantity;

        /// <summary>
        /// 우편함이 보낸 사람. 
        /// </summary>
        public string sender;

        /// <summary>
        /// 우편함 종류.
        /// </summary>
        public type.MessageType type;

        /// <summary>
        /// 우편함 제목.
        /// </summary>
        public string subject;

        /// <summary>
        /// 우편함 본문.
        /// </summary>
        public string description;


        /// <summary>
        /// 우편함 상태.
        /// </summary>
        public type.MessageStatus status;

        /// <summary>
        /// 만료일.
        /// </summary>
        public long expiredAt;

    }
}
