/*
 * Holds the sugoroku master data and the user's board progress received from the server, and sends
 * the action requests that refresh them. Each request is a SugorokuActionCmd with cmdType 1 to 4,
 * registered with DataManager as an update and answered through CallBackCmd. CallBackCmd replaces
 * master data only when the response carries a data pack, replaces the user data, builds a
 * ReceiveReward from the response and current master data, and applies changed items to the item
 * table. The getters read the cached user data directly and assume a response has already set it.
 */
using System;
using System.Collections.Generic;

public class SugorokuDataManager
{
	public class MasterData
	{
		public		SugorokuActionCmd.ProtocolSugorokuDataPack	sugorokuDataPack;

		public MasterData(SugorokuActionCmd.ProtocolSugorokuDataPack sugorokuDataPack)
		{
			this.sugorokuDataPack = sugorokuDataPack;
		}

		/// <summary>
		/// Returns the isEvent value of the first chapter whose chapterId matches, or -1 when none
		/// does.
		/// </summary>
		public int getSugorokuKind( int inId )
		{
			int sugorokuKind	= -1;


			foreach( ProtocolSugorokuChapter sugoroku in sugorokuDataPack.sugorokuChapterList )
			{
				if( sugoroku.chapterId != inId ) continue;

				sugorokuKind	= sugoroku.isEvent;

				break;
			}

			return sugorokuKind;
		}

		/// <summary>
		/// Returns the first chapter with a matching id, or null.
		/// </summary>
		public ProtocolSugorokuChapter getSugorokuChapterData( int chapterId )
		{
			ProtocolSugorokuChapter protocolSugorokuChapter	= null;

			foreach( ProtocolSugorokuChapter slugoroku in sugorokuDataPack.sugorokuChapterList )
			{
				if( slugoroku.chapterId != chapterId ) continue;

				protocolSugorokuChapter	= slugoroku;
				break;
			}

			return protocolSugorokuChapter;
		}

		public ProtocolSugorokuMap getProtocolSugorokuMap( int inChapterId, int inMapId )
		{
			ProtocolSugorokuMap	sugorokuMap	= null;

			#region ナワーン
			// 取得
			foreach( List<ProtocolSugorokuMap> sugorokuMaps in sugorokuDataPack.sugorokuMapList )
			{
				// The search stops only after the inner group that produced a match, and within
				// that group the last matching map wins.
				if( sugorokuMap != null ) break;

				foreach( ProtocolSugorokuMap sMap in sugorokuMaps )
				{
					if( inChapterId != sMap.chapterId || inMapId != sMap.mapId ) continue;

					sugorokuMap		= sMap;
				}
			}
			#endregion

			return sugorokuMap;
		}

		public List<ProtocolSugorokuMapSquare> getSugorokuMapSquare( int mapId, int junction )
		{
			// junction 0 searches sugorokuMapSquareList0 and any other value
			// sugorokuMapSquareList1; each inner list is identified by its first square's mapId,
			// and Find returns null when none matches.
			if( junction == 0 )
			{
				return sugorokuDataPack.sugorokuMapSquareList0.Find (
					delegate( List<ProtocolSugorokuMapSquare> item )
					{
						return item[0].mapId == mapId;
					}
				);
			}
			return sugorokuDataPack.sugorokuMapSquareList1.Find (
				delegate( List<ProtocolSugorokuMapSquare> item )
				{
					return item[0].mapId == mapId;
				}
			);
		}
	}

	public class ReceiveReward
	{
		public bool					isGoal			= false;	//	ゴールに到達したかどうか
		public int					cardNum			= 0;		//	獲得枚数
		public bool					isJust			= false;	//	止まるとぴったりになるかどうか
		public List<ProtocolItemData>	rewardList	= new List<ProtocolItemData>();		//	獲得したアイテム

		//	ゴール到着時
		public ReceiveReward ( SugorokuActionCmd.Response res )
		{
			int sugorokuId	= res.chapterId;
			int mapId		= res.mapId;
			int afterIndex	= res.afterIndex;
			int junction	= res.junction;

			// Copies each reward item from the response; isGoal, cardNum and isJust keep their
			// defaults.
			for ( int cnt = 0; cnt < res.rewardItemList.Count; cnt++ )
			{
				rewardList.Add( res.rewardItemList[ cnt ] );
			}
		}
		//	マス完了時
		public ReceiveReward ( SugorokuActionCmd.Response res, MasterData masterData )
		{
			int sugorokuId				= res.chapterId;
			int mapId					= res.mapId;
			int afterIndex				= res.afterIndex;
			int junction				= res.junction;
			ProtocolSugorokuMapSquare	squareData	= new ProtocolSugorokuMapSquare();

			// The server sends these flags as integers, and only 1 counts as true.
			isGoal		= res.isGoal == 1 ? true : false;
			cardNum		= res.cardNum;
			isJust		= res.isJust  == 1 ? true : false;

			// For a non-goal move on a map, the reward is the landed square, with afterIndex
			// counted from 1. Example: afterIndex 3 reads square index 2, while afterIndex 0 or
			// one past the end adds nothing.
			if( mapId != 0 && ! isGoal )
			{
				int getSquareIndex	= afterIndex - 1;
				List<ProtocolSugorokuMapSquare>	sugorokuMapSquareList = masterData.getSugorokuMapSquare( mapId, junction );

				if( 0 <= getSquareIndex && getSquareIndex < sugorokuMapSquareList.Count )
				{
					rewardList.Add( new ProtocolItemData(  sugorokuMapSquareList[ getSquareIndex ].itemId, sugorokuMapSquareList[ getSquareIndex ].itemNum ) );
				}
			}
			// At the goal only the server's reward list is used, not the landed square.
			if( isGoal && res.rewardItemList != null )
			{
				rewardList.AddRange( res.rewardItemList );
			}
		}
	}

