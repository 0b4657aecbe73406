using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list that comes to rest on one entry. Entries sit one grid cell apart along the grid's
/// arrangement (rightward or downward from entry 0), the panel moves over them, and CurrentIndex
/// is the entry nearest the panel's position. A drag on the collider, the scroll bar, a subclass's
/// glide or RequestIndex moves it; once the motion settles it is pulled onto RequestIndex when
/// that is set (callers clear it on arrival), else onto CurrentIndex.
/// </summary>
public class FitsScrollView : MonoBehaviour
{
	private const float FITS_RATE = 0.25f;		// part of the way to the entry covered per frame
	private const float STOP_SPEED = 1.0f;		// slower than this per frame a glide has settled

	protected List<GameObject> objs = new List<GameObject>();
	protected int activeObjNum;					// entries the scroll range covers
	protected UIScrollBar bar;
	protected UIPanel panel;
	protected TouchData touchData;				// the touch dragging the list, null if none
	protected bool isFitsNow;					// false while something else moves the list
	protected bool isDispBar;					// show the bar (for the next frame)

	private Camera mCamera;
	private BoxCollider mColli;
	private Vector3 mBasePos;					// panel position at entry 0
	private Vector2 mBaseClip;
	private float mLastScroll;
	private float mBarValue;					// bar value last written here

	protected UIGridParam GridParam { get; private set; }
	public int CurrentIndex { get; set; }
	public int RequestIndex { get; set; }
	public bool IsLock { get; set; }

	public void Initialize(Camera inCamera, UIScrollBar inBar)
	{
		mCamera = inCamera;
		bar = inBar;
		panel = GetComponent<UIPanel>();
		mColli = GetComponent<BoxCollider>();
		// The grid only gives the cell size and direction; the entries are placed here.
		UIGrid grid = GetComponent<UIGrid>();
		GridParam = new UIGridParam(grid);
		grid.enabled = false;

		mBasePos = panel.transform.localPosition;
		mBaseClip = panel.clipOffset;
		mLastScroll = 0.0f;
		mBarValue = (bar != null) ? bar.value : 0.0f;
		touchData = null;
		isFitsNow = true;
		isDispBar = false;
		activeObjNum = objs.Count;
		CurrentIndex = 0;
		RequestIndex = -1;
		IsLock = false;
	}

	private bool isHorizontal()
	{
		return GridParam.arrangement == UIGrid.Arrangement.Horizontal;
	}

	// Distance between two entries.
	public float GetOffset()
	{
		return isHorizontal() ? GridParam.cellWidth : GridParam.cellHeight;
	}

	// How far the panel has moved from entry 0 toward the later entries.
	private float getScroll()
	{
		Vector3 pos = panel.transform.localPosition;
		return isHorizontal() ? (mBasePos.x - pos.x) : (pos.y - mBasePos.y);
	}

	private float getMaxScroll()
	{
		return Mathf.Max(0, activeObjNum - 1) * GetOffset();
	}

	private void setScroll(float scroll)
	{
		float max = getMaxScroll();
		scroll = Mathf.Clamp(scroll, 0.0f, max);

		// The panel moves and its clip moves back, so the visible area stays in place.
		Vector3 pos = mBasePos;
		Vector2 clip = mBaseClip;
		if (isHorizontal()) {
			pos.x -= scroll;
			clip.x += scroll;
		}
		else {
			pos.y += scroll;
			clip.y -= scroll;
		}
		panel.transform.localPosition = pos;
		panel.clipOffset = clip;

		float offset = GetOffset();
		CurrentIndex = (offset > 0.0f) ? Mathf.RoundToInt(scroll / offset) : 0;

		if (bar != null) {
			mBarValue = (max > 0.0f) ? (scroll / max) : 0.0f;
			bar.value = mBarValue;
		}
	}

	/// <summary>
	/// Moves the panel to a position on its axis (panel x or y, as the subclasses read it).
	/// </summary>
	public void SetPosition(float pos)
	{
		setScroll(isHorizontal() ? (mBasePos.x - pos) : (pos - mBasePos.y));
	}

	// Puts the entry at once where the list rests.
	public virtual void SetPositionIndex(int inIndex)
	{
		setScroll(inIndex * GetOffset());
		mLastScroll = getScroll();
	}

