/*
 * Shows the weekly league reward popup. It builds one ranking row for each entry in
 * LeagueWeeklyControl.RankingList inside the Ranking container, then shows the ticket count passed
 * in Params. OnBuild reads the parameters, creates the rows and finally sets the ticket label.
 */
using UnityEngine;

using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;


namespace com.quaretra.superstar.app.popup {
	public class CKRewardWeeklyPopup : Popup {

		public Transform Ranking;

		/// <summary>
		/// Rows stack downward 92 units apart. Row 0 sits at y 0 and row 3 at y -276.
		/// </summary>
		private Vector3 RankingItemInterval = new Vector3(0, 92f, 0);

		public UILabel TicketNumber;

		public RankingObject[] Objects;

		public class Params : Popup.Params {	
			public int ticketNumber;
		}

		protected override void OnBuild() {
			Params p = ParamBuffer as Params;

			CreateRankingItems();

			TicketNumber.text = string.Format("+{0}", p.ticketNumber.ToCommaSeparatedString());
			TicketNumber.color = SSColor.RGB_246_210_141;
		}

		private void CreateRankingItems() {
			int listCount = LeagueWeeklyControl.RankingList.Count;
			for (int i = 0; i < listCount; i++) {
				GameObject go = Resources.Load<GameObject>("Prefabs/Chukong/RankingObject");
				GameObject temp = GameObject.Instantiate(go) as GameObject;
				temp.SetActive(false);
				temp.name = i.ToString();
				temp.transform.parent = Ranking;
				temp.transform.localScale = Vector3.one;

				temp.transform.localPosition = new Vector3(i*RankingItemInterval.x, i*-RankingItemInterval.y, i*RankingItemInterval.z);
				temp.transform.localRotation = Quaternion.identity;
				// Each row is registered for culling with the panel under the "drag" child, and is
				// activated only after that registration.
				UIDraggablePanel panel = transform.Find("drag").GetComponent<UIDraggablePanel>();

				panel.panel.AddCullingObject(temp, true);
				temp.SetActive(true);

				BoxCollider collider = temp.GetComponent<BoxCollider>();
			    collider.enabled = false;

				// Objects must already hold at least RankingList.Count slots. Each row's view data
				// is fetched by its index from the weekly ranking.
				Objects[i] = temp.GetComponent<RankingObject>();
				RankingObject.Params p = ViewControl.GetLeagueRankingObjectViewData(RankingPanel.RANKING_TYPE.Weekly, i, null);
				Objects[i].Refresh(p, RankingObject.BOX_TYPE.None);
			}
		}
	}
}
