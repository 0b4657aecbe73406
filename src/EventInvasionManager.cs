/*
 * Holds client state for an invasion event in which the player fires cannon shots at a boss, and
 * keeps it in step with the server. SetServerData builds MasterData and the boss, cannon and
 * reload info from user event data. It has to run before any response arrives, because CallBackCmd
 * reads masterData.mstData. Each Request method sends an EventInvasionCmd with its own cmdType and
 * routes the reply to CallBackCmd. CallBackCmd rebuilds only the info objects that command changes
 * and then applies item changes. The nested classes derive display values, charge stock and damage
 * from the master row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/* 
 * イベント侵略制圧戦 用の管理クラス
 * 
 * 		侵略している個体を倒すようなイベント
 
  */
public class EventInvasionManager
{
	public MasterData masterData;				//! マスターデータ.
	public BossInfo bossInfo;					//! ボスの情報.
	public CannonInfo cannonInfo;				//! キャノンの情報.
	public ReloadInfo reloadInfo;				//! 敵リロードの情報.
	/// <summary>
	/// Set only by a cmdType 4 response and replaced on each one.
	/// </summary>
	public ShotCannonResult shotCannonResult;	//! 砲撃結果.

	//! リキャストリセット
	public void RequestResetCoolTime()
	{
		DataManager.AddUpdateId(
			NetworkManager.Request(
				new EventInvasionCmd(
					new EventInvasionCmd.Request
					{
						cmdType = 3
					},
					new EventInvasionCmd.CbResult(CallBackCmd)
				)
			)
		);
	}

	//! ボスレロード
	public void RequestReloadBoss(bool isStone)
	{
		DataManager.AddUpdateId(
			NetworkManager.Request(
				new EventInvasionCmd(
					new EventInvasionCmd.Request
					{
						cmdType = 1,
                        isStone = isStone
					},
					new EventInvasionCmd.CbResult(CallBackCmd)
				)
			)
		);
	}


	//! ライダーベルを使用（２倍以上のダメージを与える、自然タイミングではスポーンしない大型の侵略者を出現）
	public void RequestUseBell()
	{
		DataManager.AddUpdateId(
			NetworkManager.Request(
				new EventInvasionCmd(
					new EventInvasionCmd.Request
					{
						cmdType = 2,
					},
					new EventInvasionCmd.CbResult(CallBackCmd)
				)
			)
		);
	}

	//! 攻撃通信
	public void RequestShotCannon( int num1, int num2, int num3, ShotType shotType )
	{
		// bulletNum always gets exactly three entries, in the order num1, num2, num3. shotType is
		// sent as its enum number, NORMAL 1, CHARGE 2 or STRONG 3.
		EventInvasionCmd.Request req = new EventInvasionCmd.Request ();
		req.cmdType = 4;
		req.bulletNum = new List< int > ();
		req.bulletNum.Add (num1);
		req.bulletNum.Add (num2);
		req.bulletNum.Add (num3);
		req.shotType = (int)shotType;

		DataManager.AddUpdateId(
			NetworkManager.Request(
				new EventInvasionCmd( req, new EventInvasionCmd.CbResult( CallBackCmd ) )
			)
		);
	}

	//! 期間中一度限りのダイアログ表示割り込みを行った.
	public void RequestDispEscBossInfo()
	{
		DataManager.AddUpdateId(
			NetworkManager.Request(
				new EventInvasionCmd(
					new EventInvasionCmd.Request
					{
						cmdType = 5
					},
					new EventInvasionCmd.CbResult(CallBackCmd)
				)
			)
		);
	}

	//! 真エスケープボス状態更新.
	public void RequestUpdateEscBossInfo()
	{
		DataManager.AddUpdateId(
			NetworkManager.Request(
				new EventInvasionCmd(
					new EventInvasionCmd.Request
					{
						cmdType = 6
					},
					new EventInvasionCmd.CbResult(CallBackCmd)
				)
			)
		);
	}

