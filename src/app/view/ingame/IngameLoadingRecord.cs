/*
 * Fills an in-game loading record panel from a Params bundle, covering header, profile face, tier
 * and mark, nickname, emblem texture, a score label and a card. Awake registers the profile and
 * card under "rank". Refresh pushes every value in one pass, and IsDone reports whether the panel
 * is ready.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view.ingame {
	public class IngameLoadingRecord : View, IWaitable {
		public UILabel Header;
		public Profile Profile;
		public UILabel Nickname;
		public UITexture Emblem;

		public UILabel NumberScore;
		public UILabel NoRecordScore;

		public CardObject Card;

		public class Params {
			public string header;
			public Color headerColor;

			public TexturePath profilePath;
			public Color profileTierColor;
			public bool isMark;

			public string nickname;
			public Color nicknameColor;

			public TexturePath emblemPath;

			public bool isNumberScore;
			public string score;
			public Color scoreColor;

			public CardObject.Params cardParams;
		}

		private void Awake ( ) {
			AddView("rank", Profile);
			AddView("rank", Card);
		}

		public void Refresh ( Params p ) {
			Header.text = p.header;
			Header.color = p.headerColor;

			Profile.UpdateFace(p.profilePath);
			Profile.UpdateTier(p.profileTierColor);
			Profile.UpdateMark(p.isMark);

			Nickname.text = p.nickname;
			Nickname.color = p.nicknameColor;

			Emblem.SetTexture(p.emblemPath, true, true, null);

			// Both labels are hidden first so that only the one chosen by isNumberScore ends up
			// visible. It gets the shared score text and color.
			NumberScore.gameObject.SetActive(false);
			NoRecordScore.gameObject.SetActive(false);

			if ( p.isNumberScore ) {
				NumberScore.gameObject.SetActive(true);
				NumberScore.text = p.score;
				NumberScore.color = p.scoreColor;
			} else {
				NoRecordScore.gameObject.SetActive(true);
				NoRecordScore.text = p.score;
				NoRecordScore.color = p.scoreColor;
			}

			Card.Refresh(p.cardParams);
		}

		public bool IsDone {
			get {
				// Returns false only while this object exists and is active and the Emblem exists
				// but is disabled. A destroyed or inactive panel counts as done.
				if ( this && this.gameObject && this.gameObject.activeSelf &&
					Emblem && Emblem.enabled == false )
					return false;
				return true;
			}
		}
	}
}
