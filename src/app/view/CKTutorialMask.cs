/*
 * Runs a step-by-step tutorial overlay over the game screens. BuildTutorialRuntime loads one
 * StepCondition per MASKSTEP value from a CSV, and Start resumes at a step mapped from
 * TutorialControl.Step. changeStep then moves forward one step at a time, opening that step's
 * popup and setting up the hand indicator. Each frame Update either counts down a timed step or,
 * for a player step, moves the indicator onto the named point object and points the
 * UIButtonMessage at the target. nextState checks the gating conditions, forwards the call to the
 * target and then advances. All of these share step, condition, startNextStep, pointGo and
 * message, so BuildTutorialRuntime must run before any step is indexed.
 */
using UnityEngine;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.client.model.type;
using System.IO;


namespace com.quaretra.superstar.app.view
{
	/// <summary>
	/// Overlay that blocks the screen except for the indicator, guiding the player through the
	/// MASKSTEP sequence in order.
	/// </summary>
	public class CKTutorialMask : MonoBehaviour
	{
		// move step
		/// <summary>
		/// 튜토리얼 과정
		/// </summary>
		public enum MASKSTEP{
			/// <summary>
			/// None means no step is active; changeStep adds one before it looks anything up, so
			/// starting from None enters step 0.
			/// </summary>
			None = -1,
			STAY_WHILE_IN_LOBBY ,	// 0
			// 게임조건 획득
			POPUP_GOLD_1,		// 1
			POPUP_GOLD_2,		// 2
			POPUP_GOLD_3,		// 3
			POPUP_GOLD_REWARD, 	// 4
			
			// 상점에서 donut card 카드팩 사기
			TOUCH_SHOP_BUTTON,			// 5
			TOUCH_SHOP_CARD_BUTTON,	// 6
			SHOW_SHOP_BUY_CARD_STAY,	// 7
			
			SHOW_SHOP_BUY_CARD_TIPS1,	// 8
			SHOW_SHOP_BUY_CARD_TIPS2, 	// 9
			SELECT_SHOP_BUY_CARD,			// 10
			SHOP_BUY_CARD_CONFIRM,			// 11
			OPEN_CARD_PACKAGE,					// 12
			SHOW_CARD_PACKAGE_RESULT,		// 13
			BUY_CARD_OVER,						// 14
			EQUIP_CARD_TIPS,					// 15
			TOUCH_CLOSE_SHOP_BUTTON,		// 16
			STAY_IN_LOBBY,						// 17

			#region 카드 장착하기
			POPUP_EQUIP_COURSE,					// 18
			TOUCH_CARD_MENU,  					// 19
			STAY_WHILE,  							// 20
			POPUP_EQUIP_COURSE1,					// 21
			TOUCH_SPECIAL_CARD,					// 22
			TOUCH_EQUIP_MENU,						// 23
			TOUCH_ENSURE_EQUIP,					// 24
			CLOSE_EQUIP_VIEW,						// 25
			TOUCH_SPECIAL_CARD1, 				// 26
			TOUCH_EQUIP_MENU1,					// 27
			TOUCH_ENSURE_EQUIP1,					// 28
			CLOSE_EQUIP_VIEW1,					// 29
			CLOSE_EQUIP_SCENE,					// 30
			#endregion

			#region 게임 시작하기
			BACK_POPUP_PLAY,						// 31

			TOUCH_READY_MENU,						// 32

			POPUP_PLAY_COURSE,					// 33
			TOUCH_START_MENU,						// 34

			WAIT_FOR_ENTER_GAME,					// 35
			#endregion

			#region 게임 결과
			STAY_WHILE_IN_RESULT,				// 36
			POPUP_SCORE_COURSE,					// 37
			WAIT_AND_CHECK,						// 38
			POPUP_CARD_INTENSIFY,																// 39
			TOUCH_RESULT_MENU,						// 40
			#endregion
			// 카드상자 열기 보상
			SHOW_CARD_PACKAGE_REWARD_TIPS,		// 41
			POPUP_CARD_PACKAGE_REWARD_TIPS,	// 42
			SHOW_CARD_PACKAGE_REWARD_RESULT0,	// 43
			SHOW_CARD_PACKAGE_REWARD_RESULT,	// 44

