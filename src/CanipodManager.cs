/*
 * Keeps a single shared table of two Canipod types, each tied to a fixed set of pot ids and one
 * tutorial flag for the evolution effect, and answers questions about the user's pots of each
 * type. GetUserWonderpot is the common step: it pulls the user's pot list from the login bonus
 * data and keeps only the pots whose ids belong to the requested type. The check methods then scan
 * that filtered list by raw status codes and compare pot ids against the purchase product list and
 * the master pot table. The master table is read lazily through the nested loader and cached until
 * InitMstWonderPotData clears it.
 */
using UnityEngine;
using System.Collections.Generic;

//---------------------------------------------------------------------------
//! Canipodマネージャー] CanipodManager
//---------------------------------------------------------------------------
public class CanipodManager  {
	// どれのCanipodか.
	public enum CanipodType {
		/// <summary>
		/// The numeric values double as indexes into mCanipodInfoList and the sprite name arrays,
		/// so their order must match the order of entries built in CreateCanipodIdList.
		/// </summary>
		CaniPodType_First = 0,				// ? ガチャ.
		CaniPodType_Second = 1,				// 進化ガチャ.
		CaniPodType_End
	}

	// ポッドの状態(UserWonderPot.status).
	public enum CanipodStatus {
		WaitGet = 0,						// 前提条件を満たし期間内.
		AlreadyGet = 2,						// 有効(取得済み、当日分は受取済み).
		Difficulty = 3,						// 決済済み.
	}

	// 進化演出のタグ.
	private enum TutorialFlgType {
		TutorialFlgType_First = 0,			// チュートリアルフラグ.
		TutorialFlgType_Second = 1,			// チュートリアルフラグ2.
	}

	// 進化演出フラグ.
	private struct EvolutionInfo {
		private TutorialFlgType mFlgType;	// 進化演出のタグ.
		private long mFlgState;				// 進化演出のフラグ.

		/// <summary>
		/// Pairs a selector for which of the two user tutorial flag sets to use with the flag
		/// value, which is later cast to the enum of that set.
		/// </summary>
		public EvolutionInfo( TutorialFlgType _FlgType, long _FlgState ) {
			mFlgType = _FlgType;
			mFlgState = _FlgState;		
		}

		// 獲得.
		public TutorialFlgType GetTutorialFlgType() {
			return mFlgType;
		}

		// 獲得.
		public long GetFlgState() {
			return mFlgState;
		}
	}

	// どの画像のCanipodか.
	private struct CanipodInfo {
		/// <summary>
		/// Pot ids that count as this Canipod type when filtering the user's pots.
		/// </summary>
		private int[] mCanipodIdArray;				// CanipodId.
		private EvolutionInfo mEvolutionInfo;       // 進化演出

		public CanipodInfo( int[] _CanipodArray, EvolutionInfo _EvolutionInfo ) {
			mCanipodIdArray = _CanipodArray;
			mEvolutionInfo = _EvolutionInfo;		
		}

		// 獲得.
		public int[] GetCanipodIdArray() {
			return mCanipodIdArray;
		}

		// 獲得.
		public EvolutionInfo GetEvolutionInfo() {
			return mEvolutionInfo;
		}
	}

	// どのPodListがほしいのか
	private List<CanipodInfo> mCanipodInfoList;			// ポッドの情報リスト.
	private MstWonderPodManager mMstWonderPodmanager;

	/// <summary>
	/// Created during static initialisation, so the constructor runs once, before GetInstance first
	/// returns.
	/// </summary>
	private static CanipodManager mInstance = new CanipodManager();

	//! private Constructor
	private CanipodManager() {		// SingleTon Only.
		mMstWonderPodmanager = new MstWonderPodManager();

		// The info list must exist before any method indexes it by CanipodType.
		CreateCanipodIdList();
		InitMstWonderPotData();		// テーブルの初期化.
	}

	// 初期化処理.
	public void InitMstWonderPotData() {
		// Drops the cached master table so the next GetMstWonderPodData call reads it again from
		// CloneMstManager.
		mMstWonderPodmanager.InitMstWonderPotData();

	}

	public Dictionary<int, MstWonderPot> GetMstWonderPodData() {
		return mMstWonderPodmanager.GetMstWonderPodData();
	}

	// Instance取得.
	public static CanipodManager GetInstance() {
		return mInstance;
	}

