using UnityEngine;

public class CkFandomPanelCtrl : MonoBehaviour {

		public GameObject[] Panels;

		public Transform transFandomSelect;

		public Transform transFandomCreateOrSearch;

		bool whenCreate = false;

		public Transform transFandomCreateInputPanel;

		public Transform transFandomCreateSurePanel;

		/// <summary>
		/// Activates only Panels[0] and deactivates the others; with an empty array nothing is
		/// shown, and fewer than one element throws.
		/// </summary>
		public void ShowPanelMyFandom(){
				for(int i = 0; i<Panels.Length ; i++){
						Panels[i].SetActive(false);
						Panels[0].SetActive(true);
				}
		}

		/// <summary>
		/// Same pattern as ShowPanelMyFandom but leaves only Panels[1] active; Panels needs at
		/// least two elements.
		/// </summary>
		public void ShowPanelDonate(){
				for(int i = 0; i<Panels.Length ; i++){
						Panels[i].SetActive(false);
						Panels[1].SetActive(true);
				}
		}

		public void ShowPanelCheer(){
				for(int i = 0; i<Panels.Length ; i++){
						Panels[i].SetActive(false);
						Panels[2].SetActive(true);
				}
		}

		public void ShowPanelShop(){
				for(int i = 0; i<Panels.Length ; i++){
						Panels[i].SetActive(false);
						Panels[3].SetActive(true);
				}
		}

		public void ShowPanelRequest(){
				for(int i = 0; i<Panels.Length ; i++){
						Panels[i].SetActive(false);
						Panels[4].SetActive(true);
				}
		}

		/// <summary>
		/// Panels here are hidden by pushing them 999999 along local z and shown by pulling them
		/// back, so every push must be paired with exactly one pull or the offsets drift.
		/// </summary>
		public void TeamSelectOK(){
				print ("team select ok!");

				// whenCreate records which panel opened the selector, so the same one is restored
				// here.
				if (whenCreate) {
						transFandomCreateInputPanel.localPosition -= new Vector3(0f,0f,999999f);
				} else {
						transFandomCreateOrSearch.localPosition -= new Vector3(0f,0f,999999f);
				}

				transFandomSelect.localPosition += new Vector3(0f,0f,999999f);
				whenCreate = false;
		}

		/// <summary>
		/// Pulls the selector into view, pushes the create-or-search panel out, and marks that
		/// TeamSelectOK must restore the create input panel.
		/// </summary>
		public void CreateFandom(){

				transFandomSelect.localPosition -= new Vector3(0f,0f,999999f);
				transFandomCreateOrSearch.localPosition += new Vector3(0f,0f,999999f);
				whenCreate = true;
		}

		public void CreateFandomSure(){
				transFandomCreateSurePanel.localPosition -= new Vector3(0f,0f,999999f);
				transFandomCreateInputPanel.localPosition += new Vector3(0f,0f,999999f);
		}

		/// <summary>
		/// Moves this whole controller out of view by the same z offset as the sub-panels.
		/// </summary>
		public void CreateFandomFinish(){
				transform.localPosition -= new Vector3(0f,0f,999999f);
				transFandomCreateSurePanel.localPosition += new Vector3(0f,0f,999999f);
		}
}
