
/*
 * Base class for the main screen views; its two private helpers enable or disable every UIPanel
 * that GetComponentsInChildren finds under this object.
 */
namespace com.quaretra.superstar.app.view {
	public abstract class MainView : View {
		private void ShowPanels() {
			var panels = this.gameObject.GetComponentsInChildren<UIPanel>();
			foreach (var panel in panels) {
				panel.enabled = true;
			}
		}

		private void HidePanels() {
			var panels = this.gameObject.GetComponentsInChildren<UIPanel>();
			foreach (var panel in panels) {
				panel.enabled = false;
			}
		}
	}
}
