/*
 * Fills a league result popup from its Params with the profile face and mark, the nickname and a
 * rank sprite; ParamBuffer must hold DailyLeagueResultPopup.Params or the cast in OnBuild fails.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.popup
{
	using UserControl = control.contents.UserControl;
	using AssetControl = control.AssetControl;
	using ViewControl = control.ViewControl;
	using LocaleControl = control.LocaleControl;
	using Profile = view.Profile;
	using CommonButton = view.CommonButton;
	using LoadingIndicator = view.LoadingIndicator;

	public class DailyLeagueResultPopup : Popup
	{
		public class Params : Popup.Params
		{
			// 프로필 이미지
			public TexturePath profilePath;

			// 프로필 마크 여부
			public bool isMark;

			// 닉네임
			public string nickname;

			// 순위
			public long rank;
		}

		public Profile Profile;
		public UILabel Nickname;
		public UICache Rank;
		public UICache Halo;
		
		protected override void OnBuild()
		{
			var param = (Params)ParamBuffer;
			
			// Profile
			this.Profile.UpdateFace(param.profilePath);
			this.Profile.UpdateMark(param.isMark);

			// Nickname
			this.Nickname.text = param.nickname;

			// Rank
			var spr = this.Rank.sprite;
			// The sprite name comes from the rank, so rank 3 selects "ranking_3"; MakePixelPerfect
			// then sizes the sprite to match.
			spr.spriteName = string.Format("ranking_{0}", param.rank);
			spr.MakePixelPerfect();
		}
	}
}
