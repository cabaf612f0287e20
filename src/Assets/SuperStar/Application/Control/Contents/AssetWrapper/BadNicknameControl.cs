namespace Assets.SuperStar.Application.Control.Contents.AssetWrapper
{
	/// <summary>
	/// 강제 변경 닉네임 정보 테이블
	/// </summary>
	class BadNicknameControl
	{
		/// <summary>
		/// This class holds no state or members.
		/// </summary>
		public BadNicknameControl() {
		}
	}
} // Assets.SuperStar.Application.Control.Contents.AssetWrapper
