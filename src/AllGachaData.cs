/*
 * Holds the gacha lineup loaded from the server and the details of the latest draw. RequestData
 * sends the list request, and its response arrives in CbGachaActionResult, which rebuilds
 * mGachaDataList. mTutorialFlag is set through TutorialFlag and goes into both the list request
 * and the draw requests, so set it before either. SetGachaPlayRequest clears the stored result,
 * and SetLastGachaResult fills it from a draw response for GetLastGachaResult to read.
 */
using System;
using System.Collections.Generic;

// MstBank から抽象化したデータとして使用される
public class AllGachaData : BaseData
{
	// 通常のガチャデータリスト
	private List<GachaData> mGachaDataList = null;

	// 前回引いたガチャの結果詳細
	private GachaResultPack mLastGachaResult = null;

	// チュートリアル専用フラグ
	private bool mTutorialFlag = false;

	/// <summary>
	/// GetGachaDataList(true) returns only entries with this ID, and the default call returns all
	/// the others.
	/// </summary>
	private static readonly int ProveGachaID = 999999; 
	
	/// <summary>
	/// サーバーから受信したコールバック
	/// </summary>
	/// <param name="respons">Respons.</param>
	private void CbGachaActionResult(UserGachaInfoCmd.Response respons)
	{
		// データ更新
		var list = respons.info.infoList;
		mGachaDataList = new List<GachaData>();
		foreach (var item in list)
		{
			var mstGachaInfo = CloneMstManager.GetInstance().GetGachaInfo(item.id);
			// Entries with no master record in CloneMstManager are dropped, and the list is
			// rebuilt from scratch rather than merged.
			if (mstGachaInfo != null)
			{
				var gachaData = new GachaData(mstGachaInfo, item);
				mGachaDataList.Add(gachaData);
			}
		}
		
		// 表示順を出す為にソート
		mGachaDataList.Sort((GachaData a, GachaData b) =>
		{
			// Sorts by ascending sortIndex, e.g. 3 before 7; List.Sort is not stable, so entries
			// with equal indexes may change order.
			return a.sortIndex - b.sortIndex;
		});
	}

	/// <summary>
	/// データをリセットする
	/// </summary>
	public void ClearData()
	{
		// Only the flags are reset here; mGachaDataList and mLastGachaResult keep their contents.
		mInit = false;
		mReq = false;
		mTutorialFlag = false;
	}

	/// <summary>
	/// 返ってきたガチャ一覧情報を返す
	/// </summary>
	/// <returns>ガチャ一覧情報.</returns>
	public List<GachaData> GetGachaDataList(bool isProve = false)
	{
		// FindAll returns a new list in both branches. Before the first list response,
		// mGachaDataList is null and this call throws.
		if (isProve)
		{
			return mGachaDataList.FindAll((item) =>
				{
					return item.id == ProveGachaID;
				});
		}
		return mGachaDataList.FindAll((item) =>
	    	{
				return item.id != ProveGachaID;
	    	});

	}

	/// <summary>
	/// ガチャ実行をリクエスト
	/// </summary>
	/// <returns>通信リクエストID</returns>
	/// <param name="gachaId">ガチャID.</param>
	/// <param name="playTypeIndex">プレイタイプのインデックス.</param>
	

	public int SetGachaPlayRequest(int gachaId, int playTypeIndex, CbGachaActionResult cb)
	{
		// From here on, GetLastGachaResult returns null until SetLastGachaResult stores the new
		// response.
		mLastGachaResult = null;

		// リクエストを生成して返す
		UserGachaActionCmd Cmd = new UserGachaActionCmd(
			new UserGachaActionCmd.Request(){
				tutorialFlag = mTutorialFlag,
				gachaId = gachaId,
				playTypeIndex = playTypeIndex,
			},
			cb);

		return NetworkManager.Request(Cmd);
	}

	/// <summary>
	/// 前回引いたガチャの結果詳細を返す
	/// </summary>
	/// <returns>前回のガチャ結果データ.</returns>
	public GachaResultPack GetLastGachaResult()
	{
		return mLastGachaResult;
	}

	/// <summary>
	/// 前回引いたガチャの結果詳細を保存する
	/// </summary>
	public void SetLastGachaResult(UserGachaActionCmd.Response respons)
	{
		// レスポンスから詳細を保存
		mLastGachaResult = new GachaResultPack();
		mLastGachaResult.errorStatus = respons.errorStatus;
		mLastGachaResult.gachaResultList = respons.gachaResultList;
		mLastGachaResult.getBonusItemList = respons.getBonusItemList;
		mLastGachaResult.gotoPresentBox = respons.gotoPresentBox;
	}

	/// <summary>
	/// ステップアップガチャの場合、現在引けるガチャIDを返す
	/// </summary>
	/// <returns>ガチャID.</returns>
	/// <param name="gachaId">ガチャID.</param>
	public int SearchCurrentIDByStepup(int gachaId)
	{
		// E.g. the master record for ID 10 has stepupGachaId 500, and the loaded list holds ID 12
		// with 500, so 12 is returned. The input ID comes back unchanged if there is no master
		// record, stepupGachaId is 0, no list is loaded, or nothing matches.
		var mstGachaInfo = CloneMstManager.GetInstance().GetGachaInfo(gachaId);

		if (mstGachaInfo != null && mGachaDataList != null && mstGachaInfo.stepupGachaId != 0)
		{
			var foundGacha = mGachaDataList.Find((obj) =>{
				return mstGachaInfo.stepupGachaId == obj.stepupGachaId;
			});

			if (foundGacha != null)
			{
				return foundGacha.id;
			}
		}

		return gachaId;
	}

	/// <summary>
	/// リクエストを行う
	/// </summary>
	/// <returns>リクエストID.</returns>
	protected override int RequestData()
	{
		return NetworkManager.Request(new UserGachaInfoCmd(CbGachaActionResult, mTutorialFlag));
	}

	/// <summary>
	/// リクエストが完了しているか
	/// </summary>
	/// <returns>完了しているか否か.</returns>
	protected override bool IsRequestDone()
	{
		return NetworkManager.IsDone(mReqId);
	}

	/// <summary>
	/// ガチャの初期化時にチュートリアルフラグをセットする
	/// </summary>
	/// <value>チュートリアルフラグ.</value>
	public bool TutorialFlag
	{
		set
		{
			this.mTutorialFlag = value;
		}
	}
}