	public void CallBackCmd( EventInvasionCmd.Response res )
	{

		// The response's cmdType picks what to rebuild. Types 2, 5 and 6 rebuild only the boss, 1
		// also the reload info, 3 only the cannon, and 4 the boss, the cannon and a new shot
		// result. Any other value rebuilds nothing. Every rebuild reads
		// res.userEventData.invasion.
		switch( res.cmdType )
		{
		case 2:
		case 5:
		case 6:
			bossInfo = new BossInfo(res.userEventData.invasion, masterData.mstData, res.escBossNextSignTime);
			break;
		case 1:
			bossInfo = new BossInfo (res.userEventData.invasion, masterData.mstData, res.escBossNextSignTime);
			reloadInfo = new ReloadInfo ( res.userEventData.invasion, masterData.mstData );
			break;

		case 3:
			cannonInfo = new CannonInfo (res.userEventData.invasion, masterData.mstData);
			break;

		case 4:
			bossInfo = new BossInfo (res.userEventData.invasion, masterData.mstData, res.escBossNextSignTime);
			cannonInfo = new CannonInfo (res.userEventData.invasion, masterData.mstData);
			shotCannonResult = new ShotCannonResult (res);
			break;
		}

		// Item changes are applied whatever the cmdType.
		DataManager.GetItemTable().SetUserItemList( res.changeUserItemDataList );

	}

    /**
     * 「GetUserEvent」から来たイベント侵略制圧戦のデータをセットする
     */
    public void SetServerData( int eventId, ProtocolUserInvasionEventData serverData ) {
        // Unlike the guild raid manager's first-response rule, this replaces masterData each time.
        // Boss info gets 0 for the next sign time, so escBossNextSign stays default until a
        // response supplies one.
        var mst = CloneMstManager.GetInstance().cloneMstData.mEventData.getList().Find(item => item.eventId == eventId);

        masterData = new MasterData(mst);
        bossInfo = new BossInfo(serverData, mst, 0);
        cannonInfo = new CannonInfo (serverData, mst);
        reloadInfo = new ReloadInfo ( serverData, mst );
    }

	//! 全体用 マスターデータクラス.
	public class MasterData
	{
		public DateTime firstHalfStartTime;		// 前半戦開始時間.
		public DateTime firstHalfEndTime;		// 前半戦終了時間.
		public DateTime lattertHalfStartTime;	// 後半戦開始時間.
		public DateTime lattertHalfEndTime;		// 後半戦終了時間.

		public ProtocolMstEvent	mstData;

		/// <summary>
		/// Static tables filled once by the static constructor. BulletItemID and BulletAttribute
		/// are parallel, so index i pairs a bullet item with its attribute, and calcCannonDamage
		/// reads the attribute by that index.
		/// </summary>
		public static readonly List<int>				BulletItemID;			//! バレットの戦車弾アイテムID.
		public static readonly List< CharController.ATTRIBUTE>	BulletAttribute;		//! バレットが持つ属性.
		public static readonly int						BellItemID;				//! ライダーベルのアイテムID.
		public static readonly int						CannonItemID;			//! スペシャルキャノンのアイテムID.
		public static readonly int						TicketItemID;			//! 進化チケットのアイテムID.

		//! バレットと属性の初期化.
		static MasterData() {
			BulletItemID = new List< int > ();
			BulletItemID.Add(22002);
			BulletItemID.Add(22003);
			BulletItemID.Add(22004);

			BulletAttribute = new List< CharController.ATTRIBUTE > ();
			BulletAttribute.Add( CharController.ATTRIBUTE.RED );
			BulletAttribute.Add( CharController.ATTRIBUTE.BLUE );
			BulletAttribute.Add( CharController.ATTRIBUTE.GREEN );

			// アイテムID.
			BellItemID   =22005;
			CannonItemID =22006;
			TicketItemID =22007;
		}

