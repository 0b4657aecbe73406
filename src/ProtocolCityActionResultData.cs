/*
 * Holds the outcome of a city action as mapped from JSON: an error state, the action type, the new
 * city data and three item lists, with property names that must match the reply's keys.
 */
using UnityEngine;
using System.Collections.Generic;

//都市を操作した後の結果を格納するクラス
public class ProtocolCityActionResultData {
	public ProtocolCityActionResultData(){}

	//行動に返されるレスポンスのデータ「処理→都市：ProtocolUserCityData」
	public int errorState {get;set;}
	public int actionType {get;set;}
	public ProtocolUserCityData userCityData {get;set;}
	public List<ProtocolItemData> spendItem {get;set;}
	public List<ProtocolItemData> getItem {get;set;}
	public List<ProtocolItemData> updateItemList { get; set; }
}
