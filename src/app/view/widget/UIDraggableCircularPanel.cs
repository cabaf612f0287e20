using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list that shows any number of entries with a fixed pool of item objects, the
/// children of BasePositionTransfrom. The scroll position runs along one axis in units of
/// ItemSize; entry v sits at v * ItemSize - position. Pool object k shows the entries v with
/// v mod pool = k, so an object keeps its entry while it stays in view, and OnEventUpdateData asks
/// the scene to fill an object whenever its entry changes. Each shown object is named by its entry
/// plus ItemOffsetCount. With IsLoop the entries repeat endlessly.
/// </summary>
public class UIDraggableCircularPanel : MonoBehaviour
{
	public enum LIST_ALGORITHM { DEFAULT, RECOMMEND_NEARBY }

	public class Item
	{
		public int offsetIndex = -1;
		public int originalControlArrayIndex;
		public Transform transform;
	}

	public class OnEventUpdateDataParam
	{
		public int offsetIndex;
		public int controlOriginalArrayIndex;
		public GameObject gameObject;
	}

	public class OnEventUpdatePageParam { public int pageIndex; }
	public class OnEventUpdateScrollParam { public float scrollPosition; }

	public delegate void OnEventUpdateDataCallback(OnEventUpdateDataParam e);
	public delegate void OnEventUpdatePageCallback(OnEventUpdatePageParam e);
	public delegate void OnEventUpdateScrollCallback(OnEventUpdateScrollParam e);

	public OnEventUpdateDataCallback OnEventUpdateData;
	public OnEventUpdatePageCallback OnEventUpdatePage;
	public OnEventUpdateScrollCallback OnEventUpdateScroll;

	public Transform BasePositionTransfrom;
	public UIPanel Panel;
	public float ItemSize = 100f;
	/// <summary>Length of the visible area; 0 means one item.</summary>
	public float ViewSize;
	public bool IsHorizontal = true;
	public bool IsLoop;
	/// <summary>Settles on the nearest item when a drag ends.</summary>
	public bool SnapToItem;
	public float AnimateSpeed = 10f;
	public int ItemOffsetCount;
	/// <summary>Entry count kept by the lobby's page carousel.</summary>
	public int testItemCount;
	/// <summary>
	/// Set by the scenes before SetItemCount. Both keep the entries near the given position; the
	/// circular assignment already reuses the objects that stay in view.
	/// </summary>
	public LIST_ALGORITHM ListAlgorithm;

	public FastArray<Item> Items { get; private set; }
	public int ItemCount { get; private set; }
	public float CurrentScrollPosition { get; private set; }
	public bool IsPressed { get; private set; }
	public bool IsMoving { get { return isAnimating; } }
	public int PageIndex { get; private set; }

	bool isAnimating;
	float targetPosition;
	readonly OnEventUpdateDataParam dataParam = new OnEventUpdateDataParam();

	float View { get { return 0f < ViewSize ? ViewSize : ItemSize; } }

	public int CurrentFirstIndex { get { return Mathf.FloorToInt(CurrentScrollPosition / ItemSize); } }
	public int CurrentEndIndex { get { return CurrentFirstIndex + Mathf.CeilToInt(View / ItemSize); } }
	public int NextFirstIndex { get { return isAnimating ? Mathf.RoundToInt(targetPosition / ItemSize) : CurrentFirstIndex; } }
	public float MaximumScrollBounds { get { return Mathf.Max(0f, ItemCount * ItemSize - View); } }

	/// <summary>The entry shown for a list value: the value itself, or wrapped when looping.</summary>
	public int Value2Offset(int value)
	{
		if (!IsLoop || 0 >= ItemCount) return value;
		return ((value % ItemCount) + ItemCount) % ItemCount;
	}

	public float CalcCenterScrollPos(int index) { return index * ItemSize + (ItemSize - View) * 0.5f; }

	public float CalcScrollBoundsDefault(float position) { return IsLoop ? position : Mathf.Clamp(position, 0f, MaximumScrollBounds); }

	/// <summary>Takes the children of BasePositionTransfrom as the item pool.</summary>
	public void BuildItems(bool isRefresh)
	{
		var root = BasePositionTransfrom ? BasePositionTransfrom : transform;
		Items = new FastArray<Item>(Mathf.Max(1, root.childCount));
		for (int i = 0; i < root.childCount; ++i) Items.Add(new Item { originalControlArrayIndex = i, transform = root.GetChild(i) });
		if (isRefresh) Refresh();
	}