		//! マスターデータを基に、MasterDataを作成する.
		public MasterData( ProtocolMstEvent mst ) {
			mstData = mst;

			// 前後戦制限開始/終了時間.
			firstHalfStartTime = new DateTime( ProjectUtil.ConvertTimeToTicks(mst.startTime) );
			// The first half ends one time unit before halfPointTime and the second half starts at
			// it, so the ranges do not overlap. With halfPointTime 1000, the first half ends at
			// 999 and the second starts at 1000.
			firstHalfEndTime = new DateTime( ProjectUtil.ConvertTimeToTicks(mst.invBase.halfPointTime - 1) );

			lattertHalfStartTime = new DateTime( ProjectUtil.ConvertTimeToTicks(mst.invBase.halfPointTime) );
			lattertHalfEndTime = new DateTime( ProjectUtil.ConvertTimeToTicks(mst.endTime) );
		}
		
		/// <summary>
		/// Leaves mstData null, so every property below throws until mstData is set.
		/// </summary>
		public MasterData()
		{

		} 

		//! イベント名.
		public string eventName { get{ return mstData.eventName; } }
		//! タイトル画像名.
		public string titleImage { get{ return mstData.invBase.imageName; } }
		//! 即時リキャストリセットに消費するストーン数.
		public int coolTimeResetStone { get{ return mstData.invBase.stoneByReset; } }
		//! リキャスト秒数.
		public int coolTimeInterval { get{ return mstData.invBase.coolTimeInterval; } }
		//! 敵リロード 消費ストーン数加算数.
		public int bossReloadStone { get{ return mstData.invBase.stoneByReload; } }
		//! 敵リロード 最大保有ストック数.
		public int bossReloadMaxNum { get{ return mstData.invBase.maxStockReload; } }

		//! 砲撃種別から攻撃率算出.
		public float GetShotRatio(ShotType shotType)
		{
			switch(shotType) {
			case ShotType.CHARGE :
				// Turns a percentage bonus into a multiplier rounded to two decimals, half away
				// from zero. A rate of 25 gives 1.25 and a rate of 0 gives 1.0. NORMAL and INVALID
				// fall through to 1.0.
				return (float)Math.Round((100 + mstData.invBase.chargeShotDamageRate) / 100f,2,MidpointRounding.AwayFromZero);
			case ShotType.STRONG :
				return (float)Math.Round((100 + mstData.invBase.strongShotDamageRate) / 100f,2,MidpointRounding.AwayFromZero);
			}

			return 1.0f;
		}

		//! 砲撃演出Id抽選.
		public ShotEffect lotteryShotEffect()
		{
			ShotEffect shotEffect = new ShotEffect ();
			// Picks one index at random; integer Range excludes the upper bound, so the index runs
			// from 0 to Length-1. Image and texts are read at that same index, so the text arrays
			// need at least as many entries as shotEffectImageName. chargeText and strongText both
			// come from shotEffectTextB.
			var idx = UnityEngine.Random.Range (0,mstData.invBase.shotEffectImageName.Length);
			shotEffect.imageName = mstData.invBase.shotEffectImageName[ idx ];
			shotEffect.normalText = mstData.invBase.shotEffectTextA[ idx ];
			shotEffect.chargeText = mstData.invBase.shotEffectTextB[ idx ];
			shotEffect.strongText = mstData.invBase.shotEffectTextB[ idx ];

			return shotEffect;
		}

		//! チャージショットストック生成間隔.
		public int chargeShotInterval{ get{ return mstData.invBase.chargeShotInterval; } }

	}

	//! ボスの情報.クラス
	public class BossInfo
	{
		//! 真ボスの出現状態.
		public enum EscBossStatus {
			/// <summary>
			/// Server integers are cast straight to this enum, so member order fixes the numbers:
			/// INVALID 0, NOTHING 1, up to ANNIHILAE 7.
			/// </summary>
			INVALID = 0				// 無効.
			,NOTHING				// なにも起こっていない.
			,SIGN_ZERO 				// 兆候.
			,SIGN_SMALL 			// 兆候(小)
			,SIGN_MIDDLE			// 兆候（中)
			,SIGN_LARGE				// 兆候(大)
			,OCCURRENCE 			// 出現.
			,ANNIHILAE				// 消滅.
		};

