/*
 * Caches the client state of a separate-type event and sends its grace, drink and place-choice
 * commands. SetServerData rebuilds grace info, the master view, the user's place index, today's
 * points and snapshot time, and per-place star counts from a server user record and the event
 * master matched by eventId. Every response goes through CallBackCmd, which records a GraceResult
 * only for grace commands before refreshing state and the item table. MasterData and GraceInfo
 * read the event master's tables: lotteryGraceEffect draws a random effect, and CalcGrace turns
 * bullet counts into a border index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 分離型イベントデータ管理。
/// </summary>
public class EventSeparateManager {

	// マスターデータ
	public MasterData masterData;

	// 御加護状態
	public GraceInfo graceInfo;

	// 御加護リクエスト結果
	public GraceResult graceResult;

	// ランク星数
	public List<int> starNow;

	// 所属
	public int belongIndex;

	// 御加護DPポイント
	public int gracePoint;

	// 今日の御加護DP
	public int gracePointToday;

	// 今日のスナップ
	public DateTime TodaySnap;

	/// <summary>
	/// マスターデータ。
	/// </summary>
	public class MasterData {
		// マスター
		ProtocolMstEvent mstData;
		// 地区場所
		public List<PlaceData> placeData;
		// 地区場所の星
		private readonly int MAX_STAR_NUM = 5;
		// 魂アイテムID
		public readonly static List<int> SoulItemID = new List<int>() { 22010, 22009 };
		// 御弾アイテムID
		public readonly static int GraceItemID = 22011;
		// 勇気の水アイテムID
		public readonly static int DrinkItemID = 22012;

		/// <summary>
		/// 初期化。
		/// </summary>
		/// <param name="mst">マスター</param>
		public MasterData(ProtocolMstEvent mst) {
			mstData = mst;
			placeData = mst.sepPlace;
		}

		public MasterData() {}

		/// <summary>
		/// タイトル画像。
		/// </summary>
		/// <value>タイトル画像</value>
		public string titleImage { get { return mstData.sepBase.imageName; } }

		public string titleImageAfter { get { return mstData.sepBase.imageNameAfter; } }

		/// <summary>
		/// 強化係数。
		/// </summary>
		/// <param name="isStrong">強気</param>
		/// <returns>強気<c>true</c>の場合、 倍率。<c>false</c> 1</returns>
		public float GetShotRatio(bool isStrong) {
			if (isStrong) {
				// For example, strongRatio 25 gives (100 + 25) / 100 = 1.25; the result is rounded
				// to two decimals, with halves rounded away from zero.
				return (float)System.Math.Round(((100 + mstData.sepBase.strongRatio) / 100f), 2, MidpointRounding.AwayFromZero);
			}
			return 1f;
		}
		/// <summary>
		/// 御加護効果の抽選。
		/// </summary>
		/// <param name="belongIndex">Belong index.</param>
		public GraceEffect lotteryGraceEffect(int belongIndex, int border) {
			GraceEffect effect = new GraceEffect();

			int placeMax = 0;

			// 地区の決定
			// groupIdテーブルの最大値をとる
			for (int cnt=0; cnt < mstData.sepBase.effectGroupId.Length; cnt++) {
				// Counts the leading nonzero group ids: for {7, 8, 0, 9}, placeMax is 2, and ids
				// after the first zero are never reached.
				if (mstData.sepBase.effectGroupId [cnt] == 0) {
					break;
				}
				placeMax = cnt + 1;
			}

			// Unity's int Range excludes its upper bound, so placeIndex runs from 0 to placeMax -
			// 1.
			int placeIndex = UnityEngine.Random.Range (0, placeMax);

			// 地区と効果Borderから参照するgroupIdを決定
			int groupId = mstData.sepBase.effectGroupId [placeIndex];

			// belongIndex must be a valid index into placeData; when nothing matches, the effect
			// keeps its empty strings.
			ProtocolMstEventSeparateEffect sepEffect
				= mstData.sepEffect.Find (
					item => item.groupId == groupId
						&& item.placeId == this.placeData[belongIndex].placeId
				);

			if (sepEffect != null) {
				effect.imageName = sepEffect.effectImage;
				effect.normalText = sepEffect.effectText [0];
				// effectText needs at least two entries: the first is the normal text and the
				// second the strong text.
				effect.strongText = sepEffect.effectText [1];
			}

			return effect;
		}

		public int starMax {
			get {
				return MAX_STAR_NUM;
			}
		}

		/// <summary>
		/// プロローグクエストID
		/// </summary>
		/// <value>プロローグクエストID</value>
		public int prologueQuestId { get { return mstData.sepBase.prologueQuestId; } }

		public List<int> borderList { get { return mstData.sepBase.effectBorder; } }

		public int strongBorder { get { return mstData.sepBase.strongEffectBorderIndex; } }

		public CommonEffect GetEventResultEffect(int belongIndex) {
			// Same match as lotteryGraceEffect, but with the fixed result group id instead of a
			// random draw; it returns empty strings when nothing matches.
			CommonEffect effect = new CommonEffect();

			// リザルトのグループIDと地区から参照するgroupIdを決定
			ProtocolMstEventSeparateEffect sepEffect
				= mstData.sepEffect.Find (
					item => item.groupId == mstData.sepBase.resultEffectGroupId
			             && item.placeId == this.placeData [belongIndex].placeId
				);

			if (sepEffect != null) {
				effect.imageName = sepEffect.effectImage;
				effect.text = sepEffect.effectText [0];
			}

			return effect;
		}
	}

	/// <summary>
	/// 御加護情報。
	/// </summary>
	public class GraceInfo {
		// 効果ランク
		public int rank;
		// 御加護率
		public int graceRatio;
		// マスター
		private ProtocolMstEvent mstData;
		// 画像名称
		public string graceTex = string.Empty;
		// テキスト
		public string graceText = string.Empty;

		/// <summary>
		/// 初期化。
		/// </summary>
		public GraceInfo() {}
		/// <summary>
		/// 初期化。
		/// </summary>
		/// <param name="data">御加護ユーザデータ</param>
		/// <param name="mst">マスター</param>
		public GraceInfo(ProtocolUserSeparateEventData data, ProtocolMstEvent mst) {
			mstData = mst;
			graceRatio = data.graceRatio;
			rank = data.graceRank;

			// The match uses the user's group and place ids; a null image or text keeps the
			// empty-string default, so neither field is ever null.
			ProtocolMstEventSeparateEffect sepEffect = mst.sepEffect.Find (
				item => item.groupId == data.graceEffectGropuId && item.placeId == data.placeId
			);
			if (sepEffect != null) {
				if (sepEffect.effectImage != null) {
					this.graceTex = sepEffect.effectImage;
				}
				if (sepEffect.effectText [0] != null) {
					this.graceText = sepEffect.effectText [0];
				}
			}
		}

		/// <summary>
		/// 御加護効果を算出する。
		/// </summary>
		/// <returns>御加護効果</returns>
		/// <param name="num1">銃弾数(20mm)</param>
		/// <param name="num2">銃弾数(30mm)</param>
		/// <param name="totalPoint">合計DP</param>
		public int CalcGrace(int num1, int num2, bool isStrong, bool isRatio, out int totalPoint) {
			// For example, with gracePont {10, 20}, num1 3 and num2 2, the base is 30 + 40 = 70;
			// graceRatio 50 adds 35 for 105; strongRatio 20 adds 21 for 126. With borders {50,
			// 100, 150}, 150 is the first border above 126, so 2 is returned. Passing every border
			// returns Count, here 3, and integer division truncates each bonus.
			totalPoint = 0;

			// 発射弾数の計算
			totalPoint += num1 * mstData.sepBase.gracePont [0];
			totalPoint += num2 * mstData.sepBase.gracePont [1];

			// 御加護割合
			if (isRatio) {
				totalPoint += totalPoint * graceRatio / 100;
			}

			// 強気倍率
			if (isStrong) {
				totalPoint += totalPoint * mstData.sepBase.strongRatio / 100;
			}

			// Borders are checked in list order, so they must ascend for the returned index to
			// mean a rank.
			for (int cnt = 0; cnt < mstData.sepBase.effectBorder.Count; cnt++) {
				if (totalPoint < mstData.sepBase.effectBorder [cnt]) {
					// Borderの手前
					return cnt;
				}
			}
		
			return mstData.sepBase.effectBorder.Count; 
		}
	}

	/// <summary>
	/// 御加護結果。
	/// </summary>
	public class GraceResult {
		// 効果
		public bool getReward;
		// 御加護DPポイント
		public int getEventPoint;

		/// <summary>
		/// 初期化。
		/// </summary>
		public GraceResult() {}
		/// <summary>
		/// 初期化。
		/// </summary>
		/// <param name="gr">獲得効果</param>
		/// <param name="gep">獲得御加護DP</param>
		public GraceResult(bool gr, int gep) {
			getReward = gr;
			getEventPoint = gep;
		}
	}

	/// <summary>
	/// 御加護演出情報。
	/// </summary>
	public class GraceEffect {
		public string imageName = string.Empty;
		public string normalText = string.Empty;
		public string strongText = string.Empty;

		/// <summary>
		/// 初期化。
		/// </summary>
		public GraceEffect() {}
	}

	public class CommonEffect {
		public string imageName = string.Empty;
		public string text = string.Empty;

		/// <summary>
		/// 初期化。
		/// </summary>
		public CommonEffect() {}
	}

	public class PlaceData {
		public int placeId;
		public int epilogueQuestId;
		public string placeName = string.Empty;
		public string imageName = string.Empty;
		public string imageName2 = string.Empty;

		/// <summary>
		/// 初期化。
		/// </summary>
		public PlaceData() {}
	}

	/// <summary>
	/// 消費銃弾数補充リクエスト。
	/// </summary>
	public void RequestUseDrink() {
		// Sends only the command type; the response is handled by CallBackCmd.
		DataManager.AddUpdateId (NetworkManager.Request (new EventSeparateCmd (new EventSeparateCmd.Request {
			cmdType = 2
		}, new EventSeparateCmd.CbResult (CallBackCmd))));
	}

	/// <summary>
	///祈りの押し直しリクエスト。
	/// </summary>
	/// <param name="num1">銃弾数(20mm)</param>
	/// <param name="num2">銃弾数(30mm)</param>
	public void RequestGrace(int num1, int num2, int rank, bool isStrong) {
		EventSeparateCmd.Request request = new EventSeparateCmd.Request ();
		request.cmdType = 1;
		// The 20mm count goes first and the 30mm count second, the same order CalcGrace pairs with
		// gracePont[0] and gracePont[1].
		request.bulletNum = new List<int> () {num1, num2};
		request.graceRank = rank;
		request.useStrong = isStrong;
	
		DataManager.AddUpdateId (NetworkManager.Request (new EventSeparateCmd (request, new EventSeparateCmd.CbResult (CallBackCmd))));
	}

	/// <summary>
	///地区受付リクエスト。
	/// </summary>
	/// <param name="belongIndex">地区インデックス</param>
	public void RequestChoicePlace(int belongIndex) {
		EventSeparateCmd.Request request = new EventSeparateCmd.Request ();
		request.cmdType = 3;
		// An out-of-range index still sends the request, with placeId left unset.
		if (0 <= belongIndex && belongIndex < this.masterData.placeData.Count) {
			request.placeId = this.masterData.placeData [belongIndex].placeId;
		}

		DataManager.AddUpdateId (NetworkManager.Request (new EventSeparateCmd (request, new EventSeparateCmd.CbResult (CallBackCmd))));
	}

	public void CallBackCmd(EventSeparateCmd.Response res) 
	{
		// 御加護結果取得.
		switch (res.cmdType) {
		case (int)EventSeparateCmd.CMD_TYPE.GRACE:
			graceResult = new GraceResult (res.getReward, res.getEventPoint);
			break;
		case (int)EventSeparateCmd.CMD_TYPE.USE_DRINK:
			break;
		case (int)EventSeparateCmd.CMD_TYPE.CHOICE_BELONG:
			break;
		}

		// This runs for every command type, so each response replaces all cached state.
		SetServerData(res.userEventData.eventId, res.userEventData.eventPoint, res.userEventData.separate);

		// 使用アイテム更新
		DataManager.GetItemTable().SetUserItemList (res.changeUserItemDataList);
	}

	/// <summary>
	/// サーバーから受信したデータをまとめる.
	/// </summary>
	public void SetServerData(int eventId, int eventPoint, ProtocolUserSeparateEventData separateData)
	{
		// When no master has this eventId, mstData is null and the GraceInfo constructor throws on
		// mst.sepEffect.
		ProtocolMstEvent mstData = CloneMstManager.GetInstance().cloneMstData.mEventData.getList ().Find (item => item.eventId == eventId);
		// 御加護情報の取得
		graceInfo = new GraceInfo(separateData, mstData);
		// 御加護ポイント
		gracePoint = eventPoint;
		// マスターデータ
		masterData = new MasterData(mstData);
		// 所属地区の取得
		belongIndex = masterData.placeData.FindIndex(item => item.placeId == separateData.placeId);
		// 今日の御加護
		gracePointToday = separateData.eventPointToday;
		// belongIndex, set just above, is -1 when the user's place id is not in placeData.
		TodaySnap = new DateTime(ProjectUtil.ConvertTimeToTicks(separateData.todaySnap));
		// 更新前の地区星数を取得
		starNow = new List<int>();
		// starNow follows placeData order with one entry per place, and a place missing from
		// placeStar counts as 1 star.
		for (int cnt = 0; cnt < this.masterData.placeData.Count; cnt++ ) {
			ProtocolUserSeparatePlace place = separateData.placeStar.Find (
				item => item.id == this.masterData.placeData[cnt].placeId
			);
			starNow.Add ( (place != null) ? place.startNum : 1 );
		}
	}
}
