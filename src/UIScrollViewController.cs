using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills an NGUI scroll view (and the grid in it) with rows, and moves it: OffsetPos is how far
/// the panel has scrolled down from where it was at Initialize.
/// </summary>
public class UIScrollViewController : MonoBehaviour
{
	private UIScrollView mScrollView;
	private UIPanel mPanel;
	private UIGrid mGrid;
	private Vector3 mBasePos;
	private Vector2 mBaseClip;
	private List<GameObject> mObjs = new List<GameObject>();

	// A drag amount waits for the grid to lay out the rows added this frame.
	private bool mDragReq;
	private float mDragX;
	private float mDragY;
	private bool mDragUpdateScrollbars;

	public void Initialize(GameObject scrollView)
	{
		mScrollView = scrollView.GetComponent<UIScrollView>();
		mPanel = scrollView.GetComponent<UIPanel>();
		mGrid = scrollView.GetComponentInChildren<UIGrid>();
		mBasePos = mPanel.transform.localPosition;
		mBaseClip = mPanel.clipOffset;
		mDragReq = false;
	}

	// How far the list has scrolled down.
	public float OffsetPos
	{
		get {
			return mPanel.transform.localPosition.y - mBasePos.y;
		}
		set {
			// The panel moves and its clip moves back, as a drag does.
			Vector3 pos = mPanel.transform.localPosition;
			Vector2 clip = mPanel.clipOffset;
			pos.y = mBasePos.y + value;
			clip.y = mBaseClip.y - value;
			mPanel.transform.localPosition = pos;
			mPanel.clipOffset = clip;
		}
	}

	public void Add(GameObject obj)
	{
		obj.transform.SetParent((mGrid != null) ? mGrid.transform : mScrollView.transform, false);
		mObjs.Add(obj);
		if (mGrid != null) {
			mGrid.repositionNow = true;
		}
	}

	public void Clear()
	{
		for (int i = 0; i < mObjs.Count; i++) {
			if (mObjs[i] != null) {
				Destroy(mObjs[i]);
			}
		}
		mObjs.Clear();
		if (mGrid != null) {
			mGrid.repositionNow = true;
		}
	}

	public void SetActive(bool isActive)
	{
		mScrollView.gameObject.SetActive(isActive);
	}

	// Lets the scroll view be dragged or not.
	public void SetEnabled(bool isEnabled)
	{
		mScrollView.enabled = isEnabled;
	}

	public void RequestDragAmount(float x, float y, bool updateScrollbars = false)
	{
		mDragReq = true;
		mDragX = x;
		mDragY = y;
		mDragUpdateScrollbars = updateScrollbars;
	}

	public void ResetPosition()
	{
		mScrollView.ResetPosition();
	}

	void LateUpdate()
	{
		if (mDragReq && mScrollView != null) {
			mScrollView.SetDragAmount(mDragX, mDragY, mDragUpdateScrollbars);
			mDragReq = false;
		}
	}
}
