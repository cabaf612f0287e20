using UnityEngine;

namespace com.quaretra.superstar.app.view.ingame
{
	/// <summary>
	/// The theme bonus intro played before the first run of a song. Open shows the theme level,
	/// Play runs the intro, and the popup closes itself after PlayTime.
	/// </summary>
	public class IngameThemeBonus : View
	{
		public UICache Base;
		public UILabel Level;
		public float PlayTime = 2f;

		bool isPlaying;
		float playStart;

		/// <summary>True until the intro has been played once.</summary>
		public bool IsFirst { get; private set; } = true;
		public bool IsOpened { get; private set; }
		public int ThemeLevel { get; private set; }

		/// <summary>A level below 1 (no theme) leaves the popup closed.</summary>
		public void Open(int themeLevel)
		{
			ThemeLevel = themeLevel;
			IsOpened = 0 < themeLevel;
			if (Level) Level.text = themeLevel.ToString();
			if (Base) Base.gameObject.SetActive(IsOpened);
		}

		public void Play()
		{
			IsFirst = false;
			if (!IsOpened) return;
			isPlaying = true;
			playStart = Time.time;
			if (Base) Base.AnimationPlayAndShow(true, true);
		}

		public void Close()
		{
			isPlaying = false;
			IsOpened = false;
			if (Base) Base.gameObject.SetActive(false);
		}

		void Update()
		{
			if (isPlaying && Time.time - playStart >= PlayTime) Close();
		}
	}
}
