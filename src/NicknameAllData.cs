/*
 * Holds the user's nickname list fetched from the server and decides whether a "new" badge should
 * show. ClearData resets the mInit and mReq flags inherited from BaseData and stores the flag that
 * RequestData later passes into UserNicknameListCmd. IsRequestDone polls that request by mReqId.
 * SetNicknameListData converts the protocol list into NicknameUserData entries. isDispNewBadge
 * searches those entries, and clearDispNewBadge resets them. Master data for an id is looked up in
 * CloneMstManager.
 */
using System.Collections.Generic;

/// <summary>
/// ニックネームデータクラス
/// </summary>
public class NicknameAllData : BaseData
{
	// 取得したユーザの称号リスト
	public List<NicknameUserData> stockNicknameDataList;

	// ブラウザ通信フラグ
	public bool isUpdateBrowserTime;

	/// <summary>
	/// クリア
	/// </summary>
	/// <param name="isUpdateBrowserTime"></param>
	public void ClearData(bool isUpdateBrowserTime)
	{
		mInit = false;
		mReq = false;
		// RequestData reads this flag, so it must be set here before the next request is built.
		this.isUpdateBrowserTime = isUpdateBrowserTime;
	}

	/// <summary>
	/// リクエスト
	/// </summary>
	/// <returns></returns>
	override protected int RequestData()
	{
		return NetworkManager.Request(new UserNicknameListCmd(isUpdateBrowserTime));
	}

	/// <summary>
	/// レスポンス
	/// </summary>
	/// <returns></returns>
	override protected bool IsRequestDone()
	{
		return NetworkManager.IsDone(mReqId);
	}

	/// <summary>
	/// リストセット
	/// </summary>
	/// <param name="list"></param>
	public void SetNicknameListData(List<ProtocolUserNicknameData> list)
	{
		// データ変換
		stockNicknameDataList = new List<NicknameUserData>();
		// A null or empty input still leaves an empty, non-null list, so isDispNewBadge then finds
		// nothing and returns false.
		if(list != null && list.Count > 0)
		{
			foreach(ProtocolUserNicknameData nicknameData in list)
			{
				stockNicknameDataList.Add(new NicknameUserData(nicknameData));
			}
		}
	}

	/// <summary>
	/// NewBadge表示フラグ取得
	/// </summary>
	public bool isDispNewBadge()
	{
		// チュートリアル未クリア時は表示しない
		if ((DataManager.GetUserData() != null) && (DataManager.GetUserData().TutorialNo < UserData.TutorialData.TD_CityOpen))
		{
			// This applies only when user data exists; if GetUserData returns null, the check
			// falls through to the list.
			return false;
		}

		if (stockNicknameDataList != null)
		{
			// newフラグがtrueである称号が一つでも見つかれば表示する
			return ((stockNicknameDataList.Find(item => item.isDispNew) != null) ? true : false);
		}

		// The list is null until SetNicknameListData has run, so no badge shows.
		return false;
	}

		/// <summary>
	/// 全てのnewフラグをfalseにする
	/// </summary>
	public void clearDispNewBadge()
	{
		if (stockNicknameDataList != null)
		{
			foreach(NicknameUserData data in stockNicknameDataList)
			{
				// This changes only the local entries; nothing is sent to the server here.
				data.isDispNew = false;
			}
		}
	}

	/// <summary>
	/// 称号設定リクエスト
	/// </summary>
	/// <param name="frontNicknameId"></param>
	/// <param name="backNicknameId"></param>
	/// <param name="setNicknameId"></param>
	/// <returns></returns>
	public int SetNicknameSetRequest(int frontNicknameId, int backNicknameId, int setNicknameId)
	{
		UserNicknameSettingCmd apo = new UserNicknameSettingCmd(frontNicknameId,
		                                                        backNicknameId,
		                                                        setNicknameId);
		// Returns the id from NetworkManager.Request, which can be passed to NetworkManager.IsDone
		// the way IsRequestDone does with mReqId.
		return (NetworkManager.Request(apo));
	}

	/// <summary>
	/// 称号IDからデータの取得
	/// </summary>
	/// <param name="nicknameId"></param>
	/// <returns></returns>
	public ProtocolMstNicknameData GetMstNicknameData(int nicknameId)
	{
		if(CloneMstManager.GetInstance().cloneMstData.mNicknameData != null)
		{
			ProtocolMstNicknameData data = CloneMstManager.GetInstance().cloneMstData.mNicknameData.getList().Find(item => (item.nicknameId == nicknameId));
			// An id missing from the master list yields an empty ProtocolMstNicknameData, while
			// null comes back only when mNicknameData is null, so callers must handle both.
			return (data != null ? data : new ProtocolMstNicknameData());
		}
		return null;
	}
}