		public int nowHp;										//! 残りHP
        public List<ItemData> rewardItemList;             //! ドロップアイテム一覧
		public int killNum;										//! 倒した数.
		public int killEscBossNum;								//! 真の撃破数.
		public int maxEscBossNum;								//! 真の必要殲滅数.

		public bool isDispFinishBossInfo;						//! 真のダイアログ表示済み.
		public EscBossStatus escBossStatus;						//! 真ボスの出現状態.
		/// <summary>
		/// Status at the start of the exchange. Compared with escBossStatus, it shows whether the
		/// status moved.
		/// </summary>
		public EscBossStatus oldEscBossStatus;					//! 通信開始時の真ボスの出現状態.
		public DateTime escBossNextSign;						//! 侵略者が出現する時間.

		ProtocolMstEvent				mstData;									//! マスター.
		ProtocolMstEventInvasionEnemy	enemyData;									//! 敵マスター.

		public BossInfo( ProtocolUserInvasionEventData user, ProtocolMstEvent mst, long escBossNextSign )
		{
			mstData = mst;
			// The current enemy is found by id in the master enemy list. If none matches,
			// enemyData is null and the drop loop throws. dropItemId and dropItemNum are parallel
			// arrays, and ids of 0 are skipped.
			enemyData = mst.invEnemyList.Find(item => item.enemyId == user.currentEnemyId);
            rewardItemList = new List<ItemData>();
            for (int i = 0; i < enemyData.dropItemId.Length; i++)
            {
                if (enemyData.dropItemId[i] != 0)
                {
                    rewardItemList.Add(new ItemData(enemyData.dropItemId[i], enemyData.dropItemNum[i]));
                }
            }

			nowHp = user.currentEnemyHp;
			killNum = user.killNum;
			killEscBossNum = user.escBossKillNum;
			maxEscBossNum = user.escBossMaxNum;
			isDispFinishBossInfo = user.finishDispEscBossInfo;
			oldEscBossStatus = (EscBossStatus)user.escBossStatusOld;
			escBossStatus = (EscBossStatus)user.escBossStatus;

			// 0 means no time was given, leaving escBossNextSign at default(DateTime).
			if( escBossNextSign != 0 ) {
				this.escBossNextSign = new DateTime( ProjectUtil.ConvertTimeToTicks( escBossNextSign ) );
			}
		}

		/// <summary>
		/// Leaves enemyData and mstData null, so the properties and damage calculation below throw
		/// until they are set.
		/// </summary>
		public BossInfo()
		{

		} 

		public int id { get{ return enemyData.enemyId; } }
		public int category { get{ return enemyData.category; } }
		public bool isEscapeCategory { get{ return enemyData.category == 5; } }
		public int maxHp { get{ return enemyData.maxHp; } }
		public CharController.ATTRIBUTE attribute { get{ return (CharController.ATTRIBUTE)enemyData.attribute; } }
		public string imageName { get{ return enemyData.imageName; } }
		public string bossName { get{ return enemyData.enemyName; } }
		public string bossFlavor { get{ return enemyData.enemyFlavor; } }
		public int dropTicketMinNum { get{ return enemyData.dropTicketMinNum; } }
		public int dropTicketMaxNum { get{ return enemyData.dropTicketMaxNum; } }
		public int rarity { get{ return enemyData.rarity; } }

		//! 真攻撃者あと残り撃破数.
		public int restEscBossNum { get{ return maxEscBossNum - killEscBossNum; } }
		//! 真攻撃者全体撃破完了.
		public bool isEscBossKill { get{ return killEscBossNum>=maxEscBossNum; } }

		//! inStateの演出を発生させるか (前の状態から発生を体感できるか).
		public bool IsDispEffectByHappenedSign( EscBossStatus inState )
		{
			// Only SIGN_ZERO and SIGN_MIDDLE have a condition: SIGN_ZERO needs the old state
			// NOTHING, and SIGN_MIDDLE needs SIGN_SMALL. Every other state returns true.
			bool flag = true;

			switch( inState )
			{
			case EscBossStatus.SIGN_ZERO:		flag = oldEscBossStatus == EscBossStatus.NOTHING; break;
			case EscBossStatus.SIGN_MIDDLE:		flag = oldEscBossStatus == EscBossStatus.SIGN_SMALL; break;
			}

			return flag;
		}

