using Newtonsoft.Json;


namespace com.quaretra.superstar.client.model.asset
{
    /// <summary>
    /// 아티스트 모델.
    /// </summary>
    public class ArtistData : IAsset, itf.ISorted
    {
        /// <summary>
        /// 생성자: ORMLiteDataSchema 사용.
        /// </summary>
        public ArtistData() { }


        /// <summary>
        /// 32bit 로컬 스트링 고유번호.
        /// </summary>
        public int localeName { get; set; }

        /// <summary>
        /// <see cref="GroupData.code"/> 그룹 고유번호.
        /// </summary>
        public short group { get; set; }

        /// <summary>
        /// 아티스트 포지션.
        /// </summary>
        public System.Nullable<type.PositionType> position { get; set; }

        /// <summary>
        /// 아티스트 이미지.
        /// </summary>
        public string nameImage { get; set; }

        /// <summary>
        /// 아티스트 프로필 이미지.
        /// </summary>
        public string profileImage { get; set; }

        /// <summary>
        /// 프로필 미선택 시 gui 이미지<br/>
        /// (30x30 크기).
        /// </summary>
        public string emptyImageSmall { get; set; }

        /// <summary>
        /// 프로필 미선택 시 gui 이미지<br/>
        /// (150x150 크기).
        /// </summary>
        public string emptyImageLarge { get; set; }

        /// <summary>
        /// 생일.<br/>
        /// Format-> M/d.
        /// </summary>
        public int birthday { get; set; }

        /// <summary>
        /// 데뷔일.<br/>
        /// Format-> YYYYMMdd.
        /// </summary>
        public int debut { get; set; }

        /// <summary>
        /// 데뷔 앨범.
        /// </summary>
        public int debutAlbum { get; set; }

        /// <summary>
        /// 프로필 표식 리스트에 표시할 수/표식.
        /// </summary>
        public bool isProfileImage { get; set; }

        /// <summary>
        /// 오름차순 인덱스.
        /// </summary>
        [JsonProperty("orderIndex")]
        public short index { get; set; }
    }
}
