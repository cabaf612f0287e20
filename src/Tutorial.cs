using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour {

	/// <summary>
	/// Values start at 1 so a default TutorialStep (name 0) advances to EnterCardPackMenu on its
	/// first GotoNextStep.
	/// </summary>
	public enum TutorialStepIndex
	{
		EnterCardPackMenu = 1, // 건내주기위해 카드뭉치 메뉴에 들어간다
		SelectCardPack, // 건내줄카드팩 선택
		SelectGiftCardPack, // 건내줄카드팩 선택
		OpenGiftCardPack, // 카드팩 개봉
		StrengtheningCardPack, // 강화로 들어간다
		SelectCardPackToStrengthening, // 강화할 카드팩 선택
		SelectStrengtheningMaterial, // 마티린얼(가드덱)선택
		StrengtheningCardPackFree, // 카드팩강화
		StrengtheningCardPackTry,
		StrengtheningCardPackPowerup,
		StrengtheningCardPackOK,
		CloseCardPackMenu,//카드팩 다이얼로그 닫기
		GameReady,
		GameStart
	};

	public enum PopupContentType
	{
		Text,
		Gift,
		GiftOpen
	}


	


	public enum PointType
	{
		Up,
		Down
	}

	public struct PopupContent
	{
		public PopupContentType type;
		public string title;
		public string content;
	}

	/// <summary>
	/// position is a screen rectangle as (left, bottom, right, top) in pixels; the pointer is
	/// placed at its centre and touches outside it are blocked.
	/// </summary>
	public struct TutorialStep
	{
		public TutorialStepIndex name;
		public bool popup ;
		public float poptime;
		public PopupContent popcontent;
		public Vector4 position;
		public PointType fingerdir;

	}


		public GameObject prefabPopup;
		public Transform transFingerPoint;
		public GameObject spriteFingerUp;
		public GameObject spritefingerDown;
		public UILabel head;
		public UILabel content;
		public BoxCollider[] boxes;
		public bool finishTutorial = false;


		private TutorialStep turStep;
		private PopupContent popContent;
		/// <summary>
		/// Waits poptime seconds before filling the labels, so the popup appears after the pointer
		/// has moved.
		/// </summary>
		private IEnumerator ShowPopup(TutorialStep ts){
						print ("弹出");
						yield return new WaitForSeconds (ts.poptime);
						head.text = ts.popcontent.title;
						content.text = ts.popcontent.content;
						prefabPopup.SetActive (ts.popup);
		}

	public class Pair<T,U> {
		public Pair() {
		}
		
		public Pair(T first, U second) {
			this.First = first;
			this.Second = second;
		}
		
		public T First { get; set; }
		public U Second { get; set; }
	};


		/// <summary>
		/// ts is a copy, so incrementing ts.name does not change the caller's step; the switch
		/// selects the next step, which is stored in turStep.
		/// </summary>
		public void GotoNextStep(TutorialStep ts){

			ts.name++;
			TutorialStep step = ts;

				// Steps without a case, or cases that only set position, keep the popup, pointer
				// direction and delay copied from ts.
				switch (ts.name) {
						case TutorialStepIndex.EnterCardPackMenu:
							step.position = new Vector4(0,0,158,132);
							step.popup = true;
							step.fingerdir = PointType.Down;
							step.poptime = 0.5f;
							step.popcontent = new PopupContent{title = "赠送卡包", content = "赠送新手卡包" };
								break;
						case TutorialStepIndex.SelectCardPack:
							step.position = new Vector4(0, 200, 300, 332);
							step.popup = true;
							step.fingerdir = PointType.Up;
							step.poptime = 0.5f;
							step.popcontent = new PopupContent{type = PopupContentType.Gift ,title = string.Empty, content = string.Empty };
				
								break;
						case TutorialStepIndex.OpenGiftCardPack:
								break;
						case TutorialStepIndex.SelectStrengtheningMaterial:
							step.position = new Vector4(0, 200, 300, 332);
							step.popup = true;
							step.fingerdir = PointType.Down;
							step.poptime = 0.5f;
							step.popcontent = new PopupContent{title = "强化", content = "本次强化免费" };
								break;
						case TutorialStepIndex.StrengtheningCardPackTry:
							// A 200-pixel-wide band centred horizontally along the bottom 200
							// pixels; on a 1280 wide screen that is x 540 to 740.
							step.position = new Vector4(Screen.width/2-100,0,Screen.width/2+100, 200);
								break;
						case TutorialStepIndex.StrengtheningCardPackPowerup:
							step.position = new Vector4(Screen.width/2-100,0,Screen.width/2+100, 200);
								break;
						case TutorialStepIndex.StrengtheningCardPackOK:
							step.position = new Vector4(Screen.width/2-100,0,Screen.width/2+100, 200);
								break;
						case TutorialStepIndex.CloseCardPackMenu:
							step.position = new Vector4(Screen.width-50,Screen.height-100,Screen.width,Screen.height-50);
							step.fingerdir = PointType.Down;
							step.popup = true;
							step.poptime = 1;
							step.popcontent = new PopupContent{title = "再玩一次", content = "再玩一次的内容" };
								break;
						case TutorialStepIndex.GameReady:
							step.position = new Vector4(Screen.width - 200,0,Screen.width, 132);
								break;
						case TutorialStepIndex.GameStart:
							step.position = new Vector4(Screen.width - 200,0,Screen.width, 132);
			

								break;
						
				}
				turStep = step;
				// Started by name so it can be stopped with StopCoroutine by the same string.
				StartCoroutine ("ShowPopup",step);


				// Only one sprite is activated here; the other is deactivated, so after a
				// direction change only one is visible.
				if (step.fingerdir == Tutorial.PointType.Up) {
						spriteFingerUp.SetActive(true);
						spritefingerDown.SetActive(false);
				}
				else
				{
						spritefingerDown.SetActive(true);
						spriteFingerUp.SetActive(false);
				}
				// Sets the position to the rectangle centre; for (0,0,158,132) this is (79,66).
				transFingerPoint.localPosition = new Vector3((step.position.x + step.position.z)/2, (step.position.y + step.position.w)/2, 0);
				CalBlockArea(step.position);
		}

		

		// Use this for initialization
		void Start () {
				spriteFingerUp.SetActive(false);
				spritefingerDown.SetActive(false);

				// Moves the origin to the bottom-left screen corner so step rectangles in pixels
				// map directly to local positions.
				transform.localPosition = new Vector3(-Screen.width/2, -Screen.height/2, 0);
				turStep = new TutorialStep ();
				GotoNextStep (turStep);
		}

		/// <summary>
		/// Builds eight colliders around rect as centre/size pairs, covering the screen outside it
		/// so only the rect accepts touches.
		/// </summary>
		void CalBlockArea(Vector4 rect){

				List<Pair<Vector3,Vector3>> areaPair = new List<Pair<Vector3, Vector3>> ();
				// Bottom-left corner block: for rect (0,200,300,332) this is centre (0,100) and
				// size (0,200).
				Pair<Vector3,Vector3> pair = new Pair<Vector3, Vector3> (new Vector3(rect[0]/2, rect[1]/2, 0), new Vector3(rect[0], rect[1], 0));
				areaPair.Add (pair);
				pair = new Pair<Vector3, Vector3> (new Vector3 (rect [0] / 2, rect [1] + (rect [3] - rect [1]) / 2, 0), new Vector3 (rect [0], rect [3] - rect [1], 0));
				areaPair.Add (pair);
				pair = new Pair<Vector3, Vector3> (new Vector3 (rect [0] + (rect [2] - rect [0]) / 2, rect [1] / 2, 0), new Vector3 (rect [2] - rect [0], rect [1], 0));
				areaPair.Add (pair);
				pair = new Pair<Vector3, Vector3> (new Vector3 (rect[0]/2, rect[3] + (Screen.height-rect[3])/2, 0), new Vector3(rect[0], Screen.height-rect[3], 0));
				areaPair.Add (pair);
				pair = new Pair<Vector3, Vector3> (new Vector3 (rect[2] + (Screen.width-rect[2])/2, rect[1]/2, 0), new Vector3(Screen.width-rect[2], rect[1], 0));
				areaPair.Add (pair);
				pair = new Pair<Vector3, Vector3> (new Vector3 (rect[0] + (rect[2] - rect[0])/2, rect[3] + (Screen.height-rect[3])/2, 0), new Vector3(rect[2] - rect[0], Screen.height-rect[3], 0));
				areaPair.Add (pair);
				pair = new Pair<Vector3, Vector3> (new Vector3(rect[2] + (Screen.width-rect[2])/2, rect[1] + (rect[3] - rect[1])/2, 0), new Vector3(Screen.width-rect[2], rect[3] - rect[1], 0));
				areaPair.Add (pair);
				pair = new Pair<Vector3, Vector3> (new Vector3 (rect[2] + (Screen.width-rect[2])/2, rect[3] + (Screen.height-rect[3])/2, 0), new Vector3(Screen.width-rect[2], Screen.height-rect[3], 0));
				areaPair.Add (pair);

				// Colliders are only updated when exactly eight are assigned; otherwise the old
				// blocking stays in place.
				if (areaPair.Count == boxes.Length) {
						for (int i = 0; i < areaPair.Count; i++) {
								boxes [i].center = areaPair [i].First;
								boxes [i].size = areaPair [i].Second;
						}
				} 
		}


		void CreateBoxCollider(){

		}
}
