/*
 * Lists the fandom's staff members so one can be chosen, resizing the background and moving the
 * buttons to fit the list. OnBuild creates one row per member with CreateObjects, fills each row
 * with GetChangeMasterViewData and then lays out the frame. Setting SelectIndex to -1 at the end
 * disables OK until a pick is made. Row names are indexes, and OnSelect and OnDselect parse them
 * from the clicked button's parent, switch the row buttons, update SelectIndex and pass the index
 * to selectMemberCallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.quaretra.superstar.app.view;

namespace com.quaretra.superstar.app.popup
{
	public class FandomChangeMasterPopup : Popup {
        public UICache ListBase;
		public List<FandomChangeMasterObject> List;
		
		public Transform Test;
		public GameObject ObjectPrefab;
		
		public float IntervalPosY = 92.0f;
        public float StartHeight = 229.0f;
        public float EndHeight = 147.0f;
        public float ButtonPosY = 360.0f;
        
        private int SelectIndex_;
        /// <summary>
        /// The setter links the OK button to the selection: -1 means nothing is picked and disables
        /// it, and any other value enables it.
        /// </summary>
        public int SelectIndex {
            get {return SelectIndex_;}
            set {
				BtnOkAsCommon.IsEnable = (value != -1) ? true : false;
                SelectIndex_ = value;
            }
        }
        
		/// <summary>
		/// Number of rows already created; CreateObjects only adds rows from this index up to the
		/// requested count.
		/// </summary>
		private int lastCreateIndex = 0;
		
		public class Params : Popup.Params
		{
			public string btnSelectText;
			public string btnDselectText;
			
			public Action<int> selectMemberCallback;
		}

		protected override void OnBuild()
		{
			Params		param = (Params) ParamBuffer;
			
			List = new List<FandomChangeMasterObject>();
			
			control.contents.FandomControl.FandomInfo fandom = control.contents.FandomControl.MyFandomInfo;
			if(fandom != null)
			{
				int memberCount = fandom.StaffList.Count;
				
				CreateObjects(memberCount);
				
				for(int i = 0; i < memberCount; ++i) {
					control.contents.FandomControl.MemberInfo memberInfo = fandom.StaffList[i];
					List[i].Refresh(GetChangeMasterViewData(memberInfo, param.btnSelectText, param.btnDselectText));	
				}
				
                // With 3 members the list is 276 high and the total is max(590, 229 + 276 + 147) =
                // 652, so the buttons move to y = -(652 - 360) = -292.
                float getBgHeight = memberCount * IntervalPosY;
                float getTotalHeight = Math.Max(590, StartHeight + getBgHeight + EndHeight);

                Vector3 getBgScale = Bg.transform.localScale;
                getBgScale.y = getTotalHeight;
                Bg.transform.localScale = getBgScale;

                Vector3 getBtnOkPos = BtnOkBase.transform.localPosition;
                getBtnOkPos.y = -(getTotalHeight - ButtonPosY);
                BtnOkBase.transform.localPosition = getBtnOkPos;

                Vector3 getBtnCancelPos = BtnCancelBase.transform.localPosition;
                getBtnCancelPos.y = -(getTotalHeight - ButtonPosY);
                BtnCancelBase.transform.localPosition = getBtnCancelPos;
			}
			
            SelectIndex = -1;
		}


		
		private void CreateObjects(int count) 
		{
			for (int i = lastCreateIndex; i < count; ++i) 
			{
				// The row stays inactive while it is named, parented, placed and registered for
				// culling, and is turned on only afterwards.
				GameObject obj = UnityEngine.MonoBehaviour.Instantiate(ObjectPrefab) as GameObject;
				obj.SetActive(false);
				
				obj.name = i.ToString();
				obj.transform.parent = ListBase.transform;
				obj.transform.localScale = Vector3.one;
                // Rows stack downward, IntervalPosY apart, in list order.
                obj.transform.localPosition = new Vector3(0, i * -IntervalPosY, 0);
				obj.transform.localRotation = Quaternion.identity;
				
				DraggablePanel.panel.AddCullingObject(obj, true);
				
				obj.SetActive(true);
				
				FandomChangeMasterObject item = obj.GetComponent<FandomChangeMasterObject>();
				item.SettingEvent(gameObject);
				List.Add(item);
			}
			
			lastCreateIndex = count;
		}
        
        
		private FandomChangeMasterObject.Params GetChangeMasterViewData(control.contents.FandomControl.MemberInfo memberInfo, string selectText , string dselectText)
		{
			FandomChangeMasterObject.Params result = new FandomChangeMasterObject.Params();
        
			// A null or invalid member leaves the profile fields at their defaults, but the button
			// texts are still set.
			if(memberInfo != null && memberInfo.IsValid) {
				result.profilePath = control.ViewControl.ToProfilePath(memberInfo.ProfileArtistCode);
				result.isMark = memberInfo.IsSuper;
				result.roleText = memberInfo.RoleText;
				result.nickname = memberInfo.Name;
				result.score = memberInfo.Point;
			}
        
			result.btnSelectText = selectText;
			result.btnDselectText = dselectText;
			
			return result;
		}
        
        
        private void OnSelect(GameObject go)
        {
			SoundFx.Play(control.AssetControl.SOUND_SELECT);
			
			// The clicked button is a direct child of the row, whose name is the row index.
			int index = int.Parse(go.transform.parent.name);

            // Only the chosen row shows its deselect button; every other row goes back to showing
            // select.
            for (int i = 0; i < List.Count; ++i)
            {
				FandomChangeMasterObject item = List[i];
                if (index == i)
                {
                    item.BtnSelect.gameObject.SetActive(false);
                    item.BtnDselect.gameObject.SetActive(true);

                }
                else
                {
                    item.BtnSelect.gameObject.SetActive(true);
                    item.BtnDselect.gameObject.SetActive(false);
                }
            }

            SelectIndex = index;

			Params	param = (Params) ParamBuffer;
			// The same callback runs for select and deselect with the row index; SelectIndex is
			// already updated when it runs.
			param.selectMemberCallback.Invoke(index);
        }

        private void OnDselect(GameObject go)
        {
			SoundFx.Play(control.AssetControl.SOUND_SELECT);

			int index = int.Parse(go.transform.parent.name);

			var item = List[index];
			item.BtnSelect.gameObject.SetActive(true);
			item.BtnDselect.gameObject.SetActive(false);

            SelectIndex = -1;

			Params	param = (Params) ParamBuffer;
			param.selectMemberCallback.Invoke(index);
        }
    }
}