	#region Helper

	// Canipod処理.
	/// <summary>
	/// 	[ガチャ] カレンダー対応
	/// </summary>
	private void CreateCanipodIdList() {
		mCanipodInfoList = new List<CanipodInfo>();

		// Index 0 (CaniPodType_First) covers pot ids 1 and 2; index 1 (CaniPodType_Second) covers
		// ids 3 and 4. The order of the two Add calls is what makes the enum-as-index lookup work.
		CanipodInfo FirstCanipodInfo	= new CanipodInfo( new int[] { 1, 2 }, new EvolutionInfo(TutorialFlgType.TutorialFlgType_First, 549755813888L ) );
		CanipodInfo SecondCanipodInfo	= new CanipodInfo( new int[] { 3, 4 }, new EvolutionInfo(TutorialFlgType.TutorialFlgType_Second, 4L ) );
		mCanipodInfoList.Add( FirstCanipodInfo );
		mCanipodInfoList.Add( SecondCanipodInfo );
	}

	// 進化ガチャが含まれているかどうか.
	public bool IsEvolutionPod( CanipodType _CanipodType, bool _IsUseConnect = true ) {
		// Returns true on the first pot with beforePotId 0, status 3 or 4 and a matching purchase
		// product, but only if the whole filtered list has at least two pots. Example: pots [id 3,
		// beforePotId 0, status 3] and [id 4, status 1], with pot 3 in the purchase list, give
		// true; pot 3 alone gives false.
		List<UserWonderPot> UseUserWonderPotList = GetUserWonderpot( _CanipodType, _IsUseConnect );

		bool IsExist = false;
		foreach( var UserWonder in UseUserWonderPotList ) {
			if( 0 == UserWonder.beforePotId ) { 		// 初期値の時、
				if( 3 == UserWonder.status || 4  == UserWonder.status ) {	// ステータスが3もしくは4の時、
					HeroStoneData FindHeroStoneData	= null;
					// Linear search for a purchase product with the same pot id; null means the
					// pot is not sold.
					foreach( var HeroData in PurchaseManager.GetInstance().GetPurchaseProductList() ) {
						if( HeroData.potId == UserWonder.potId ) {
							FindHeroStoneData = HeroData;
							break;
						}
					}

					if( UseUserWonderPotList.Count >= 2 && FindHeroStoneData != null ) {		// 進化用が2つ以上ある,
						IsExist = true;
						break;
					}
				}
			}
		}

		return IsExist;
	}

	// ガチャ前の演出再生したかどうかを取得.
	public bool CheckPlayEvolutionFlg( CanipodType _CanipodType ) {
		// CaniPodType_End or any value past the list makes the List indexer throw
		// ArgumentOutOfRangeException.
		int PodTypeIndex								= (int)_CanipodType;
		EvolutionInfo WonderEvolutionInfo				= mCanipodInfoList[PodTypeIndex].GetEvolutionInfo();

		bool IsPlay = false;

		long FlgState									= WonderEvolutionInfo.GetFlgState();
		// The flag type chooses which user tutorial flag set is queried; the stored long is cast
		// to that set's enum.
		switch( WonderEvolutionInfo.GetTutorialFlgType() ) {
			case TutorialFlgType.TutorialFlgType_First:			// チュートリアル
				IsPlay = DataManager.GetUserData().IsFinishSingleTutorial( (UserData.SingleTutorial)FlgState );
				break;
			case TutorialFlgType.TutorialFlgType_Second: 		// チュートリアル2
				IsPlay = DataManager.GetUserData().IsFinishSingleTutorial2( (UserData.SingleTutorial2)FlgState );
				break;
		}

		return IsPlay;
	}

	// ガチャ前の演出再生したかどうかを取得.
	public void EndEvolutionFlg( CanipodType _CanipodType ) {
		int PodTypeIndex								= (int)_CanipodType;
		EvolutionInfo WonderEvolutionInfo				= mCanipodInfoList[PodTypeIndex].GetEvolutionInfo();

		long FlgState									= WonderEvolutionInfo.GetFlgState();
		switch( WonderEvolutionInfo.GetTutorialFlgType() ) {
			case TutorialFlgType.TutorialFlgType_First:			// チュートリアル
				DataManager.GetUserData().EndSingleTutorial( (UserData.SingleTutorial)FlgState );
				break;
			case TutorialFlgType.TutorialFlgType_Second: 		// チュートリアル2
				DataManager.GetUserData().EndSingleTutorial2( (UserData.SingleTutorial2)FlgState );
				break;
		}
	}

