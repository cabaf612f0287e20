/*
 * Shows a tutorial notice with two text lines. Params.type picks which extra object is shown: 2
 * shows sp1, 3 shows sp2, and any other value shows neither.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.popup {
	public class CKTutorialNoticePopup : Popup {

		public UILabel content1;
		public UILabel content2;
		public GameObject sp1;
		public GameObject sp2;

		public class Params : Popup.Params {
			public int type;
			public string headerText;
			public string content1Text;
			public string content2Text; 
		}

		protected override void OnBuild() {
			Params p = ParamBuffer as Params;

			sp1.SetActive(false);
			sp2.SetActive(false);

			content1.text = p.content1Text;
			content2.text = p.content2Text;

			switch (p.type) {
				case 1:
					break;
				case 2:
					sp1.SetActive(true);
					break;
				case 3:
					sp2.SetActive(true);
					break;
				default:
					break;
			}
	
		}
	}
}
