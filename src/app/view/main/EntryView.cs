using UnityEngine;

namespace com.quaretra.superstar.app.view.main
{
	/// <summary>
	/// Logo view shown before the title. Setting Play starts the logo, which asks the scene to
	/// preload the character view (OPEN_CHARACTER) and clears Play once PlayTime has passed.
	/// </summary>
	public class EntryView : MainView
	{
		public enum GUI_EVT
		{
			OPEN_CHARACTER,
		}

		public GameObject bg;
		public UICache Logo;
		public float PlayTime = 2f;

		bool play;
		float playStart;

		public bool Play
		{
			get { return play; }
			set
			{
				if (play == value) return;
				play = value;
				if (Logo) Logo.AnimationPlayAndShow(value, true);
				if (value)
				{
					playStart = Time.time;
					DoEvent((int)GUI_EVT.OPEN_CHARACTER, gameObject);
				}
			}
		}

		void Update()
		{
			if (play && Time.time - playStart >= PlayTime) Play = false;
		}
	}
}
