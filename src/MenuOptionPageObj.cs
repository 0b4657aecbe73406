/*
 * Holds one options page's choice rows and numeric steppers. Each control is found by the child
 * named "01", "02" and so on from its AddRow or AddVariable index. Initialize must run before
 * anything is added. Rows with no items are hidden and not listed, so SetRow and GetRow index list
 * positions, which can differ from the AddRow index.
 */
using UnityEngine;
using System.Collections.Generic;

//*********************************************************
// オプションページオブジェクト.
//*********************************************************
public class MenuOptionPageObj : ProjectBehaviour {

    // ページに定義する列リスト
    private List<MenuOptionRowObj>      rowList     = null;
    private List<MenuOptionVariableObj> variableList = null;

    /// 初期化
    public override void Initialize() {
        rowList     = new List<MenuOptionRowObj>();
        variableList = new List<MenuOptionVariableObj>();
    }

    //===================================================================
    // 単語リスト に関して(横に幅を取る、決められた値に対して)
    //===================================================================
    public void AddRow(int inIndex, int inRowNum) {
        // Index 0 uses child "01".
        MenuOptionRowObj row = transform.Find((inIndex+1).ToString("D2")).gameObject.AddComponent<MenuOptionRowObj>();
        row.Initialize();
        // A count of zero or less hides the row and keeps it out of rowList.
        if( inRowNum > 0 ) {// アイテム数がある場合、有効化、存在しない場合、無効にする
            row.gameObject.SetActive( true );
            for(int i = 0; i < inRowNum; ++i) {
                // The first item starts switched on.
                row.AddItem( i, i==0 );
            }
            rowList.Add( row );// 追加
        }
        else {
            row.gameObject.SetActive( false );
        }
    }

    public void SetRow(int inIndex, int inVal) {
        // An index outside the listed rows is ignored.
        if(inIndex >= 0 && inIndex < rowList.Count) {
            rowList[inIndex].SetVal( inVal );
        }
    }

    public int GetRow(int inIndex) {
        if(inIndex >= 0 && inIndex < rowList.Count) {
            return rowList[inIndex].Val;
        }
        // Out-of-range indices read as 0.
        return 0;
    }

    //===================================================================
    // 数値変更タイプ に関して(ボタンを押して、値を変更するタイプ)
    //===================================================================
    public void AddVariable(int inIndex, MenuOptionVariableObj.CbChangeVal cbFunc=null) {
        MenuOptionVariableObj variable = transform.Find((inIndex+1).ToString("D2")).gameObject.AddComponent<MenuOptionVariableObj>();
        variable.Initialize();
        // A null callback is allowed, since it is the default.
        variable.CbChangeValFunc = cbFunc;
        variableList.Add( variable );
    }

    public void SetVariable(int inIndex, int inVal, int inMin, int inMax) {
        variableList[inIndex].SetVal( inVal, inMin, inMax );
    }

    public int GetVariable(int inIndex) {
        return variableList[inIndex].Val;
    }
}
