/*
 * Builds the client form of one present from a ProtocolPresentData, converting both times to ticks
 * and copying the limit-over rewards into ItemData.
 */
using System.Collections.Generic;

public class UserPresentOneData
{
    public long insertTime;  
    public long gaveTime;
    public int itemId;
    public int num;
	public string text;
	
	/// 限界突破達成報酬num
	public int limitOverNum;
	
	/// 最大突破報酬
	public List<ItemData> limitOverBonusList;
	
	/// フレンドポイント用のPvpCardDbId
	public long pvpCardDbid;
	
	/// コンストラクタ
	public UserPresentOneData(ProtocolPresentData data)
	{
		insertTime		= ProjectUtil.ConvertTimeToTicks(data.insertTime);
		gaveTime		= ProjectUtil.ConvertTimeToTicks(data.gaveTime);
		
		itemId			= data.itemId;
		num				= data.num;
		text			= data.text;
		
		limitOverNum	= data.lon;
		
		pvpCardDbid 	= data.pcdi;
		
		// limitOverBonusList stays null when lobl is null or empty, so readers must check it
		// before use; with two lobl entries it holds two items.
		for(int i=0; data.lobl != null && i<data.lobl.Count; i++)
		{
			if(limitOverBonusList == null)
			{
				limitOverBonusList = new List<ItemData>();
			}
			
			limitOverBonusList.Add(new ItemData(data.lobl[i].itemId, data.lobl[i].num));
		}
	}
}
