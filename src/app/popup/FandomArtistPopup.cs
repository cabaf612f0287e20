/*
 * Shows a grid of group emblems from InventoryControl.DisplayGroupList and lets the player pick
 * one. OnBuild first sets State with SetState, fills the slot already placed in the scene, clones
 * it for the remaining groups, and selects the slot whose group matches State.selectGroupID. Each
 * slot's object name is its index in Items, which OnSelect and Select parse to find the item, so
 * names must stay in step with the list order. Select hides the old highlight, shows the new one,
 * copies the emblem into selectedEmblem and stores the group ID in State.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;

namespace com.quaretra.superstar.app.popup
{
	public class FandomArtistPopup : Popup
	{
		public UICache		ItemsBase;
		public List<Item>	Items;
		
		public enum TYPE
		{
			Select,
			Create,
		};

		public class Params : Popup.Params
		{
			public class Expansion
			{
				public TYPE type;

				public GameObject selected;
				public short selectGroupID;
			}

			public Expansion	Ex;
			public Params()
			{
				Ex = new Expansion();
			}
		};

		[System.Serializable]
		public class Item
		{
			public UICache	Base;
			public UICache	Select;
			public UICache	EmblemBase;
			public UITexture  Emblem;
			public short		GroupID;
		}

		/// <summary>
		/// Holds the current mode, the selected slot object and the selected group ID, and Select
		/// updates it.
		/// </summary>
		public FandomArtistPopup.Params.Expansion State = new FandomArtistPopup.Params.Expansion();

		public UITexture	selectedEmblem;

		protected override void OnBuild()
		{
			SetState((Params) ParamBuffer);

			FastArray<InventoryControl.GroupItem>	displayGroupList = InventoryControl.DisplayGroupList;
			int	length = displayGroupList.Count;

			GameObject	parent	  = ItemsBase.gameObject;
			GameObject	childBase = Items[0].Base.gameObject;
			GameObject	child;
			Transform	obj;
			Vector3		position = new Vector3(0, 0, 0);

			// Slot 0 is the slot placed in the scene, so at least one display group is needed;
			// Select parses its object's name, so that name must be "0".
			Items[0].Emblem.SetTexture(displayGroupList[0].Group.EmblemImageDownloadPath);
			Items[0].GroupID = displayGroupList[0].Group.Code;
			if (State.selectGroupID == Items[0].GroupID)
			{
				State.selected = Items[0].Base.gameObject;
			}

			for (int i=1; i<length; ++i)
			{
				child = NGUITools.AddChild(parent, childBase);
				// The index name is what Select and OnSelect parse to look up Items.
				child.name = i.ToString();
				obj = child.transform;

				// Six columns 140 apart starting at x -350, and rows 158 apart starting at y -219;
				// for i=7, x=-210 and y=-377.
				position.x = -350 + (140 * (i % 6));
				position.y = -219 - (158 * (i / 6));
				obj.localPosition = position;

				Item	item = new Item();
				item.Base  = new UICache(child);
				// The cloned template must contain children named "selection 1" and "emblem", with
				// "texture" under "emblem".
				item.Select = new UICache(obj.FindChild("selection 1"));

				obj = obj.FindChild("emblem");
				item.EmblemBase  = new UICache(obj);
				item.Emblem      = obj.FindChild("texture").GetComponent<UITexture>();
				item.Emblem.SetTexture(displayGroupList[i].Group.EmblemImageDownloadPath);
				item.GroupID = displayGroupList[i].Group.Code;

				if (State.selectGroupID == item.GroupID)
				{
					State.selected = item.Base.gameObject;
				}

				Items.Add(item);
			}

			// If no group matches selectGroupID, the first slot is selected.
			if (State.selected == null)
			{
				State.selected = Items[0].Base.gameObject;
			}
			Select(int.Parse(State.selected.name));
		}

		void SetState(Params param)
		{
			// Any type other than Select or Create falls back to Select.
			switch (param.Ex.type)
			{
				case TYPE.Select:
				case TYPE.Create:
					State.type = param.Ex.type;
					break;

				default :
					State.type = TYPE.Select;
					break;
			}

			// A saved ID of 0 counts as no selection and falls back to group code 8.
			if (FandomControl.SelectGroupID == 0)
			{
				State.selectGroupID = 8;
			}
			else
			{
				State.selectGroupID = FandomControl.SelectGroupID;
			}
		}

		void OnSelect(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			Select(int.Parse(go.name));
		}

		void Select(int idx)
		{
			Item	item = Items[idx];

			// Hides the highlight of the slot selected before; during OnBuild this is the slot
			// that matched or slot 0.
			Items[int.Parse(State.selected.name)].Select.gameObject.SetActive(false);
			State.selected = item.Base.gameObject;

			selectedEmblem.mainTexture = item.Emblem.mainTexture;
			selectedEmblem.MakePixelPerfect();

			item.Select.gameObject.SetActive(true);
			State.selectGroupID = item.GroupID;
		}
	}
}