	// デバッグ用.
	public void InitEvolutionFlg( CanipodType _CanipodType ) {
		int PodTypeIndex								= (int)_CanipodType;
		EvolutionInfo WonderEvolutionInfo				= mCanipodInfoList[PodTypeIndex].GetEvolutionInfo();

		long FlgState									= WonderEvolutionInfo.GetFlgState();
		switch( WonderEvolutionInfo.GetTutorialFlgType() ) {
			case TutorialFlgType.TutorialFlgType_First:			// チュートリアル
				// Clears only the bits of FlgState from the raw flag field with AND NOT, leaving
				// other tutorial flags as they are.
				DataManager.GetUserData().mSingleTutorialFlag &= ~FlgState;
				DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.NONE );
				break;
			case TutorialFlgType.TutorialFlgType_Second: 		// チュートリアル2
				DataManager.GetUserData().mSingleTutorial2Flag &= ~FlgState;
				DataManager.GetUserData().EndSingleTutorial2( UserData.SingleTutorial2.NONE );
				break;
		}
	}

	// 何かしらの理由で、カニPodを開ける時、
	public bool CheckPurchasePod( CanipodType _CanipodType, bool _IsUseConnect = true ) {
		// True as soon as one pot of this type with a nonzero id has status 2; false for an empty
		// list.
		List<UserWonderPot> UseUserWonderPotList = GetUserWonderpot( _CanipodType, _IsUseConnect );

		bool IsExist = false;
		foreach( var UserWonder in UseUserWonderPotList ) {
			if( 0 != UserWonder.potId ) { 					// 初期値じゃない、
				if( 2 == UserWonder.status ) {				// カテゴリーが2の時、
					IsExist = true;
					break;
				}
			}
		}
		return IsExist;
	}

