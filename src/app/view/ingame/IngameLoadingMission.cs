/*
 * Copies text entries into labels by index; text needs at least as many entries as Labels.
 */
using UnityEngine;

using com.quaretra.superstar.app.view.main;
using Loca = com.quaretra.superstar.app;

namespace com.quaretra.superstar.app.view.ingame {
	public class IngameLoadingMission : View {

		public UILabel Header;
		public UILabel[] Labels;

		public void Refresh(string[] text) {
			for(int i = 0; i < Labels.Length; ++i) {
				Labels[i].text = text[i];
			}
		}
	}
}
