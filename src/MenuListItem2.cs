/*
 * Drives a long NGUI scroll list with a small pool of recycled item instances. It finds the parent
 * panel's scroll view, builds just enough items to cover the panel plus one, and adds a sized
 * widget so the scroll bounds span every content position. On each clip move it works out the
 * first visible position, moves each pooled item to the position it now covers and reports it
 * through the update callback. Initialize must run first; SetupItemList then SetupScrollArea
 * follow, or ResetItemList does the whole sequence.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuListItem2 : MonoBehaviour
{
	public delegate void OnSetupItem(Transform i_Item, int i_ItemIndex);

	public delegate void OnUpdateItem(Transform i_Item, int i_ItemIndex, int i_PositionIndex);

	public class ItemInfo
	{
		public Transform item;

		public int position_index;

		public ItemInfo(Transform i_Item)
		{
			item = i_Item;
		}
	}

	public GameObject m_itemPrefab;

	private Transform m_Transform;

	private UIPanel m_Panel;

	private UIScrollView m_ScrollView;

	private UIWidget m_ScrollArea;

	/// <summary>
	/// Chosen from the scroll view's movement; every size and offset below is measured along this
	/// axis.
	/// </summary>
	private bool m_IsHorizontal;

	private float m_PanelSize;

	private int m_ScrollAreaSize;

	private int m_ContentItemNum;

	private int m_ItemPositionNum;

	public int m_ItemSize;

	public int m_ItemStartOffset;

	/// <summary>
	/// Start offset less half an item, floored at 0, e.g. 80 with 100-pixel items gives 30, and 10
	/// gives 0.
	/// </summary>
	private int m_CalculatedStartOffset;

	/// <summary>
	/// First content position covered by the pool at the last update, used to skip work when
	/// scrolling stays within one item.
	/// </summary>
	private int m_CurrentTopItemPositionIndex;

	private List<ItemInfo> m_ItemList = new List<ItemInfo>();

	/// <summary>
	/// Set while MoveToPosition scrolls programmatically, so clip-move callbacks don't rearrange
	/// items halfway through.
	/// </summary>
	private bool m_IsIgnoreUpdateItemList;

	private bool m_IsInitialized;

	private Vector3 m_ItemStartPosition = new Vector3(0f, 0f, 0f);

	private Vector3 m_PositionDir = new Vector3(0f, 0f, 0f);

	private Vector3 m_ItemDelta = new Vector3(0f, 0f, 0f);

	private bool m_IsDirty = true;

	private OnSetupItem m_OnSetupItemCallback;

	private OnUpdateItem m_OnUpdateItemCallback;

	/// <summary>
	/// Panel corners in this transform's local space; corners 0 and 2 are used as opposite corners,
	/// so their difference is the panel's width or height.
	/// </summary>
	private Vector3[] m_PanelCorners = new Vector3[4];

	public int ItemPositionNum => m_ItemPositionNum;

	public OnSetupItem OnSetupItemCallback
	{
		get
		{
			return m_OnSetupItemCallback;
		}
		set
		{
			m_OnSetupItemCallback = value;
		}
	}

	public OnUpdateItem OnUpdateItemCallback
	{
		get
		{
			return m_OnUpdateItemCallback;
		}
		set
		{
			m_OnUpdateItemCallback = value;
		}
	}

	public List<ItemInfo> ItemList => m_ItemList;

	private void Start()
	{
		Initialize();
	}

	public void Initialize()
	{
		if (!m_IsInitialized)
		{
			m_Transform = base.transform;
			SetupScrollView();
			m_IsInitialized = true;
		}
	}

	private void SetupScrollView()
	{
		if (!(m_ScrollView != null))
		{
			m_Panel = NGUITools.FindInParents<UIPanel>(base.gameObject);
			if (m_Panel != null)
			{
				m_ScrollView = m_Panel.GetComponent<UIScrollView>();
				if (m_ScrollView != null)
				{
					switch (m_ScrollView.movement)
					{
					case UIScrollView.Movement.Horizontal:
						m_IsHorizontal = true;
						break;
					case UIScrollView.Movement.Vertical:
						m_IsHorizontal = false;
						break;
					// Only purely horizontal or vertical lists are handled; any other movement
					// clears the scroll view, so every later method does nothing.
					default:
						m_ScrollView = null;
						return;
					}
					// From here on every clip move of the panel re-runs the item layout through
					// OnMove.
					m_ScrollView.GetComponent<UIPanel>().onClipMove = OnMove;
					Vector3[] worldCorners = m_Panel.worldCorners;
					for (int i = 0; i < 4; i++)
					{
						m_PanelCorners[i] = m_Transform.InverseTransformPoint(worldCorners[i]);
					}
					if (m_IsHorizontal)
					{
						m_PanelSize = m_PanelCorners[2].x - m_PanelCorners[0].x;
					}
					else
					{
						m_PanelSize = m_PanelCorners[2].y - m_PanelCorners[0].y;
					}
				}
			}
		}
	}

	public void SetupItemList(int i_itemContentNum)
	{
		if (!(m_ScrollView == null) && m_ItemSize > 0)
		{
			foreach (ItemInfo oldItem in m_ItemList)
			{
				UnityEngine.Object.Destroy(oldItem.item.gameObject);
			}
			m_ItemList.Clear();
			Transform prefabTransform = m_itemPrefab.transform;
			string namePrefix = prefabTransform.name + "_";
			m_CalculatedStartOffset = Mathf.Max(0, m_ItemStartOffset - m_ItemSize / 2);
			if (m_IsHorizontal)
			{
				// The first item's centre sits half an item in from the panel's left edge (or down
				// from its top edge) plus the start offset; vertical lists grow toward negative y.
				m_ItemStartPosition.x = m_PanelCorners[0].x + (float)m_ItemSize * 0.5f + (float)m_CalculatedStartOffset;
				m_ItemStartPosition.y = prefabTransform.localPosition.y;
				m_PositionDir = new Vector3(1f, 0f);
				m_ItemDelta = m_PositionDir * m_ItemSize;
			}
			else
			{
				m_ItemStartPosition.x = prefabTransform.localPosition.x;
				m_ItemStartPosition.y = m_PanelCorners[2].y - (float)m_ItemSize * 0.5f - (float)m_CalculatedStartOffset;
				m_PositionDir = new Vector3(0f, -1f);
				m_ItemDelta = m_PositionDir * m_ItemSize;
			}
			// Enough items to fill the panel plus one to cover a partly visible item at each end,
			// e.g. a 450-pixel panel with 100-pixel items gives 6, capped by the content count.
			m_ContentItemNum = Mathf.CeilToInt(m_PanelSize / (float)m_ItemSize) + 1;
			if (i_itemContentNum < m_ContentItemNum)
			{
				m_ContentItemNum = i_itemContentNum;
			}
			ItemInfo itemInfo = null;
			for (int i = 0; i < m_ContentItemNum; i++)
			{
				if (i >= m_ItemList.Count)
				{
					// New items are only parented, rotated and scaled here; their positions are
					// set later by UpdatePosition.
					GameObject itemObject = UnityEngine.Object.Instantiate(prefabTransform.gameObject) as GameObject;
					itemObject.transform.parent = m_Transform;
					itemObject.transform.localRotation = prefabTransform.localRotation;
					itemObject.transform.localScale = prefabTransform.localScale;
					m_ItemList.Add(new ItemInfo(itemObject.transform));
				}
				itemInfo = m_ItemList[i];
				itemInfo.item.name = namePrefix + i;
				if (m_OnSetupItemCallback != null)
				{
					// The pool index doubles as the first position index, and is only recorded
					// when a setup callback exists.
					m_ItemList[i].position_index = i;
					m_OnSetupItemCallback(itemInfo.item, i);
				}
			}
			m_IsDirty = true;
		}
	}

	public void SetupScrollArea(int i_ItemPositionNum)
	{
		if (m_ScrollView == null || m_ItemSize <= 0)
		{
			return;
		}
		if (i_ItemPositionNum < 0)
		{
			return;
		}
		m_ItemPositionNum = i_ItemPositionNum;
		// The scroll area covers every content position plus the start offset, e.g. 20 positions
		// of 100 pixels with offset 30 give 2030.
		m_ScrollAreaSize = m_ItemSize * m_ItemPositionNum + m_CalculatedStartOffset;
		Vector3 panelCenter = Vector3.Lerp(m_PanelCorners[0], m_PanelCorners[2], 0.5f);
		if (m_ScrollArea == null)
		{
			GameObject scrollAreaObject = new GameObject("ScrollArea");
			// Created once as a sibling of this list; the scroll view measures its bounds from
			// this widget so it can scroll past the few pooled items.
			scrollAreaObject.transform.parent = m_Transform.parent;
			scrollAreaObject.layer = base.gameObject.layer;
			scrollAreaObject.transform.localRotation = Quaternion.identity;
			scrollAreaObject.transform.localScale = Vector3.one;
			m_ScrollArea = scrollAreaObject.AddComponent<UIWidget>();
		}
		if (m_IsHorizontal)
		{
			m_ScrollArea.pivot = UIWidget.Pivot.Left;
			m_ScrollArea.width = m_ScrollAreaSize;
			m_ScrollArea.height = (int)(m_PanelCorners[2].y - m_PanelCorners[0].y);
			m_ScrollArea.transform.localPosition = new Vector3(m_PanelCorners[0].x, panelCenter.y);
		}
		else
		{
			m_ScrollArea.pivot = UIWidget.Pivot.Top;
			m_ScrollArea.width = (int)(m_PanelCorners[2].x - m_PanelCorners[0].x);
			m_ScrollArea.height = m_ScrollAreaSize;
			m_ScrollArea.transform.localPosition = new Vector3(panelCenter.x, m_PanelCorners[2].y);
		}
		m_ScrollView.UpdateScrollbars();
		m_IsDirty = true;
		// A forced full pass places every pooled item, including ones outside the content range.
		UpdatePosition(true);
	}

	protected virtual void OnMove(UIPanel i_Panel)
	{
		UpdateItemList();
	}

	public void UpdateItemList()
	{
		if (!m_IsIgnoreUpdateItemList && m_ItemSize > 0 && m_ItemList.Count > 0 && !(m_Panel == null))
		{
			UpdatePosition(false);
			m_IsDirty = false;
		}
	}

	private void UpdatePosition(bool i_bAll)
	{
		if (m_ItemList.Count <= 0)
		{
			return;
		}
		int topPositionIndex = m_CurrentTopItemPositionIndex;
		// The clip offset is turned into the first visible position and truncated toward zero,
		// e.g. vertical clip y -250 with offset 30 gives -(-220)/100 = 2.
		topPositionIndex = ((!m_IsHorizontal) ? ((int)((0f - (m_Panel.clipOffset.y + (float)m_CalculatedStartOffset)) / (float)m_ItemSize)) : ((int)((m_Panel.clipOffset.x - (float)m_CalculatedStartOffset) / (float)m_ItemSize)));
		if (m_IsDirty || m_CurrentTopItemPositionIndex != topPositionIndex)
		{
			m_CurrentTopItemPositionIndex = topPositionIndex;
			int count = m_ItemList.Count;
			// Items keep a fixed slot equal to their position modulo the pool size, e.g. with 6
			// items and top position 8, slot 2 shows position 8 and slot 1 shows 13; negative
			// remainders are wrapped into range.
			int poolIndex = topPositionIndex % count;
			if (poolIndex < 0)
			{
				poolIndex += count;
			}
			ItemInfo itemInfo = null;
			int i = topPositionIndex;
			for (int j = 0; j < count; j++, poolIndex++, i++)
			{
				if (poolIndex >= count)
				{
					poolIndex -= count;
				}
				itemInfo = m_ItemList[poolIndex];
				// Unless the layout is dirty, items already showing their position are left
				// untouched.
				if (!m_IsDirty && itemInfo.position_index == i)
				{
					continue;
				}
				itemInfo.position_index = i;
				int positionIndex = i;
				if (i_bAll || (0 <= i && i < ItemPositionNum))
				{
					// On a forced pass, items beyond the content are placed at, and reported as,
					// position ItemPositionNum - m_ContentItemNum.
					if (i >= ItemPositionNum)
					{
						positionIndex = ItemPositionNum - m_ContentItemNum;
					}
					itemInfo.item.localPosition = m_ItemStartPosition + m_ItemDelta * positionIndex;
				}
				// Callers receive the pool slot as the item index and the content position as the
				// position index.
				UpdateItem(itemInfo.item, poolIndex, positionIndex);
			}
		}
	}

	protected virtual void UpdateItem(Transform i_Item, int i_Index, int i_PositionIndex)
	{
		if (m_OnUpdateItemCallback != null)
		{
			// Positions outside the content range never reach the callback.
			if (m_ItemPositionNum <= i_PositionIndex || i_PositionIndex < 0)
			{
				return;
			}
			m_ItemList[i_Index].position_index = i_PositionIndex;
			m_OnUpdateItemCallback(i_Item, i_Index, i_PositionIndex);
		}
	}

	public void MoveToPositionIndex(int i_PositionIndex)
	{
		if (!(m_Panel == null) && !(m_ScrollView == null))
		{
			// Converts a content position to pixels; the start offset isn't added.
			MoveToPosition(i_PositionIndex * m_ItemSize);
		}
	}

	public void MoveToPosition(float i_Position)
	{
		if (!(m_Panel == null) && !(m_ScrollView == null))
		{
			m_IsIgnoreUpdateItemList = true;
			m_ScrollView.ResetPosition();
			Vector3 currentOffset = new Vector3(m_Panel.clipOffset.x, m_Panel.clipOffset.y, 0f);
			Vector3 targetOffset = currentOffset;
			float scrollPosition = i_Position;
			// Clamped to 0 through the scroll area less the panel size, e.g. 2030 - 450 = 1580;
			// when the area is smaller than the panel the result is 0.
			scrollPosition = Mathf.Min(scrollPosition, m_ScrollAreaSize - m_PanelSize);
			scrollPosition = Mathf.Max(scrollPosition, 0f);
			targetOffset = m_PositionDir * scrollPosition;
			// Only the scroll axis changes; the other axis keeps its current offset, so the move
			// is along the list only.
			if (m_IsHorizontal)
			{
				targetOffset.y = currentOffset.y;
			}
			else
			{
				targetOffset.x = currentOffset.x;
			}
			m_ScrollView.MoveRelative(currentOffset - targetOffset);
			m_IsIgnoreUpdateItemList = false;
		}
	}

	public float GetScrollPosition()
	{
		if (m_Panel == null)
		{
			return 0f;
		}
		float result = 0f;
		if (m_IsHorizontal)
		{
			// The clip offset negated along the scroll axis; 0 when there is no panel.
			result = 0f - m_Panel.clipOffset.x;
		}
		else
		{
			result = 0f - m_Panel.clipOffset.y;
		}
		return result;
	}

	public void UpdateScrollViewPosition()
	{
		if (!(m_ScrollView == null))
		{
			m_ScrollView.UpdatePosition();
		}
	}

	public void SetScrollViewEnabled(bool i_Enabled)
	{
		if (!(m_ScrollView == null))
		{
			m_ScrollView.enabled = i_Enabled;
		}
	}

	public void UpdateScrollViewScrollbars()
	{
		if (!(m_ScrollView == null))
		{
			m_ScrollView.UpdateScrollbars();
		}
	}

	public void ResetItemList(int i_Num, bool i_bResetPos = true)
	{
		// With i_bResetPos false the current scroll position is kept and restored after
		// rebuilding.
		float i_Position = 0f;
		if (!i_bResetPos)
		{
			i_Position = GetScrollPosition();
		}
		m_ScrollView.verticalScrollBar.gameObject.SetActive(true);
		SetupItemList(i_Num);
		SetupScrollArea(i_Num);
		MoveToPosition(i_Position);
		UpdateItemList();
		if (i_bResetPos)
		{
			m_ScrollView.ResetPosition();
		}
		UpdateScrollViewScrollbars();
		if (i_bResetPos)
		{
			m_ScrollView.RestrictWithinBounds(true, false, true);
			m_ScrollView.ResetPosition();
			m_ScrollView.UpdatePosition();
			ResetScrollBar();
		}
		// The vertical scrollbar is hidden when everything fits inside the panel.
		if ((float)m_ScrollArea.height < m_PanelSize)
		{
			m_ScrollView.verticalScrollBar.gameObject.SetActive(false);
		}
	}

	public void ClearItemList()
	{
	}

	public void ResetScrollBar()
	{
		if (!(m_ScrollView == null))
		{
			UIScrollBar scrollBar = (UIScrollBar)m_ScrollView.verticalScrollBar;
			if (IsValidVerticalScrollBar(m_ScrollView))
			{
				// Puts the scrollbar at its start, then syncs the scroll view to it.
				scrollBar.value = 0f;
				m_ScrollView.UpdateScrollbars();
			}
		}
	}

	public void SetValidScroll(bool i_valid)
	{
		if (!(m_ScrollView == null))
		{
			m_ScrollView.enabled = i_valid;
			if (IsValidVerticalScrollBar(m_ScrollView))
			{
				// Also turns off the scrollbar's thumb and track colliders, so dragging the bar
				// can't scroll the list either.
				m_ScrollView.verticalScrollBar.foregroundWidget.GetComponent<BoxCollider>().enabled = i_valid;
				m_ScrollView.verticalScrollBar.backgroundWidget.GetComponent<BoxCollider>().enabled = i_valid;
			}
		}
	}

	private bool IsValidVerticalScrollBar(UIScrollView i_scrollView)
	{
		// True only when the scroll view, its vertical scrollbar and that bar's foreground widget
		// all exist.
		if (m_ScrollView == null || m_ScrollView.verticalScrollBar == null || m_ScrollView.verticalScrollBar.foregroundWidget == null)
		{
			return false;
		}
		return true;
	}
}