// 継続購入を見れるか.
	public bool CheckContinuedPurchasePod( CanipodType _CanipodType, bool _IsUseConnect = true ) {
		// Requires status 1, an entry in the master table, isBasePot equal to 0 and a matching
		// purchase product; if the master table is null the result is false.
		List<UserWonderPot> UseUserWonderPotList = GetUserWonderpot( _CanipodType, _IsUseConnect );

		bool IsExist = false;
		Dictionary<int, MstWonderPot> mWonderPodData = GetMstWonderPodData();
		if( null != mWonderPodData ) {

			// Data検索.	
			foreach( var UserWonder in UseUserWonderPotList ) {
				if( 0 != UserWonder.potId ) { 					// 初期値じゃない、
					if( 1 == UserWonder.status ) {				// カテゴリーが1の時、

						MstWonderPot FindMstWonderPot = null;
						if( mWonderPodData.TryGetValue( UserWonder.potId, out FindMstWonderPot ) ) {
							HeroStoneData FindHeroStoneData	= null;
							foreach( var HeroData in PurchaseManager.GetInstance().GetPurchaseProductList() ) {
								if( HeroData.potId == UserWonder.potId ) {
									FindHeroStoneData = HeroData;
									break;
								}
							}

							if( FindMstWonderPot.isBasePot == 0 && FindHeroStoneData != null ) {		// BaseじゃなくY無料でなoCCリストにあるなら見ることができる.
								IsExist = true;
								break;
							}
						}
					}
				}
			}
		}
		return IsExist;
	}

	// 継続特典が買えるかどうか.
	public long GetContinuedPurchasePodSaleFinishTime( CanipodType _CanipodType, bool _IsUseConnect = true ) {
		// Gives the saleFinishTime of the first status-1 non-base pot found in the master table,
		// or 0 when there is none or the master table is null, so 0 also means no such pot.
		List<UserWonderPot> UseUserWonderPotList = GetUserWonderpot( _CanipodType, _IsUseConnect );

		long SaleFinishTime = 0;
		Dictionary<int, MstWonderPot> mWonderPodData = GetMstWonderPodData();
		if( null != mWonderPodData ) {

			// Data検索.	
			foreach( var UserWonder in UseUserWonderPotList ) {
				if( 0 != UserWonder.potId ) { 					// 初期値じゃない、
					if( 1 == UserWonder.status ) {				// カテゴリーが1の時、

						MstWonderPot FindMstWonderPot = null;
						if( mWonderPodData.TryGetValue( UserWonder.potId, out FindMstWonderPot ) ) {
							if( FindMstWonderPot.isBasePot == 0) {		// Baseじゃないなら終了時間を取得.
								SaleFinishTime = UserWonder.saleFinishTime;
								break;
							}
						}
					}
				}
			}
		}
		return SaleFinishTime;
	}
	
	// 自分が持っている値を取得.
	public List<UserWonderPot> GetUserWonderpot( CanipodType _CanipodType, bool _IsUseConnect = true ) {
		List<UserWonderPot> GottenUserWonderPotList = new List<UserWonderPot>();

		// Only the upper bound is checked; an out-of-range type yields an empty list rather than
		// an exception.
		int PodTypeIndex = (int)_CanipodType;
		if( PodTypeIndex >= mCanipodInfoList.Count ) {	// 範囲外.
			return GottenUserWonderPotList;
		}
		
		// 契約した値がないと0を返す、
		List<UserWonderPot> UseUserWonderPotList = null;
		// The flag only selects GetLoginBonus or GetLoginBonusByNoRequest as the source; a null
		// result from either gives an empty list.
		if( _IsUseConnect ) {
			AllLoginBonusData LoginBonus = DataManager.GetLoginBonus();
			if( null != LoginBonus ) {
				UseUserWonderPotList = LoginBonus.userWonderPotList;
			}
		} else {
			AllLoginBonusData LoginBonus = DataManager.GetLoginBonusByNoRequest();
			if( null != LoginBonus ) {
				UseUserWonderPotList = LoginBonus.userWonderPotList;
			}
		}

		if( null == UseUserWonderPotList ) {
			return GottenUserWonderPotList;
		}

		int[] CanipodIdArray = mCanipodInfoList[PodTypeIndex].GetCanipodIdArray();
		
		// Output is grouped by the order of the type's id array, then by user list order, and
		// every matching entry is kept. Example: ids {1, 2} with user pots [2, 1, 5] give [1, 2].
		foreach( int CanipodId in CanipodIdArray ) {
			foreach( var UserWonderPot in UseUserWonderPotList ) {
				if( CanipodId == UserWonderPot.potId ) {
					GottenUserWonderPotList.Add( UserWonderPot );
				}
			}
		}

		return GottenUserWonderPotList;
	}

	// Canipodが使用可能かどうか.
	public bool CanUseCanipod() {
		// ログインボーナスのポッドがあったら使用可能.
		if( DataManager.GetLoginBonus().userWonderPotList.Count > 0 ) {
			// Counts pots of every type in the login bonus list, not only those of one
			// CanipodType.
			return true;
		}

		return false;
	}

	// Canipodスプライト名前取得処理
	public string GetPodSpriteName( CanipodType _CanipodType ) {
		string[] SpriteNameArray = { 
			"icon_canipod_pod",
			"icon_canipod_pod_new",
		};

		// Both name arrays hold one entry per type, indexed by the enum value.
		return SpriteNameArray[(int)_CanipodType];
	}

	// Canipod周りテクスチャ名前取得処理
	public string GetAddSpriteName( CanipodType _CanipodType ) {
		string[] SpriteNameArray = { 
			"icon_canipod_podtex",
			"icon_canipod_podtex_new",
		};

		return SpriteNameArray[(int)_CanipodType];
	}

	#endregion

	#region 内部クラス

	// ウンダーポッドをマスタから読み込む.
	private class MstWonderPodManager {
		private Dictionary<int, MstWonderPot> mMstWonderPotData;

		// Constructor
		public MstWonderPodManager() {
			// Starts with no table so nothing is fetched until the first read.
			InitMstWonderPotData();		// テーブルの初期化.
		}

		// 初期化処理.
		public void InitMstWonderPotData() {
			mMstWonderPotData = null;
		}

		public Dictionary<int, MstWonderPot> GetMstWonderPodData() {
			if( null == mMstWonderPotData ) {				// テーブル読み込み、
				// The fetched table is cached; if the fetch returns null the field stays null and
				// the next call tries again.
				mMstWonderPotData = CloneMstManager.GetInstance().GetWonderPot();
			}

			return mMstWonderPotData;
		}
	}
	#endregion
}
