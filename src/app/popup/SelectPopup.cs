/*
 * Builds a popup that lists string items as game objects and tracks one selected index. The
 * objects are either cloned from the ItemType template and laid out in a grid, or taken from the
 * existing children of ItemBase sorted by name. OnBuild reads the Params held in ParamBuffer and
 * creates or collects the objects. It then shows or hides the restore button, moves the OK and
 * cancel buttons and stretches the background by the number of extra rows. Last it stores the
 * callbacks and applies the initial selection. OnSelect maps a given object back to its index and
 * assigns SelectedIndex, whose setter reports the old and new selection through the callbacks, and
 * OnClose clears all of this state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.quaretra.superstar.app;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.popup
{
	public class SelectPopup : Popup
	{
		#region Public
		public delegate void OnCreateItemCallback(SelectPopup thiz, int idx, GameObject go);
		public delegate void OnSelectCallback(SelectPopup thiz, int idx, GameObject go);
		public delegate void OnDeselectCallback(SelectPopup thiz, int idx, GameObject go);
		public delegate void OnRestoreCreateCallback(SelectPopup thiz, GameObject go);
		public delegate void OnRestoreCallback(SelectPopup thiz, GameObject go);

		// 인자로서 사용될 파라미터 기초 구조.
		public class Params : Popup.Params
		{
			// 항목 리스트.
			public string[] items;
			// 기본 선택 인덱스.
			public int selectedIdx;
			// 아이템 생성 콜백.
			public OnCreateItemCallback createItemCallback;
			// 선택 콜백.
			public OnSelectCallback selectCallback;
			// 다른 게임 오브젝트가 선택해서 콜백이 발생한 경우.
			public OnDeselectCallback deselectCallback;
			// 초기화 버튼.
			public bool useRestore;
			// 초기화 버튼 아이템 생성 콜백.
			public OnRestoreCreateCallback restoreCreateCallback;
			// 초기화 버튼 콜백.
			public OnRestoreCallback restoreCallback;
			// 아이템 Culling 활성화. (50개 이상의 많은 아이템일 경우.)
			// Scrollable인 경우만 가능.
			public bool useCulling;
		}

		[Serializable]
		public class Layout
		{
			public Vector3[] Positions;
		}
		#endregion

		#region Public - Variables
		// UI 기본.
		public UICache ItemBase;
		// 다시 하기 버튼.
		public UICache ItemRestore;
		// 표현되는 타입.
		public GameObject ItemType;

		public Vector2 ItemStartPos;
		public float ButtonStartY;
		public Layout[] CustomLayouts;

		public int ItemColumnCount;
		public Vector2 ItemSize;

		// 아이템 리스트.
		public string[] Items { get; private set; }

		// 생성한 아이템 게임 오브젝트들.
		public GameObject[] ItemObjs { get; private set; }
		#endregion

		#region Private - Variables
		private int SelectedIndex_ = -1;
		#endregion


		#region Event
		protected override void OnBuild()
		{
			Params args = (Params)ParamBuffer;

			int lineCount = 0;
			int lineIndex = 0;
			Vector3 pos = ItemStartPos;

			// 아이템 갯수 할당, 필수.
			Items = args.items;
			// ItemObjs is sized from args.items, so items must be non-null and this array's length
			// is the item count used by every later index check.
			ItemObjs = new GameObject[Items.Length];

			// Culling 제어 초기화.
			if (args.useCulling && DraggablePanel && DraggablePanel.panel)
			{
				DraggablePanel.panel.ResetRectCulling();
			}

			// 표시 위치에 대한 사용자화 지원...
			Layout customLayout = null;

			if (null != ItemType)
			{	// 아이템 항목으로 불러옴.
				ItemType.SetActive(false);

				// 아이템 표시 사용자화 지원...
				if (null != CustomLayouts)
				{
					// The first layout whose position count equals the item count wins: with 4
					// items, a layout of 3 positions is skipped and one of 4 is used.
					foreach (Layout c in CustomLayouts)
					{
						if (null != c && null != c.Positions && c.Positions.Length == args.items.Length)
						{
							customLayout = c;
							break;
						}
					}
				}

				for (int i = 0; i < args.items.Length; ++i)
				{
					// Grid trace with ItemColumnCount 3: items 0 to 2 sit at x, x+w and x+2w on
					// the first row. At item 3, lineIndex reaches 3, so x resets, y drops by
					// ItemSize.y and lineCount becomes 1. A column count of 0 or less keeps every
					// item on one row.
					if(0 < i)
					{
						lineIndex++;

						if (0 < ItemColumnCount && ItemColumnCount <= lineIndex)
						{
							pos.x = ItemStartPos.x;
							pos.y -= ItemSize.y;
							lineIndex = 0;

							lineCount++;
						}
						else
						{
							pos.x += ItemSize.x;
						}
					}

					ItemObjs[i] = (GameObject)Instantiate(ItemType);
					ItemObjs[i].gameObject.name = Items[i];
					ItemObjs[i].transform.parent = ItemBase.transform;
					ItemObjs[i].transform.localScale = Vector3.one;

					// Culling 추가.
					if (args.useCulling && DraggablePanel && DraggablePanel.panel)
					{
						DraggablePanel.panel.AddCullingObject(ItemObjs[i], true);
					}

					// 아이템 위치 할당...
					if (null != customLayout)
					{
						// A custom layout overrides only the object positions; lineCount is still
						// counted, but the button and background adjustment below is skipped in
						// that case.
						ItemObjs[i].transform.localPosition = customLayout.Positions[i];
					}
					else
					{
						ItemObjs[i].transform.localPosition = pos;
					}

					ItemObjs[i].SetActive(true);

					if (null != args.createItemCallback)
					{
						args.createItemCallback(this, i, ItemObjs[i]);
					}
				}
			}
			else if (ItemBase.transform)
			{	// 기본 항목으로 불러옴.
				List<Transform> list = new List<Transform>(Items.Length);

				for (int i = 0; i < ItemBase.transform.childCount; ++i)
				{
					Transform child = ItemBase.transform.GetChild(i);
					list.Add(child);
				}

				Transform[] arr = list.ToArray();
				GameObject go;

				// Children are ordered by name with string.CompareTo, so "Item10" sorts before
				// "Item2". Index i then means the i-th name in that order, not the hierarchy
				// order.
				Array.Sort(arr, (l, r) => {
					return l.name.CompareTo(r.name);
				});

				for (int i = 0; i < arr.Length; ++i)
				{
					go = arr[i].gameObject;

					ItemObjs[i] = go;

					if (null != args.createItemCallback)
					{
						args.createItemCallback(this, i, ItemObjs[i]);
					}
				}
			}

			// 다시하기 버튼 유무.
			float restoreOffset = 0;
			if (args.useRestore)
			{
				RestoreCallback = args.restoreCallback;
				
				if (ItemRestore.gameObject)
				{
					ItemRestore.gameObject.SetActive(true);

					if (null != args.restoreCreateCallback)
					{
						args.restoreCreateCallback(this, ItemRestore.gameObject);
					}
				}
			}
			else
			{
				if (ItemRestore.gameObject)
				{
					ItemRestore.gameObject.SetActive(false);
				}

				// Without a restore button the layout reclaims 210 units: the buttons rise by 210
				// and the background height shrinks by 210.
				restoreOffset = 210;
			}

			if (null == customLayout)
			{
				if (BtnOkVisible)
				{
					Vector3 pos0 = BtnOkBase.transform.localPosition;
					// Example: ButtonStartY -100, no restore (offset 210), two extra rows and
					// ItemSize.y 80 put the buttons at -100 + 210 - 160 = -50.
					pos0.y = ButtonStartY + restoreOffset - lineCount * ItemSize.y;
					BtnOkBase.transform.localPosition = pos0;
				}

				if (BtnCancelVisible)
				{
					Vector3 pos0 = BtnCancelBase.transform.localPosition;
					pos0.y = ButtonStartY + restoreOffset - lineCount * ItemSize.y;
					BtnCancelBase.transform.localPosition = pos0;
				}

				if (Bg.gameObject)
				{
					Vector3 scale0 = Bg.transform.localScale;
					// The background's y scale serves as its height, so each extra row adds
					// ItemSize.y to BgDefaultHeight.
					scale0.y = BgDefaultHeight - restoreOffset + lineCount * ItemSize.y;
					Bg.transform.localScale = scale0;
				}
			}

			SelectCallback = args.selectCallback;
			DeselectCallback = args.deselectCallback;

			// Resetting to -1 first keeps the setter from firing a deselect for a previous build.
			// It also means a selectedIdx of -1 hits the equal-value early return and fires no
			// select callback.
			SelectedIndex_ = -1;
			SelectedIndex = args.selectedIdx;

			// 부모 호출...
			base.OnBuild();
		}

		/// <summary>
		/// Items created from ItemType are destroyed here, while existing children used as items
		/// are kept; all state is reset so a rebuild starts clean.
		/// </summary>
		protected override void OnClose()
		{
			// 부모 호출...
			base.OnClose();

			// 등록한 GameObject들 클리어.
			if (null != ItemObjs)
			{
				for (int i = 0; i < ItemObjs.Length; ++i)
				{
					if (ItemObjs[i] && null != ItemType)
					{
						Destroy(ItemObjs[i]);
					}
				}

				ItemObjs = null;
			}

			Items = null;
			SelectCallback = null;
			DeselectCallback = null;
			RestoreCallback = null;
			SelectedIndex_ = -1;
		}
		#endregion


		#region Public - Callbacks
		public int SelectedIndex
		{
			get
			{
				return SelectedIndex_;
			}

			set
			{
				if (value == SelectedIndex_)
				{
					return;
				}
				
				if(SelectedIndex_ != -1 && null != DeselectCallback)
				{
					// Deselect receives the old index and object before the new value is stored.
					DeselectCallback(this, SelectedIndex_, ItemObjs[SelectedIndex_]);
				}
				
				// Out-of-range values are clamped: any negative becomes -1, and with 5 items a
				// value of 7 becomes 4. With no items every value ends as -1.
				SelectedIndex_ = value < 0 ? -1 : value >= Items.Length ? Items.Length - 1 : value;
				
				if (null != SelectCallback)
				{
					// The select callback also fires for -1, with a null object.
					SelectCallback(this, SelectedIndex_, SelectedIndex_ != -1 ? ItemObjs[SelectedIndex_] : null);
				}
			}
		}
		
		public string SelectedItem
		{
			get
			{
				if(-1 != SelectedIndex)
				{
					return Items[SelectedIndex];
				}

				return null;
			}
		}

		public GameObject SelectedItemObject
		{
			get
			{
				if (-1 != SelectedIndex)
				{
					return ItemObjs[SelectedIndex];
				}

				return null;
			}
		}
		#endregion
		#region Private - Event
		private void OnSelect(GameObject go)
		{
			// Linear search by reference. An object not found in ItemObjs clears the selection,
			// which runs the deselect and select callbacks with -1.
			for (int i=0; i<ItemObjs.Length; ++i)
			{
				if (ItemObjs[i] == go)
				{
					// 효과음...
					if (!ParamBuffer.overrideButtonSound)
					{
						SoundFx.Play(AssetControl.SOUND_SELECT);
					}

					SelectedIndex = i;

					return;
				}
			}

			SelectedIndex = -1;
		}

		/// <summary>
		/// Plays the select sound unless the params override button sounds, then forwards to
		/// RestoreCallback, which OnBuild sets only when useRestore is true.
		/// </summary>
		private void OnRestore(GameObject go)
		{
			// 효과음...
			if (!ParamBuffer.overrideButtonSound)
			{
				SoundFx.Play(AssetControl.SOUND_SELECT);
			}

			if (null != RestoreCallback)
			{
				RestoreCallback(this, go);
			}
		}
		#endregion
		#region Private - Callbacks
		/// <summary>
		/// Set from Params in OnBuild and nulled in OnClose. The SelectedIndex setter checks them
		/// for null, so changes made outside a build invoke nothing.
		/// </summary>
		public OnSelectCallback SelectCallback { get; private set; }
		public OnDeselectCallback DeselectCallback { get; private set; }
		public OnRestoreCallback RestoreCallback { get; private set; }
		#endregion
	}
}
