using UnityEngine;
using com.quaretra.superstar.app.view.ingame;

namespace com.quaretra.superstar.app.view.main
{
	/// <summary>
	/// Loading screen before a song: the song card with records, mission and achievement in a
	/// normal game, a sync screen for the auto sync, or the hidden song's image; and a progress gauge.
	/// </summary>
	public class IngameLoadingView : MainView
	{
		public GameObject DefaultLayout;
		public GameObject SyncLayout;
		public GameObject HiddenLayout;

		public UIWidget Bg;
		public UITexture Album;
		public UILabel MusicName;
		public UILabel GroupName;
		public UILabel Difficult;

		public IngameLoadingRecord WorldRecord;
		public IngameLoadingRecord MyRecord;
		public IngameLoadingMission Mission;
		public IngameLoadingAchieve Achieve;

		public GameObject SyncTutorial;
		public UITexture HiddenImage;

		public UIFrameAnimationGauge Progress;

		void Awake()
		{
			// The records wait for their textures, so IsDoneHierarchy waits for them.
			AddView("record", WorldRecord);
			AddView("record", MyRecord);
		}

		void ShowLayout(GameObject layout)
		{
			if (DefaultLayout) DefaultLayout.SetActive(DefaultLayout == layout);
			if (SyncLayout) SyncLayout.SetActive(SyncLayout == layout);
			if (HiddenLayout) HiddenLayout.SetActive(HiddenLayout == layout);
		}

		public void ShowDefaultLayout(Color32 bgColor, TexturePath albumPath, string musicName, Color32 musicNameColor, string groupName, Color32 groupNameColor, string difficult, Color32 difficultColor)
		{
			ShowLayout(DefaultLayout);
			if (Bg) Bg.color = bgColor;
			if (Album) Album.SetTexture(albumPath);
			SetLabel(MusicName, musicName, musicNameColor);
			SetLabel(GroupName, groupName, groupNameColor);
			SetLabel(Difficult, difficult, difficultColor);
		}

		static void SetLabel(UILabel label, string text, Color32 color)
		{
			if (!label) return;
			label.text = text;
			label.color = color;
		}

		public void ShowSyncLayout(bool isTutorial)
		{
			ShowLayout(SyncLayout);
			if (SyncTutorial) SyncTutorial.SetActive(isTutorial);
		}

		public void ShowHiddenLayout(TexturePath imagePath)
		{
			ShowLayout(HiddenLayout);
			if (HiddenImage) HiddenImage.SetTexture(imagePath);
		}

		public void StartProgress()
		{
			if (!Progress) return;
			Progress.gameObject.SetActive(true);
			Progress.Value = 0f;
		}

		public void UpdateProgress(float progress)
		{
			if (Progress) Progress.Value = progress;
		}
	}
}
