using UnityEngine;

public class TutorialPopup : MonoBehaviour {

		/// <summary>
		/// Label that holds the text shown inside a tutorial popup.
		/// </summary>
		public UILabel content;
}
