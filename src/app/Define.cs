namespace com.quaretra.superstar.app {

public static class Define {
	public enum CAPABILITY {
		/// <summary>
		/// Values are powers of two, so capabilities can be combined as flags.
		/// </summary>
		UserInfo						= 0x0001,
	}

	public enum EVENT {
		Back							= 10001,
		AppSuspend						= 10002,
		AppResume						= 10003,
	}
	public enum VIEW_EVENT {
		CardEquip						= 101,	// 장착
		CardUnequip						= 102,	// 장착 해제
		CardGet							= 103,	// 획득
		CardSell						= 104,	// 판매
		CardCount						= 105,	// 증가된 카드의 총 개수
		CardMaxCount					= 106,	// 카드 최대 개수

		User							= 201,	// 유저 생성
		Diamond							= 202,	// 다이아 획득
		RhythmPoint						= 203,	// 리듬포인트 획득
		SpecialGem						= 204,	// 스페셜 젬 획득
		Headphone						= 205,	// 헤드폰 사용
		HeadphoneTime					= 206,	// 보유한 헤드폰 시간 변화
		CardInvenExpand					= 207,	// 카드 인벤토리 숫자 변화
		Exp								= 208,	// 경험치 획득 
		Level							= 209,	// 레벨
		CollectStars					= 210,	// 카드 그레이드가 오름
		NicknameChanger					= 211,	// 닉네임 변경기 사용
		Nickname						= 212,	// 닉네임 변경
		ProfileImage					= 213,	// 프로필 이미지 변경
		Language						= 214,	// 언어 변경
		Mark							= 215,	// 뱃지 교체
        TutorialStep                    = 216,  // 튜토리얼 진행도 변경
        TutorialComplete                = 217,  // 튜토리얼 완료
		Emblem							= 218,	//유저 엠블럼
		League							= 219,	//리그

		BuyMusic						= 301,	//보유곡
		BuyUnlock						= 302,	//보유언락

		Subscribe						= 401,	// 정기구독 갱신
		SubscribeExpired				= 402,	// 정기구독 만료

		EventPurchaseDiamond			= 501,	// 이벤트 형식으로 다이아 숫자 변화
		EventPurchaseRhythmPoint		= 502,	// 이벤트 형식으로 리듬포인트 숫자 변화
		EventConsumeDiamond				= 503,	// 이벤트 형식으로 다이아 숫자 변화
		EventConsumeRhythmPoint			= 504,	// 이벤트 형식으로 리듬포인트 숫자 변화
		EventPlayCount					= 505,	// 이벤트 형식으로 노벨 플레이 횟수 변경
	}


	/// <summary>
	/// Note offset used to apply the automatic music sync correction.
	/// </summary>
	public const short MUSIC_AUTOSYNC = 52;		//음악 자동 보정 값을 사용하기 위한 offset값 (-5)

	/// <summary>
	///  Market Define.
	/// </summary>	
	public static readonly string DEVICE_IOS         = "IOS";
	public static readonly string DEVICE_ANDROID     = "ANDROID";
	public static readonly string DEVICE_ALL         = "ALL";


	public static readonly string PAYMENT_APPSTORE   = "APP_STORE";
	public static readonly string PAYMENT_GOOGLEPLAY = "GOOGLE_PLAY";
	public static readonly string PAYMENT_PAYPAL     = "PAYPAL";

	public static readonly string MONEY_USD          = "USD";
	public static readonly string MONEY_KRW          = "KRW";
	public static readonly string MONEY_3RD          = "3RD";

	/// <summary>
	/// 값이 변하는것은 아니지만, Static Define으로 지정해 놓으면
	/// 다른 부분에서 참조 오류및 중복 계산이 발생하여
	/// 오류가 발생할수 있는 동적 변수.
	/// </summary>
	public static string DEVICE_CURRENT { get; private set;}
	public static string PAYMENT_CURRENT { get; private set;}



	/// <summary>
	/// The device and payment values are set only here and stay null until this is called; this
	/// build always picks Android with Google Play.
	/// </summary>
	public static void InitMarketStatus()
	{
		DEVICE_CURRENT  = DEVICE_ANDROID;
		PAYMENT_CURRENT = PAYMENT_GOOGLEPLAY;
	}
}

}
