/*
 * Carries one owned character as received and converts it into a UserCharaData through the static
 * createUserCharaData. The conversion copies levels and extra stats directly and copies the
 * promotion flags into a new array. It also converts the insert time to ticks and splits each
 * equipped code id into an id and a sealed flag.
 */
using System;
using System.Collections.Generic;

public class ProtocolUserCharaData {

	public int charaId;			//キャラID	
	public int level;			//キャラレベル
	public int exp;				//経験値	
	public int limitOverNum;		//限界突破回数
	public int promoteNum;		//昇格後回数	
	public bool[] promoteItem;	//ここまで昇格させたかどうか	
	public int actionLevel;		//行動スキルレベル	
	public int autoAttackLevel;	//自動攻撃レベル
	public int soulArtsLevel;	//必殺技レベル
	public long insertTime;		//登録日時
	
	public int[] acsId;//装備中のコードネーム
	
	public int colorType;					//カラーステータス
    public int colorEnableBitFlag;                //有効になっているフォームのビットフラグ
    public int cvn;                //ビュー枚数
	
	public int extraHpParam;	//CHPの加算値
	public int extraPAtkParam;	//CPAtkの加算値
	public int extraMAtkParam;	//CMAtkの加算値
	public int extraPDefParam;	//CPDefの加算値
	public int extraMDefParam;	//CMDefの加算値
	public int isAllExtra;		//加算値のチェック数値
	
	public ProtocolUserCharaData(){
	}	

	/// <summary>
	/// data must be non-null, because its fields are read without a check.
	/// </summary>
	public static UserCharaData createUserCharaData(ProtocolUserCharaData data)
	{
		UserCharaData charaData = new UserCharaData();
		charaData.charaId = data.charaId;
		charaData.level = data.level;
		charaData.exp = data.exp;
		charaData.limitOverNum = data.limitOverNum;
		charaData.promoteNum = data.promoteNum;
		charaData.actionSkillLevel = data.actionLevel;
		charaData.autoAttackLevel = data.autoAttackLevel; 
		charaData.soulArtsLevel = data.soulArtsLevel;
		// A missing promoteItem gives six false flags instead of null.
		if(data.promoteItem == null){
			charaData.promoteItem = new bool[6];
		}
		else{
			// The flags go into a new array, so later changes to either array do not affect the
			// other.
			charaData.promoteItem = new bool[data.promoteItem.Length];
			if(data.promoteItem.Length > 0){
				data.promoteItem.CopyTo(charaData.promoteItem, 0);
			}
		}

		charaData.insertTimeTick = ProjectUtil.ConvertTimeToTicks(data.insertTime);
		
		if(data.acsId != null){
			// When present, acsId needs at least MAX_ACS_FRAME_NUM entries. When acsId is null,
			// the equipment arrays keep what the new UserCharaData already holds.
			for (int idx = 0; idx < UserCharaData.MAX_ACS_FRAME_NUM; idx++)
			{
				// A negative id marks a sealed frame: -1 stores an equip value of 0 with sealed
				// set to true, while 12 stores 12 with sealed set to false.
				charaData.equipAccessory[idx] = (data.acsId[idx] >= 0) ? data.acsId[idx] : 0;
                charaData.isAccessoryEquipSeal[idx] = (data.acsId[idx] < 0);
			}
		}

		charaData.colorType = data.colorType;
        charaData.colorEnableBitFlag = data.colorEnableBitFlag;
        charaData.colorViewNum = data.cvn;
		
		charaData.extraHpParam = data.extraHpParam;
		charaData.extraPAtkParam = data.extraPAtkParam;
		charaData.extraMAtkParam = data.extraMAtkParam;
		charaData.extraPDefParam = data.extraPDefParam;
		charaData.extraMDefParam = data.extraMDefParam;
		charaData.isAllExtra = data.isAllExtra;

		return charaData;
	}
}