			/// <summary>
			/// MAX is not a step: it sizes the condition array and bounds every lookup, and the
			/// enum order must match the CSV row order.
			/// </summary>
			MAX
		}


		/// <summary>
		/// One CSV row, describing how a single step is shown and how it finishes.
		/// </summary>
		public class StepCondition{
			// 이것이 player control이면 player가 제어해야 한다.
			// dynamic control이면 delayTime 이후 자동으로 돈다 
			public enum CONTRONTYPE{
				PLAYER_CONTROL,
				DYNAMIC_CONTROL,
			}

			/// <summary>
			/// PLAYER_CONTROL steps advance only when nextState is called; DYNAMIC_CONTROL steps
			/// call nextState themselves once delayTime runs out in Update.
			/// </summary>
			public CONTRONTYPE type;

			// in game mode show blank and stop the clock.
			// when exit the game scene this will be clear
			public bool inGame ;

			// hand visible
			public bool showHand;

			// hand up
			public bool handUp;

			// dynamic control use this time be count down in second.
			public float delayTime ;

			/// <summary>
			/// A popup opens only when popup is set and popupName is not empty.
			/// </summary>
			public bool popup ;
			public string popupName ;
			// this is point object
			public string pointObj ;

			// register to button
			public string targetObj ;

			// send function to target and point */
			public string functionName;
		}


		/// <summary>
		/// Parent of circle, hand and btn; changePosTo moves it and changeStep rotates it, so all
		/// three follow together.
		/// </summary>
		public Transform  indicate;
		public Transform mask;
		/// <summary>
		/// While true, Update does nothing and nextState stops just before advancing.
		/// </summary>
		public bool pause { get; set; }

		/// <summary>
		/// Indexed by (int)step; an entry with no CSV row stays null.
		/// </summary>
		private StepCondition[]  condition;
		/// <summary>
		/// Update writes its target and functionName, and nextState reads the target back to send
		/// the call.
		/// </summary>
		private UIButtonMessage message;
		private MASKSTEP step;

		// flag that mark need to next step
		private bool startNextStep = false;

		/// <summary>
		/// The last point object found in Update, sent as the argument of the forwarded call.
		/// </summary>
		private GameObject pointGo;

		private Transform circle;
		private Transform hand;
		private Transform btn;


		void Awake ()
		{
			// These children are looked up by name, and every later method relies on them being
			// found.
			indicate = transform.Find("indicate");
			mask = transform.Find("mask");

			circle = indicate.transform.Find("Circle");
			hand = indicate.transform.Find("hand");
			btn = indicate.transform.Find("btn");

			pause = false;
		}

		void Start()
		{
			// The back button stays off until changeStep finishes the last step.
			SceneControl.IsEnableBackButton = false;

			NotifyButton notify = btn.GetComponent<NotifyButton>();
			if( notify ){
				notify.registerTutorialMask(this);
			}
			startNextStep = false;

			// Must run before changeStep, which indexes condition by step.
			BuildTutorialRuntime();
			message = transform.GetComponent<UIButtonMessage>();
			if (TutorialControl.skipTutorial) {
				step = MASKSTEP.None;
				gameObject.SetActive( false );
			}else {

				TutorialControl.MiniStepDone (false);
				// changeStep increments before use, so step is lowered by one to land on the
				// resumed step; for example, GET_GOLD gives TOUCH_SHOP_BUTTON (5), which becomes 4
				// here and 5 again in changeStep. Passing true suppresses the popup of the resumed
				// step.
				step = getCurStep();
				if( step != MASKSTEP.None ){
					step -= 1;
					changeStep( true );
				}else{
					changeStep();
				}
			}
		}

		public GameObject PointBtn {
			get {
				// Guards the array index; this returns null when no step is active.
				if (step == MASKSTEP.None || step > MASKSTEP.MAX-1)
					return null;
				
				// GameObject.Find returns only active objects, so a point object that is missing
				// or inactive also yields null.
				StepCondition next = condition[ (int)step ];
				GameObject go = GameObject.Find(next.pointObj);
				if( go ){
					return go;
				}
				return null;
			}
		}