	public void SetItemCount(int count, float position = 0f, bool isAnimation = false)
	{
		ItemCount = Mathf.Max(0, count);
		if (null == Items) BuildItems(false);
		for (int i = 0; i < Items.Count; ++i) Items[i].offsetIndex = -1;
		if (isAnimation)
		{
			SetAnimateScroll(position);
			UpdateItems(true);
		}
		else SetScroll(position, true);
	}

	public void Refresh() { UpdateItems(true); }

	public void SetScroll(float position, bool isForceUpdate)
	{
		isAnimating = false;
		MoveTo(CalcScrollBoundsDefault(position), isForceUpdate);
	}

	public void SetAnimateScroll(float position)
	{
		targetPosition = CalcScrollBoundsDefault(position);
		isAnimating = true;
	}

	public void SetFirstIndex(int index, bool isAnimation) { ScrollTo(index * ItemSize, isAnimation); }

	public void SetCenterIndex(int index, bool isAnimation) { ScrollTo(CalcCenterScrollPos(index), isAnimation); }

	void ScrollTo(float position, bool isAnimation)
	{
		if (isAnimation) SetAnimateScroll(position);
		else SetScroll(position, false);
	}

	void MoveTo(float position, bool isForceUpdate)
	{
		bool moved = position != CurrentScrollPosition;
		CurrentScrollPosition = position;
		UpdateItems(isForceUpdate);
		if (moved && null != OnEventUpdateScroll) OnEventUpdateScroll(new OnEventUpdateScrollParam { scrollPosition = position });
		int page = Value2Offset(Mathf.RoundToInt(position / ItemSize));
		if (page != PageIndex || isForceUpdate)
		{
			PageIndex = page;
			if (null != OnEventUpdatePage && 0 < ItemCount) OnEventUpdatePage(new OnEventUpdatePageParam { pageIndex = page });
		}
	}

	void UpdateItems(bool isForceUpdate)
	{
		if (null == Items) BuildItems(false);
		int pool = Items.Count;
		if (0 == pool) return;
		int first = CurrentFirstIndex;
		for (int v = first; v < first + pool; ++v)
		{
			var item = Items[((v % pool) + pool) % pool];
			if (!item.transform) continue;
			bool inList = IsLoop ? 0 < ItemCount : 0 <= v && v < ItemCount;
			item.transform.gameObject.SetActive(inList);
			if (!inList) { item.offsetIndex = -1; continue; }
			float along = v * ItemSize - CurrentScrollPosition;
			var pos = item.transform.localPosition;
			if (IsHorizontal) pos.x = along; else pos.y = -along;
			item.transform.localPosition = pos;
			int offset = Value2Offset(v);
			if (offset == item.offsetIndex && !isForceUpdate) continue;
			item.offsetIndex = offset;
			item.transform.gameObject.name = (offset + ItemOffsetCount).ToString();
			if (null == OnEventUpdateData) continue;
			dataParam.offsetIndex = offset;
			dataParam.controlOriginalArrayIndex = item.originalControlArrayIndex;
			dataParam.gameObject = item.transform.gameObject;
			OnEventUpdateData(dataParam);
		}
	}

	void Update()
	{
		if (!isAnimating) return;
		float next = Mathf.Lerp(CurrentScrollPosition, targetPosition, Mathf.Clamp01(AnimateSpeed * Time.deltaTime));
		if (Mathf.Abs(targetPosition - next) < 0.5f) { next = targetPosition; isAnimating = false; }
		MoveTo(next, false);
	}

	// NGUI touch messages
	void OnPress(bool isPressed)
	{
		IsPressed = isPressed;
		if (isPressed) isAnimating = false;
		else if (SnapToItem) SetAnimateScroll(Mathf.Round(CurrentScrollPosition / ItemSize) * ItemSize);
	}

	void OnDrag(Vector2 delta)
	{
		MoveTo(CalcScrollBoundsDefault(CurrentScrollPosition - (IsHorizontal ? delta.x : -delta.y)), false);
	}
}
