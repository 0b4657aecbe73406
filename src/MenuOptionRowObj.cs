/*
 * Row of mutually exclusive toggle buttons named Btn_01, Btn_02 and so on. Val is the index of the
 * first toggle that is on, or 0 if none is. SetVal clamps the value to the item range and leaves
 * exactly one toggle on.
 */
using UnityEngine;
using System.Collections.Generic;

//*********************************************************
// オプションリスト行オブジェクト.
//*********************************************************
public class MenuOptionRowObj : ProjectBehaviour {

    private List<NGUIToggle> itemList = null;

    /// プロパティ設定
    public int Val {
        get {
            for(int i = 0; i < itemList.Count; ++i) {
                if( itemList[i].get() ) {
                    return i;
                }
            }
            return 0;
        }
    }

    /// 初期化
    public override void Initialize() {
        itemList = new List<NGUIToggle>();
    }

    public void AddItem(int inIndex, bool inSw) {
        NGUIToggle item = transform.Find( "Btn_"+(inIndex+1).ToString("D2") ).gameObject.AddComponent<NGUIToggle>();
        item.add(ClickItem);
        item.set( inSw );
        itemList.Add( item );
    }

    public void SetVal(int inVal) {
        // An out-of-range value selects an end item, e.g. 5 with 2 items selects item 1.
        inVal = Mathf.Clamp(inVal, 0, itemList.Count-1);
        ClickItemInternal( itemList[inVal] );
    }

    //===================================================================
    // アイテム変更 に関して
    //===================================================================
    private void ClickItemInternal( NGUIToggle inToggle ) {
        // アイテムの　ON/OFF
        inToggle.set(true);

        // Every other item is switched off.
        foreach(NGUIToggle item in itemList) {
            if(item != inToggle) {
                item.set(false);
            }
        }
    }

    private void ClickItem( NGUIToggle inToggle ) {
        // 状態に変化している場合
        if( inToggle.get() == false ) {
            ClickItemInternal( inToggle );

            // 決定ボタンSE.
            SoundManager.Play("srb_se_click");
        }
    }


}