		void Update() 
		{
			if( pause ) return;

			if( step == MASKSTEP.None || step > MASKSTEP.MAX-1)
				return;

			StepCondition cur = condition[ (int)step ];

			// temporary patch.
			if( cur.inGame ){
				// inGame steps skip all per-frame work, including the hand updates and the panel
				// hiding below.
				return;
			}

			if (cur.type == StepCondition.CONTRONTYPE.DYNAMIC_CONTROL) {
				// The countdown runs on the shared condition entry, so the loaded value is used
				// up. With 1.5 s at 60 fps it reaches zero after about 90 frames; if nextState
				// then returns early, it is called again every frame.
				cur.delayTime -= Time.deltaTime;
				if( cur.delayTime <= 0 ){
					nextState();
				}
			}else {
				// set controller.
				if( startNextStep ){
					// While startNextStep is set, this runs every frame, so the indicator keeps
					// following the point object as it moves.
					GameObject tempGo = GameObject.Find(cur.pointObj);
					GameObject thiz = GameObject.Find( cur.targetObj );
					if( null != tempGo && null != thiz && tempGo.activeSelf ){

						pointGo = tempGo.gameObject;
						// Local origin converted to the point object's world position.
						Vector3 pos = pointGo.transform.TransformPoint(new Vector3(0,0,0));
						// set real pos
						changePosTo(pos);
						GameObject targetGo = thiz.gameObject;
						// set message
						message.target = targetGo;
						message.functionName = cur.functionName;
						btn.gameObject.SetActive( true );
					}
				}

				
				// in sync
				if( LoadingIndicator.IsActive ){
					// The hand stays hidden while the loading indicator is up and otherwise
					// follows the step's showHand.
					setHandVisible( false );
				}else{
					// set indicate showhand
					if( cur.showHand ){
						setHandVisible(true);
					}else{
						setHandVisible(false);
					}
				}
				
				// enable hand state by condition.
				if( step == MASKSTEP.SHOW_CARD_PACKAGE_RESULT 
				   || step == MASKSTEP.SHOW_CARD_PACKAGE_REWARD_RESULT 
				   || step == MASKSTEP.SHOW_CARD_PACKAGE_REWARD_RESULT0 
				   ){
					// On card result steps the hand is shown only after the target's
					// CardNewPageObject reports IsDone, or when the target has no such component.
					GameObject go = message.target;
					if( go ){
						// in this step need to check main target 
						CardNewPageObject obj = go.GetComponent<CardNewPageObject>();
						if( null != obj && !obj.IsDone )
						{
							setHandVisible( false );
						}else{
							setHandVisible( true );
						}
					}
				}
			}

			if( step == MASKSTEP.SHOW_CARD_PACKAGE_REWARD_TIPS 
			   || step == MASKSTEP.POPUP_CARD_PACKAGE_REWARD_TIPS 
			   || step == MASKSTEP.SHOW_CARD_PACKAGE_REWARD_RESULT 
			   )
			{
				// On the reward steps the user panel is hidden again every frame, for both control
				// types.
				GamePanels panel = GamePanels.Instance;
				if( panel ){
					panel.User.gameObject.SetActive( false );
				}
			}
		}

