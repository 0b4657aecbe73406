/*
 * Base class for chat stamp slots: turns NGUI press, drag and drop events into manager calls.
 * Initialize(manager, index, touchSpr) must run before events arrive. It adds a UIDragObject that
 * moves the manager's shared touch sprite. A first tap selects an item and a tap on another item
 * swaps the two. Dragging from the selected item greys it, and dropping on another item also
 * swaps.
 */
using UnityEngine;

//*********************************************************
// メニューチャットスタンプアイテム.
//*********************************************************
public abstract class MenuChatStampItem : ProjectBehaviour {
    public abstract int StampId { get; set; }

    protected UISprite mStampSpr;
    protected BoxCollider mCollision;
    protected MenuChatManager mManager;
    protected int mIndex;
    protected bool mDrag;
    private bool mEnableDrop;

    // 最後に設定された色.
    private Color mColorBackup = Color.white;

    public UISprite StampSpr { get { return mStampSpr; } }
    public bool IsDrag { get { return mDrag; } }
    public bool IsEnableDrop { get { return mEnableDrop; } }

    /// <summary>
    /// Also records the color, so OnDragEnd and a pause restore the last assigned color rather than
    /// grey.
    /// </summary>
    public Color StampColor {
        set {
            mStampSpr.color = value;
            mColorBackup = value;
        }
    }
    public bool Collision { get { return mCollision.enabled; } set { mCollision.enabled = value; } }

    public override void Initialize() {
    }

    public void Initialize(MenuChatManager inManager, int inIndex, Transform inTouchSpr) {
        mStampSpr = GetComponent<UISprite>();
        mCollision = GetComponent<BoxCollider>();

        mManager = inManager;
        mIndex = inIndex;

        UIDragObject tempDragObj = gameObject.AddComponent<UIDragObject>();
        tempDragObj.target = inTouchSpr;
        tempDragObj.dragEffect = UIDragObject.DragEffect.None;
    }

    // スタンプスプライト再設定.
    public void UpdateSpr() {
        mStampSpr.spriteName = ChatStampGUIBase.GetStampSprite(StampId);
    }

    void OnApplicationPause(bool pauseStatus) {
        // Pausing mid-drag clears the selection and restores the item's color.
        if (pauseStatus && mManager.TouchedStamp == this && mDrag) {
            mManager.SetTouchStamp(null);
            mStampSpr.color = mColorBackup;
            mDrag = false;
        }
    }

    void OnPress(bool isDown) {
        if (isDown) {
            if (mManager.TouchedStamp == null) {
                mManager.SetTouchStamp(this);
                // 決定SE.
                SoundManager.Play("srb_se_click");
            }
            else if (mManager.TouchedStamp != this) {
                // This item is the destination and the selected item is the source.
                if (mManager.SwapStamp(this, mManager.TouchedStamp)) {
                    // 決定SE.
                    SoundManager.Play("srb_se_click");
                }
                mManager.SetTouchStamp(null);
            }
            // Drop permission is reset on every press and granted again only by OnDragStart.
            mEnableDrop = false;
        }
        else if (mDrag) {
            // Releasing after a drag clears the selection.
            mManager.SetTouchStamp(null);
        }
        mDrag = false;
    }

    void OnDragStart() {
        mDrag = true;

        // Drops are honored only when a stamp was selected at drag start.
        mEnableDrop = mManager.TouchedStamp != null;
        if (mEnableDrop) {
            // 元々居た場所を色灰色に.
            mColorBackup = mStampSpr.color;
            mStampSpr.color = Color.grey;
        }
    }

    // ドロップエリア外でのドロップは許容しない（色を戻す）.
    void OnDragEnd() {
        if (mEnableDrop) {
            mStampSpr.color = mColorBackup;
        }
    }

    void OnDrop(GameObject drag) {
        MenuChatStampItem dragObj = drag.GetComponent<MenuChatStampItem>();
        // The dragged item's own flag decides whether its drop counts.
        if (dragObj != null && dragObj.IsEnableDrop && mManager.SwapStamp(this, dragObj)) {
            // 決定SE
            SoundManager.Play("srb_se_click");
        }
    }
}