		//! 演出を発生させていない（かもしれない）状態だとtrue.
		public bool isChangeEscBossStatus { get{ return escBossStatus != oldEscBossStatus; } }

		//! ダメージ計算.
		public int calcCannonDamage( int idx ,ShotType shotType )
		{
			// Integer damage starts from the base value, and each bonus is applied as
			// damage*(100+rate)/100 with truncation. The attribute bonus applies when the bullet
			// at idx is RED against GREEN, GREEN against BLUE or BLUE against RED; idx must be 0
			// to 2. CHARGE and STRONG exclude each other, so at most two bonuses apply. Base 100
			// with attribute rate 50 and strong rate 20 gives 100, then 150, then 180. Base 99
			// with rate 50 gives 148 after truncation.
			var mst = mstData.invBase;
			var damage = mst.baseShotDamage;//マスターデータの初期ダメージ

			if(
				(
					MasterData.BulletAttribute[idx] == CharController.ATTRIBUTE.RED && attribute == CharController.ATTRIBUTE.GREEN
				) || (
					MasterData.BulletAttribute[idx] == CharController.ATTRIBUTE.GREEN && attribute == CharController.ATTRIBUTE.BLUE
				) || (
					MasterData.BulletAttribute[idx] == CharController.ATTRIBUTE.BLUE && attribute == CharController.ATTRIBUTE.RED
				)
			)
			{
				damage = damage * (100 + mst.attributeShotDamageRate ) / 100;
			}

			if( shotType == ShotType.STRONG )
			{
				damage = damage * ( 100 + mst.strongShotDamageRate ) / 100;
			}

			if( shotType == ShotType.CHARGE )
			{
				damage = damage * ( 100 + mst.chargeShotDamageRate ) / 100;
			}

			return damage;

		}

		//! 属性攻撃率取得.
		public int shotDamageRate { get{ return mstData.invBase.attributeShotDamageRate; } }

		//! 強力攻撃での攻撃率取得.
		public int shotDamageRateStrong { get{ return mstData.invBase.strongShotDamageRate; } }
	}

	//! バウンダリーキャノンの情報.
	public class CannonInfo
	{
		public DateTime recoverTime;				// リキャスト復帰までの時間.

		private int			calcChargeBaseNum;		// チャージ弾が貯まる際の計算ベースになるストック数.
		private long		calcChargeBaseTick;		// チャージ弾が貯まる際の計算ベースになるTick.
		private long		calcChargeIntervalTime;	// チャージ弾生成間隔時間（Tick).
		private int			calcChargeMaxStock;		// チャージ弾最大ストック数.
		
		public CannonInfo( ProtocolUserInvasionEventData user, ProtocolMstEvent mst )
		{
			// recoverTime is when shooting is allowed again. isShotEnable compares ticks with <=,
			// so the exact moment counts as enabled.
			recoverTime = new DateTime( ProjectUtil.ConvertTimeToTicks( user.shotEnableTime ) );

			calcChargeBaseNum = user.chargeBaseNum;
			calcChargeBaseTick = ProjectUtil.ConvertTimeToTicks( user.chargeBaseTime );
			// The interval in seconds is converted to DateTime ticks to match the other tick
			// values.
			calcChargeIntervalTime = mst.invBase.chargeShotInterval * TimeSpan.TicksPerSecond;
			calcChargeMaxStock = mst.invBase.chargeShotStockNum;
		}

		public CannonInfo()
		{

		}

		//! 引数のTickが稼働変状態ならtrue.
		public bool isShotEnable(DateTime now) { return recoverTime.Ticks <= now.Ticks; }