	/// <summary>
	/// 盤面ロット抽選リクエスト.
	/// </summary>
	public void RequestLotteryMap( int chapterId, UserData userData )
	{
		SugorokuActionCmd.Request req	= new SugorokuActionCmd.Request();
		// A lottery needs user data to have arrived and no board already in play.
		if( this.userData == null ) return;
		if( this.userData.isPlaying > 0 ) return;

		req.cmdType		= 1;
		req.chapterId	= chapterId;
		DataManager.AddUpdateId( NetworkManager.Request( new SugorokuActionCmd( req, CallBackCmd, new CbUserData( userData.CopyUserData ) ) ) );
	}

	/// <summary>
	/// カードを引くリクエスト群.
	/// </summary>
	public void RequestDrawCard( int junction, bool isUseItem, UserData userData )
	{
		if( this.userData == null ) return;
		// Drawing needs a board in play and always targets the first entries of chapter_id and
		// map_id.
		if( this.userData.isPlaying <= 0 ) return;
		
		DataManager.AddUpdateId( NetworkManager.Request( new SugorokuActionCmd(  new SugorokuActionCmd.Request()
		                                                               		{ cmdType = 2,
																				chapterId = this.userData.chapter_id[0],
																				mapId = this.userData.map_id[0],
																				isUseItem = isUseItem,
																				junction = junction
																				
		                                                                		}, CallBackCmd, new CbUserData( userData.CopyUserData ) ) ) );
	}

	public void RequestSugorokuMstData( UserData userData )
	{
		// cmdType 3 fetches master data; SceneSugoroku sends this on entry and reads getMasterData
		// once DataManager stops updating.
		DataManager.AddUpdateId( NetworkManager.Request( new SugorokuActionCmd(  new SugorokuActionCmd.Request()
		                                                                   		{ cmdType = 3
		                                                                		}, CallBackCmd, new CbUserData( userData.CopyUserData ) ) ) );
	}

	public void RequestFinishTutorial( UserData userData )
	{
		DataManager.AddUpdateId( NetworkManager.Request( new SugorokuActionCmd(  new SugorokuActionCmd.Request()
		                                                                  		{ cmdType = 4
		                                                                		}, CallBackCmd, new CbUserData( userData.CopyUserData ) ) ) );
	}

	public bool isPlaying
	{
		get
		{
			// Only the value 1 counts here, while the request guards test isPlaying against 0.
			return userData.isPlaying == 1;
		}
	}

	public int getTotalClearNum()
	{
		return userData.totalClearNum;
	}

	public MasterData getMasterData()
	{
		return masterData;
	}

	public ProtocolUserSugorokuData getUserData()
	{
		return userData;
	}

	public bool isDispTutorial()
	{
		// The tutorial is shown while tutorialFlag is false.
		return ( ! userData.tutorialFlag );
	}

	public int[] getChapterIdList()
	{
		return userData.chapter_id;
	}

	public int getChapterId()
	{
		// The single-value getters read index 0 of the matching arrays.
		return userData.chapter_id[0];
	}

	public int[] getMapIdList()
	{
		return userData.map_id;
	}
	public int getMapId()
	{
		return userData.map_id[0];
	}

	public int[] getCurrenIndexList()
	{
		return userData.current_index;
	}

	public int getCurrenIndex()
	{
		return userData.current_index[0];
	}

	public int[] getCurrenJunctionList()
	{
		return userData.current_junction;
	}

	public int getCurrenJunction()
	{
		return userData.current_junction[0];
	}

	public ReceiveReward getReceiveRewardList()
	{
		return receiveReward;
	}

	public void SetServerData( SugorokuActionCmd.Response res )
	{
		if( res.sugorokuDataPack != null )
		{
			// A response without a data pack keeps the earlier master data, while userSugorokuData
			// is assigned even when null.
			masterData		= new MasterData( res.sugorokuDataPack );
		}

		userData	= res.userSugorokuData;
	}



	public void CallBackCmd( SugorokuActionCmd.Response res )
	{
		SetServerData( res );

		// Built after SetServerData, so the reward reads the squares from any data pack this same
		// response carried.
		receiveReward	= new ReceiveReward( res, masterData );

		// アイテムの反映
		DataManager.GetItemTable().SetUserItemList( res.changeUserItemDataList );

	}


	private ReceiveReward	receiveReward;
	
	private MasterData		masterData;
	private ProtocolUserSugorokuData	userData;
	private int						sugorokuId;
}
