/*
 * ScenarioRowData holds one decoded command row: an order type plus fixed arrays of 5 strings, 8
 * ints and 3 floats. ScenarioSheetData groups one sheet's rows with its intro text and a flag for
 * showing it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//命令コード
[Serializable]
public class ScenarioRowData{	//excelから取り込んだデータを分解した値を格納するクラス
	public ScenarioConstans.ORDER_TYEP orderType;
	public string[] strParam = new string[5];
	public int[] intParam = new int[8];
	public float[] floatParam = new float[3];

	/// <summary>
	/// The field initializers have already allocated the arrays, so Clear can fill them here.
	/// </summary>
	public ScenarioRowData(){
		Clear();
	}

	/// <summary>
	/// Copies element by element into this instance's own arrays, so the copy shares no array with
	/// the source. The loop lengths come from this instance, so the source arrays must be at least
	/// as long.
	/// </summary>
	public ScenarioRowData(ScenarioRowData inData) {
		this.orderType = inData.orderType;
		for (int i = 0; i < strParam.Length; i++) {
			strParam [i] = inData.strParam [i];
		}
		for (int i = 0; i < intParam.Length; i++) {
			intParam [i] = inData.intParam [i];
		}
		for (int i = 0; i < floatParam.Length; i++) {
			floatParam [i] = inData.floatParam [i];
		}
	}

	//-----------------------------------------------
	//! @brief	消去
	//! @param	なし
	//! @retval	なし
	//-----------------------------------------------
	public void Clear()
	{
		// Reset gives a TEXT order with empty strings and zeros.
		orderType = ScenarioConstans.ORDER_TYEP.TEXT;
		for (int i = 0; i < strParam.Length; i++) {
			strParam [i] = string.Empty;
		}
		for (int i = 0; i < intParam.Length; i++) {
			intParam [i] = 0;
		}
		for (int i = 0; i < floatParam.Length; i++) {
			floatParam [i] = 0f;
		}
	}
}

//Excelシート用管理クラス
[Serializable]
public class ScenarioSheetData{
	public string					seatName;						//Excelシートの名
	public string                   outLineText;                    //イントロ
	public bool						isDispOutLine;                  //イントロを表示するかどうか
	/// <summary>
	/// Starts as an empty list, so a new sheet never has null rows.
	/// </summary>
	public List<ScenarioRowData>    RowDatas = new List<ScenarioRowData>();  

}