		public void nextState()
		{
			// btn is hidden first and shown again only for the duration of the forwarded call.
			btn.gameObject.SetActive( false );
			
			// special step. last step.
			if( step == MASKSTEP.SHOW_CARD_PACKAGE_RESULT 
			|| step == MASKSTEP.SHOW_CARD_PACKAGE_REWARD_RESULT 
			|| step == MASKSTEP.SHOW_CARD_PACKAGE_REWARD_RESULT0 ){
				// Card result steps refuse to advance until the page object on the message target
				// is done.
				GameObject go = message.target;
				CardNewPageObject obj = go.GetComponent<CardNewPageObject>();
				if( null != obj ){
					// check
					if( !obj.IsDone ){
						// prevent auto run to next step 
						return ;
					}
				}
			}
			
			if( step == MASKSTEP.TOUCH_RESULT_MENU || step == MASKSTEP.STAY_WHILE_IN_RESULT ){
				// If the current scene is not a ResultScene, this completion check is skipped.
				ResultScene scene = SceneControl.SceneInstance as ResultScene;
				if( scene != null ){
					if( !scene.isStateComplete() ){
						return;
					}
				}
			}
			
			if (step != MASKSTEP.None )
			{
				StepCondition cur = condition[ (int)step ];
				// execute pint btn
				if( !string.IsNullOrEmpty(cur.functionName) && !string.IsNullOrEmpty(cur.targetObj) ){
					// check target
					if( message.target == null) 
						return;
						
					// The step advances only when its point object is active and its target
					// exists; otherwise the method returns and the step stays where it is.
					GameObject thiz = GameObject.Find( cur.pointObj );
					GameObject targetGo = GameObject.Find( cur.targetObj );
					if( null != thiz && null != targetGo && thiz.activeSelf ){
						btn.gameObject.SetActive( true );
						// The call goes to the target Update stored in message, with pointGo as
						// the argument; RequireReceiver logs an error when nothing handles
						// functionName.
						message.target.SendMessage( cur.functionName ,pointGo, SendMessageOptions.RequireReceiver );
						btn.gameObject.SetActive( false );
					}else{
						return ;
					}
				}
			}

			// A paused advance is not lost: setPauseState(false) calls changeStep through
			// recoverFromPause.
			if( pause ) return;

			changeStep();
		}

		void recoverFromPause()
		{
			changeStep();
		}

		/*
		 * change step and also change showing info */
		void changeStep(bool suspend = false)
		{
			// last step
			if( isLastStep() ){
				// Past the last step the mask turns itself off, reports completion and gives the
				// back button back, instead of incrementing.
				gameObject.SetActive(false);
				TutorialControl.MiniStepDone(true);
				SceneControl.IsEnableBackButton = true;
				return ;
			}
			step += 1;

			// check and synchronize condition
			if( isNeedSynchronize() ){
				// Checked after the increment, so the sync happens on entering the listed step.
				TutorialControl.Synchronize();
			}

			// change step
			StepCondition next = condition[ (int)step ];

			bool showPopup = ( next.popup && !string.IsNullOrEmpty(next.popupName));

			// special be control by screen
			if( step == MASKSTEP.BACK_POPUP_PLAY 
			   || step == MASKSTEP.SHOW_CARD_PACKAGE_REWARD_TIPS
			   ){
				// These two steps open their popup even when the step was resumed with suspend.
				suspend = false;
			}
			if( showPopup && !suspend ){
				popupByName(next.popupName, step);
			}

			setHandVisible( false );
			
			if( !string.IsNullOrEmpty(next.pointObj) && !string.IsNullOrEmpty(next.targetObj) && !string.IsNullOrEmpty(next.functionName) ){

				// A step gets the indicator and button wiring in Update only when point, target
				// and function are all set.
				startNextStep = true;
			}else{
				// no execute function just move to next step
				startNextStep = false;
				setHandVisible( false );
				return;
			}

			if( !next.showHand ){
				setHandVisible( false );
			}else {
				// show hand
				if( next.handUp){
					// set hand up.
					indicate.transform.localRotation = Quaternion.identity;
				}else{
					// set hand down.
					indicate.transform.localRotation = Quaternion.Euler(0,0,180);
				}
				
				setHandVisible( true );
			}

		}

