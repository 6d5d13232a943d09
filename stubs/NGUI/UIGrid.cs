// Stand-in for NGUI (asset-store UI library): grids, scroll views and wrap contents place their children.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow = false;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;

	protected virtual void Start() { Reposition(); }

	protected virtual void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	public void AddChild(Transform trans) { AddChild(trans, true); }

	public void AddChild(Transform trans, bool sort)
	{
		if (trans == null) return;
		trans.parent = transform;
		Reposition();
	}

	public bool RemoveChild(Transform t)
	{
		// The child is still counted when the grid repositions here, where NGUI's grid lays out
		// the other children without it.
		if (t == null || t.parent != transform) return false;
		Reposition();
		return true;
	}

	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform t in GetChildList())
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (onReposition != null) onReposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;

	Vector3 mStart;
	bool mStartSet = false;
	Bounds mBounds;
	bool mCalculatedBounds = false;

	public Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				bool any = false;
				foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
				{
					foreach (Vector3 c in w.worldCorners)
					{
						Vector3 p = transform.InverseTransformPoint(c);
						if (!any) { mBounds = new Bounds(p, Vector3.zero); any = true; }
						else mBounds.Encapsulate(p);
					}
				}
				if (!any) mBounds = new Bounds(Vector3.zero, Vector3.zero);
			}
			return mBounds;
		}
	}

	public void InvalidateBounds() { mCalculatedBounds = false; }

	public void ResetPosition() { InvalidateBounds(); SetDragAmount(0f, 0f, false); }

	// 0 shows the content's start (left/top), 1 its end, measured over the content's size.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		// No panel clips the view here, so the whole content size is the span, where NGUI scrolls
		// over how far the content exceeds the panel's clip region; updateScrollbars is ignored.
		if (!mStartSet) { mStart = transform.localPosition; mStartSet = true; }
		Vector3 size = bounds.size;
		Vector3 pos = mStart;
		if (movement != Movement.Vertical) pos.x -= size.x * x;
		if (movement != Movement.Horizontal) pos.y += size.y * y;
		transform.localPosition = pos;
	}
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	bool horizontal
	{
		get
		{
			UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
			// With no scroll view above, the children are still sorted and laid out horizontally
			// here, where NGUI's wrap content does nothing without one.
			return sv == null || sv.movement != UIScrollView.Movement.Vertical;
		}
	}

	protected virtual void Start() { SortBasedOnScrollMovement(); }

	List<Transform> Children()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i) list.Add(transform.GetChild(i));
		return list;
	}

	public void SortBasedOnScrollMovement()
	{
		List<Transform> list = Children();
		if (horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		ResetChildPositions(list);
	}

	public void SortAlphabetically()
	{
		List<Transform> list = Children();
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		ResetChildPositions(list);
	}

	void ResetChildPositions(List<Transform> list)
	{
		bool h = horizontal;
		for (int i = 0; i < list.Count; ++i)
		{
			list[i].localPosition = h ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(list[i], i);
		}
	}

	// Nothing scrolls here, so no item passes the edge of the view to wrap round: each child keeps its place and data.
	public void WrapContent() { }

	int RealIndex(Transform t, bool h) { return Mathf.RoundToInt((h ? t.localPosition.x : t.localPosition.y) / itemSize); }

	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem != null) onInitializeItem(item.gameObject, index, RealIndex(item, horizontal));
	}
}
