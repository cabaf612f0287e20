using com.quaretra.superstar.client.model.type;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 챕터 에셋 자료형.
    /// </summary>
    public class ChapterData : IAsset
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public ChapterData() { }


        /// <summary>
        /// 보상 종류.
        /// </summary>
        public System.Nullable<ItemCategory> rewardCategory { get; set; }

        /// <summary>
        /// 보상 개수.
        /// </summary>
        public System.Nullable<int> quantity { get; set; }

        /// <summary>
        /// 오름차순 인덱스.
        /// </summary>
        public short orderIndex { get; set; }

        /// <summary>
        /// 챕터 잠금 해제에 필요한 별의 최소 개수.
        /// </summary>
        public short unlockStars { get; set; }
    }
}