		void changePosTo(Vector3 vec3)
		{
			// Converts the world position into the parent's local space so it can be assigned as a
			// local position.
			Vector3 vec32 = this.transform.parent.InverseTransformPoint( vec3 );
			// patch it
			if( vec32.y >= 1000000 ){
				// For example, a local y of 1050000 becomes -50000; z is dropped to 0 just below.
				vec32.y = vec32.y-1100000f;
			}
			Vector3 pos = new Vector3(vec32.x, vec32.y, 0);
			indicate.transform.localPosition = pos;

		}

		
		// popup by name
		void popupByName( string name, MASKSTEP step )
		{
			// if name is open card package 
			if (name == "CKPopupTutorialNotice") {

				// Only the steps listed below set texts; any other step opens the popup with
				// default Params apart from isFastRepaint.
				CKTutorialNoticePopup.Params Param = new CKTutorialNoticePopup.Params ();
				Param.isFastRepaint = true;
				// change this not to be hard code 
				if (step == MASKSTEP.POPUP_GOLD_1) {
					Param.type = 1;		// ok btn
					Param.btnOkText = LocaleControl.GetString (LocaleCodes.TEMP_BTN_OK_21104001);
					Param.content1Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT1_21103001);
					Param.content2Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT2_21103002);
				} else if (step == MASKSTEP.POPUP_GOLD_2) {
					Param.type = 1;		// ok btn
					Param.btnOkText = LocaleControl.GetString (LocaleCodes.TEMP_BTN_OK_21104001);
					Param.content1Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT1_21103003);
					Param.content2Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT2_21103004);

				} else if (step == MASKSTEP.POPUP_GOLD_3) {
					Param.type = 1;		// ok btn
					Param.btnOkText = LocaleControl.GetString (LocaleCodes.TEMP_BTN_OK_21104002);
					Param.content1Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT1_21103005);
					Param.content2Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT2_21103006);

				} else if (step == MASKSTEP.POPUP_EQUIP_COURSE) {
					Param.type = 1;		// ok btn
					Param.btnOkText = LocaleControl.GetString (LocaleCodes.TEMP_BTN_OK_21104002);
					Param.content1Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT1_21203001);
					Param.content2Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT2_21203002);

				} else if (step == MASKSTEP.POPUP_EQUIP_COURSE1) {
					Param.type = 1;		// ok btn
					Param.btnOkText = LocaleControl.GetString (LocaleCodes.TEMP_BTN_OK_21104002);
					Param.content1Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT1_21203003);
					Param.content2Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT2_21203004);

				} else if (step == MASKSTEP.BACK_POPUP_PLAY) {
					Param.type = 1;		// ok btn
					Param.btnOkText = LocaleControl.GetString (LocaleCodes.TEMP_BTN_OK_21104002);
					Param.content1Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT1_21203005);
					Param.content2Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT2_21203006);

				} else if (step == MASKSTEP.POPUP_CARD_INTENSIFY) {
					Param.type = 1;		// ok btn
					Param.btnOkText = LocaleControl.GetString (LocaleCodes.TEMP_BTN_OK_21104001);
					Param.content1Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT1_21203007);
					Param.content2Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT2_21203008);

				} else if (step == MASKSTEP.SHOW_CARD_PACKAGE_REWARD_TIPS) {
					Param.type = 1;		// ok btn
					Param.btnOkText = LocaleControl.GetString (LocaleCodes.TEMP_BTN_OK_21104002);
					Param.content1Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT1_21403001);
					Param.content2Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT2_21403002);

				} else if (step == MASKSTEP.SHOW_SHOP_BUY_CARD_TIPS1) {
					Param.type = 1;		// ok btn
					Param.btnOkText = LocaleControl.GetString (LocaleCodes.TEMP_BTN_OK_21104001);
					Param.content1Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT1_21103007);
					Param.content2Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT2_21103008);

				} else if (step == MASKSTEP.EQUIP_CARD_TIPS) {
					// donut card 3 success bonus complete card set

					Param.type = 1;		// ok btn
					Param.btnOkText = LocaleControl.GetString (LocaleCodes.TEMP_BTN_OK_21104002);
					Param.content1Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT1_21103010);
					Param.content2Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT2_21103011);

				} else if (step == MASKSTEP.POPUP_PLAY_COURSE) {
					// guide menu information 
					Param.type = 2;		// ok btn
					Param.btnOkText = LocaleControl.GetString (LocaleCodes.TEMP_BTN_OK_21104001);
					Param.content1Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT2_21503001);

				}else if( step == MASKSTEP.POPUP_SCORE_COURSE ){
					// guide result index
					Param.type = 3;		// ok btn
					Param.btnOkText = LocaleControl.GetString (LocaleCodes.TEMP_BTN_OK_21104002);
					Param.content1Text = LocaleControl.GetString (LocaleCodes.TEMP_CONTENT2_21503002);

			}else {
				}

				Popup.Open (name, Param);
			} else if (name == "CKPopupReward") {
				// open reward
				RewardPopup.Params Param = new RewardPopup.Params();
				Param.icon = "icon_reward";
				Param.title = LocaleControl.GetString(LocaleCodes.TEMP_TITLE_21102002);
				Param.btnOkText = LocaleControl.GetString(LocaleCodes.TEMP_BTN_OK_21104002);
				Param.reward = ProvideControl.TYPE.Gold;
				Param.gold = 9000;
				// The callback ignores which button closed the popup and always adds the same 9000
				// shown as Param.gold.
				Popup.Open("Popup_Reward", Param, delegate(Popup pop, Popup.Result btn)
				                          {
					UserControl.RhythmPoint += 9000;
				});
			}
			else if( name == "Popup_Shop_Buy_Tips" ) {
				// play buy alert shop
				ShopBuyTipsPopup.Params Param = new ShopBuyTipsPopup.Params();
				Param.title = LocaleControl.GetString(21102001);
				Param.message = LocaleControl.GetString(LocaleCodes.TEMP_MESSAGE_21103009);
				Param.btnOkText = LocaleControl.GetString(LocaleCodes.TEMP_BTN_OK_21104002);
				Param.messageHeight = 139;
				Param.isFastRepaint = true;

				// The empty callback means closing this popup has no further effect here.
				Popup.Open("Popup_Shop_Buy_Tips", Param,delegate(Popup pop, Popup.Result btn)
				                          {
				});
			}
		}

		void setHandVisible( bool visible )
		{
			if(visible){
				// The circle and hand are always shown or hidden together.
				circle.gameObject.SetActive( true );
				hand.gameObject.SetActive( true );
			}else{
				circle.gameObject.SetActive( false );
				hand.gameObject.SetActive( false );
			}
		}

		// check this.step
		private bool isLastStep()
		{
			// Only SHOW_CARD_PACKAGE_REWARD_RESULT ends the tutorial, and changeStep checks this
			// before it increments.
			return this.step == MASKSTEP.SHOW_CARD_PACKAGE_REWARD_RESULT;
		}

		public void setPauseState( bool value )
		{
			// Pausing hides the hand; resuming advances one step through changeStep before pause
			// is cleared.
			if( value ){
				setHandVisible( false ) ;
				pause = true;
			}else{
				recoverFromPause();
				pause = false;
			}
		}

		public void BuildTutorialRuntime()
		{
			int size = (int)MASKSTEP.MAX;
			condition = new StepCondition[size];

			// try load csv
			string path = AssetControl.PATH_TUTORIAL_CSV;
			{
				// builtin tutorial file for offline usage
				try {
					// Each run overwrites the CSV path with the built-in resource; a failure is
					// only logged, and whatever file is at the path is then read.
					TextAsset txt = Resources.Load<TextAsset>("Data/tutorial_builtin");

					string dstpath = System.IO.Path.GetDirectoryName(path);
					if (!Directory.Exists(dstpath))
					{
						Directory.CreateDirectory(dstpath);
					}

					File.WriteAllBytes(path, txt.bytes);
				}
				catch (System.Exception e) {
					Debug.LogWarning(e);
				}
			}
			ReadWriteCsv.CsvFileReader reader = new ReadWriteCsv.CsvFileReader(path);

			ReadWriteCsv.CsvRow row = new ReadWriteCsv.CsvRow();
			// skip first row
			reader.ReadRow(row);

			for (int i = 0; i < size; i++) {
				// When the file has fewer rows than steps, the remaining entries stay null.
				if (reader.ReadRow (row)) {

					int curpos = 0;
					condition[i] = new StepCondition();

					// The columns are read in this fixed order: inGame, type, showHand, handUp,
					// delayTime, popup, popupName, pointObj, targetObj, functionName; for the
					// flags 0 means false and any other integer true, and an unparsable number
					// throws.
					int inGame = int.Parse( row[curpos++] );
					if( inGame == 0 ){
						condition[i].inGame = false;
					}else{
						condition[i].inGame = true;
					}
	
					int type = int.Parse( row[curpos ++] );
					if( type == 0 ){
						condition[i].type = StepCondition.CONTRONTYPE.PLAYER_CONTROL ;
					}else {
						condition[i].type = StepCondition.CONTRONTYPE.DYNAMIC_CONTROL ;
					}

					int showHand = int.Parse( row[curpos ++] );
					if( showHand == 0){
						condition[i].showHand = false;
					}else {
						condition[i].showHand = true;
					}

					int handUp = int.Parse( row[curpos ++] );
					if( handUp == 0 ){
						condition[i].handUp = false;
					}else{
						condition[i].handUp = true;
					}

					condition[i].delayTime = float.Parse( row[curpos ++] );

					int popup = int.Parse( row[curpos ++] );
					if( popup == 0 ){
						condition[i].popup = false;
					}else{
						condition[i].popup  = true;
					}

					condition[i].popupName = row[curpos++];
					condition[i].pointObj = row[curpos++];
					condition[i].targetObj = row[curpos ++];
					condition[i].functionName = row[curpos ++];
				}
			}
		}

		/// <summary>
		/// Lists the steps whose entry is preceded by a TutorialControl.Synchronize call.
		/// </summary>
		private bool isNeedSynchronize(){
			// when enter step and request exactly server data.
			if( step == MASKSTEP.POPUP_GOLD_REWARD 
			|| step == MASKSTEP.OPEN_CARD_PACKAGE 
			|| step == MASKSTEP.CLOSE_EQUIP_VIEW		
			|| step == MASKSTEP.POPUP_SCORE_COURSE
			|| step == MASKSTEP.POPUP_CARD_PACKAGE_REWARD_TIPS
			){
				return true;
			}else{
				return false;
			}
		}

		// get current step from server
		// warning: IMPORTANT...
		// 각 스탭이 끝난 후 nextState를 호출해 주어서, 해당 스탭이 끝났음을 알려주어야 한다.
		// 하지만 만약 스탭이 끝나고 나서 nextState를 호출하지 않는 다면,
		// 본 함수가 리턴하는 값이 달라지지 않기 때문에, 에러가 날 수 있다.
		// DEAL: 게임을 시작하기 전에 마지막 2 스탭까지만 원격 파일에서 동기화 할 수 있도록 지원한다.
		// 튜토리얼 스크립트를 수정할 때는 이 점을 주의해야 한다.
		private MASKSTEP getCurStep()
		{
			// Maps the saved TutorialControl.Step to the step to resume at; any step not listed
			// also returns None, which restarts at step 0.
			if( TutorialControl.Step == TutorialStep.None ){
				return MASKSTEP.None;
			}
		
			if( TutorialControl.Step == TutorialStep.AUTOSYNC_PLAY ){
				// step 0
				return MASKSTEP.None;
			}else if( TutorialControl.Step == TutorialStep.PROFILE_SETTING ){
				// step 1
				return MASKSTEP.STAY_WHILE_IN_LOBBY;
			}else if( TutorialControl.Step == TutorialStep.GET_GOLD ){
				// step 2 ~ 5
				return MASKSTEP.TOUCH_SHOP_BUTTON;
			} else if( TutorialControl.Step == TutorialStep.ONE_BOA_NORMAL_CARD_PACK_1) {
				// For example, ONE_BOA_NORMAL_CARD_PACK_1 resumes at STAY_IN_LOBBY (17).
				return MASKSTEP.STAY_IN_LOBBY;
			}else if( TutorialControl.Step == TutorialStep.BOA_CARD_EQUIP ){
				// step 17 ~ 30
				return MASKSTEP.BACK_POPUP_PLAY;
			} else if(TutorialControl.Step == TutorialStep.BOA_ONLY_ONE_COMPLETE_1) {
				return MASKSTEP.SHOW_CARD_PACKAGE_REWARD_TIPS;
			}
			return MASKSTEP.None;
		}

		/// <summary>
		/// Closes the shop popups during GET_GOLD, or the notice popup and scene during
		/// BOA_ONLY_ONE_COMPLETE_1, then shows the loading indicator in every case.
		/// </summary>
		void OnGetCardPack( GameObject go )
		{

			// close shop popup
			// for bug fix buyer tips 2 is not closed.
			if( TutorialControl.Step == TutorialStep.GET_GOLD ){
				Popup.Close("Popup_Shop_Buy");
				ShopPopup shop = (ShopPopup) Popup.Get("Popup_Shop");
				if( null != shop ){
					shop.Hide();
				}
			}else if( TutorialControl.Step == TutorialStep.BOA_ONLY_ONE_COMPLETE_1 ){
				Popup.Close("CKPopupTutorialNotice");
				SceneControl.HideScene();
			}
				
			LoadingIndicator.Active();
		}
	}
}