	public void Update()
	{
		// Unity updates it before its owner has called Initialize.
		if (panel == null) {
			return;
		}

		// The bar shows while the list moved on the last frame.
		UIWidget barWidget = (bar != null) ? bar.GetComponent<UIWidget>() : null;
		if (barWidget != null) {
			barWidget.alpha = isDispBar ? 1.0f : 0.0f;
		}
		isDispBar = false;

		float scroll = getScroll();
		float speed = scroll - mLastScroll;
		mLastScroll = scroll;

		if (touchData == null) {
			if (!IsLock) {
				TouchData touch = InputManager.GetTouchData();
				if (touch != null && touch.phase == INPUT_PHASE.BEGAN && isHit(touch.position)) {
					touchData = touch;
				}
			}
		}
		else if (IsLock || !touchData.enable || touchData.phase == INPUT_PHASE.ENDED || touchData.phase == INPUT_PHASE.NONE) {
			touchData = null;
			isFitsNow = true;
		}
		else {
			setScroll(scroll + dragMove(touchData));
			isFitsNow = false;
			isDispBar = true;
		}

		// The bar dragged by hand moves the list.
		if (bar != null && touchData == null && Mathf.Abs(bar.value - mBarValue) > 0.0001f) {
			setScroll(bar.value * getMaxScroll());
			isFitsNow = false;
			isDispBar = true;
		}
		else if (!isFitsNow && touchData == null && Mathf.Abs(speed) < STOP_SPEED) {
			isFitsNow = true;
		}

		if (isFitsNow && touchData == null) {
			int index = (RequestIndex >= 0) ? RequestIndex : CurrentIndex;
			float target = Mathf.Clamp(index * GetOffset(), 0.0f, getMaxScroll());
			float diff = target - getScroll();
			if (Mathf.Abs(diff) > 0.5f) {
				setScroll(getScroll() + diff * FITS_RATE);
				isDispBar = true;
			}
			else if (diff != 0.0f) {
				setScroll(target);
			}
		}
	}

	private bool isHit(Vector2 screenPos)
	{
		if (mCamera == null || mColli == null || !mColli.enabled) {
			return false;
		}
		RaycastHit hit;
		return mColli.Raycast(mCamera.ScreenPointToRay(screenPos), out hit, float.MaxValue);
	}

	// The touch's move of this frame in scroll distance.
	private float dragMove(TouchData touch)
	{
		Vector3 from = mCamera.ScreenToWorldPoint(touch.position - touch.deltaPosition);
		Vector3 to = mCamera.ScreenToWorldPoint(touch.position);
		Vector3 move = panel.transform.parent.InverseTransformVector(to - from);
		return isHorizontal() ? -move.x : move.y;
	}

	public void Add(GameObject obj)
	{
		int index = objs.Count;
		objs.Add(obj);
		activeObjNum = objs.Count;

		obj.transform.SetParent(transform, false);
		Vector3 pos = Vector3.zero;
		if (isHorizontal()) {
			pos.x = GetOffset() * index;
		}
		else {
			pos.y = -GetOffset() * index;
		}
		obj.transform.localPosition = pos;
	}

	public void Clear()
	{
		for (int i = 0; i < objs.Count; i++) {
			if (objs[i] != null) {
				Destroy(objs[i]);
			}
		}
		objs.Clear();
		activeObjNum = 0;
	}

	public int GetObjNum()
	{
		return objs.Count;
	}

	// null outside the list.
	public GameObject GetObj(int index)
	{
		return (index >= 0 && index < objs.Count) ? objs[index] : null;
	}

	// Counts the shown entries and sizes the bar to one entry.
	public virtual void CalcActiveObjNum()
	{
		activeObjNum = 0;
		for (int i = 0; i < objs.Count; i++) {
			if (objs[i] != null && objs[i].activeSelf) {
				activeObjNum++;
			}
		}
		if (bar != null) {
			bar.barSize = 1.0f / activeObjNum;
		}
	}

	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	public void SetColliActive(bool isActive)
	{
		mColli.enabled = isActive;
	}

	public Vector3 GetCollisonSize()
	{
		return mColli.size;
	}

	public void SetCollisonSize(Vector3 size)
	{
		mColli.size = size;
	}
}
