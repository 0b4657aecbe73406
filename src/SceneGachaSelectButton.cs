/*
 * Keeps a gacha select button's thisObj shifted 30 units left on x while isSelect is true and back
 * at x = 0 otherwise, checked every frame. The y and z positions are left as they are, and the
 * other fields are plain data.
 */
using UnityEngine;
using System;

/*
 * ガチャを選択ボタンのスクリプト
 */
public class SceneGachaSelectButton : ProjectBehaviour
{

    // 表示するID
    public int id;

    // 表示する順番
    public int orderNo;
    
    // 選択中か
    public bool isSelect;

    // オブジェクト
    public GameObject thisObj;

    // ガチャの種類
    public int Kind;

    // ガチャ終了時間
    public DateTime endTime;

    public override void Initialize()
    {
    }

    void Start () {
	
	}

	// Update is called once per frame
	void Update () {
        if(isSelect)
        {
            thisObj.transform.localPosition = new Vector3(-30.0f, thisObj.transform.localPosition.y, thisObj.transform.localPosition.z);
        }
        else
        {
            thisObj.transform.localPosition = new Vector3(0.0f, thisObj.transform.localPosition.y, thisObj.transform.localPosition.z);
        }
        
	}

}