		//! チャージ弾の情報取得.
		public ChargeShotInfo GetChargeShotInfo( DateTime now )
		{


			// Stock grows by one per full interval since the base time and is capped at the master
			// maximum. With base stock 1, a 60 s interval and a maximum of 3, at 150 s past the
			// base: 1+2 gives 3. The 30 s remainder puts the next recovery 30 s ahead. The next
			// time is computed even when the stock is full.
			var stockNum = calcChargeBaseNum;

			// 経過時間分チャージ弾をストック.
			stockNum += (int)(( now.Ticks - calcChargeBaseTick ) / calcChargeIntervalTime);

			stockNum = Math.Min(stockNum, calcChargeMaxStock);

			// 次回増加時間の計算用.
			var nextTime = ( now.Ticks - calcChargeBaseTick ) % calcChargeIntervalTime ;


			return new ChargeShotInfo(stockNum, calcChargeMaxStock, new DateTime(now.Ticks + calcChargeIntervalTime - nextTime) );
		}

		//! チャージ弾情報.
		public class ChargeShotInfo {
			public int stackNum;
			public int stackMaxNum;
			public DateTime nextRecoveryTime;
			public ChargeShotInfo( int stackNum, int stackMaxNum, DateTime nextRecoveryTime) {
				this.stackNum = stackNum;
				this.stackMaxNum = stackMaxNum;
				this.nextRecoveryTime = nextRecoveryTime;
			}
			public ChargeShotInfo() {

			}
		}
	}

	//! 砲撃種類.
	public enum ShotType
	{
		/// <summary>
		/// RequestShotCannon sends the int value of this enum, so its members map to 0 to 3.
		/// </summary>
		INVALID = 0		// 無効.
		, NORMAL		// 通常.
		, CHARGE		// チャージ.
		, STRONG		// 強力.
	};

	//! 敵リロードの情報.
	public class ReloadInfo
	{
		private int			mUseNum;		// 使用回数.

		/// <summary>
		/// Day of the month when the count was received. It is -1 until the data constructor sets
		/// it.
		/// </summary>
		int setDay = -1;
		ProtocolMstEvent mstData;

		public ReloadInfo( ProtocolUserInvasionEventData user, ProtocolMstEvent mst )
		{
			mstData = mst;
			mUseNum = user.enemyReloadNum;

			// 他社とデータを共有出来ない為Now.Dayを参照.
			setDay = TimeManager.Now.Day; 
		}

		public ReloadInfo()
		{

		} 
		/// <summary>
		/// Returns the server count only when TimeManager.Now has the same day of the month as when
		/// the count was received. On any other day it returns the master's maximum reload stock,
		/// treating the count as refilled.
		/// </summary>
		public int useNum { get{ return setDay == TimeManager.Now.Day?mUseNum:mstData.invBase.maxStockReload; } }
	}

	//! 砲撃結果.
	public class ShotCannonResult
	{
		public enum BossStatus
		{
			INVALID = 0,	// 無効値.
			DEAD,			// 倒した.
			ALIVE,			// 生存中.
			ESCAPE			// エスケープ.
		};

		public BossStatus bossStatus;
		public int bossHp;
        public List<ItemData> rewardItemList;

		public ShotCannonResult( EventInvasionCmd.Response res )
		{

			// The server result integer is cast to BossStatus: 0 invalid, 1 dead, 2 alive, 3
			// escape. A null drop list gives an empty reward list.
			bossStatus = (BossStatus)res.enemyShotResult;
			bossHp = res.enemyHp;
            rewardItemList = new List<ItemData>();
            if (res.enemyDropItemList != null)
            {
                foreach (var enemyDropItem in res.enemyDropItemList)
                {
                    rewardItemList.Add(new ItemData(enemyDropItem.itemId, enemyDropItem.num));
                }
            }
		}

		public ShotCannonResult()
		{

		} 
	}

	/// <summary>
	/// シェルエフェクト情報.
	/// </summary>
	public class ShotEffect
	{
		/// <summary>
		/// Filled by MasterData.lotteryShotEffect, with one text for each shot type.
		/// </summary>
		public string imageName;
		public string normalText;
		public string chargeText;
		public string strongText;
	}
}
