/*
 * Holds the friend data fetched from the server and turns server protocol lists into
 * FriendUserData lists: friends, non-friend candidates and received friend offers. The request
 * methods send commands through NetworkManager and set responseStatus to 0 first;
 * SetFriendSearchUserData later sets it to 1 or 2. GetHelperList builds a random helper list once
 * from the friend and non-friend lists and caches it in helperDataList. The source lists should
 * therefore be filled before its first call, because later changes to them do not rebuild the
 * cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//起動時にサーバから取ってくるデータ
public class FriendAllData : BaseData {

	public List<FriendUserData> friendDataList;  //すでに友達のユーザたち
	/// <summary>
	/// Filled only by SetFriendAllData and read only by GetHelperList.
	/// </summary>
	private List<FriendUserData> noFriendDataList;  //友達申請してくるかもしれないユーザたち
	public List<FriendUserData> offerRecvUserDataList;  //友達申請を受けているがまだ承認していない申請者たち
	/// <summary>
	/// Null until GetHelperList first runs; after that the cached list is returned as is.
	/// </summary>
	public List<FriendUserData> helperDataList;

	/// <summary>
	/// Set to 0 by each request method, to 1 when a search found a user, and to 2 when it found
	/// none.
	/// </summary>
	public int responseStatus;
	public FriendUserData searchFriendUserData;

	/// <summary>
	/// 友達関係情報のセット
	/// </summary>
	/// <param name="protocolFriendList">friend list.</param>
	/// <returns>void</returns>
	public void SetFriendList(List<ProtocolFriendUserData> protocolFriendList) {
		// A null list leaves the current friend list in place rather than clearing it.
		if(protocolFriendList == null) {
			return;
		}

		//友達リストの設定
		List<FriendUserData> friendList = new List<FriendUserData>();
		foreach(ProtocolFriendUserData friendUserData in protocolFriendList) {
			FriendUserData dData = new FriendUserData(friendUserData, true);
			friendList.Add(dData);
		}
		// Replaces the whole list. An already built helperDataList is not rebuilt from it.
		this.friendDataList = friendList;
	}

	/// <summary>
	/// 友達申請関係情報のセット
	/// </summary>
	/// <param name="protocolFriendOfferList">friend list.</param>
	/// <returns>void</returns>
	public void SetFriendOfferList(List<ProtocolFriendUserData> protocolFriendOfferList) {
		if(protocolFriendOfferList == null) {
			return;
		}

		//友達リストの設定
		List<FriendUserData> friendList = new List<FriendUserData>();
		foreach(ProtocolFriendUserData userData in protocolFriendOfferList) {
			FriendUserData dData = new FriendUserData(userData, false);
			friendList.Add(dData);
		}
		this.offerRecvUserDataList = friendList;
	}

	/// <summary>
	/// 友達機能起動時の友達関係情報のセット
	/// </summary>
	/// <param name="friendStartResponse">response.</param>
	/// <returns>void</returns>
	public void SetFriendAllData(FriendStartResponse friendStartResponse) {
		//友達リストの設定
		List<FriendUserData> friendList = new List<FriendUserData>();
		// Unlike the other setters this has no null check, so all three lists in the response must
		// be non-null.
		foreach(ProtocolFriendUserData friendUserData in friendStartResponse.friendList) {
			FriendUserData dData = new FriendUserData(friendUserData, true);
			friendList.Add(dData);
		}
		this.friendDataList = friendList;

		//潜在的友達リストの設定
		List<FriendUserData> noFriendList = new List<FriendUserData>();
		foreach(ProtocolFriendUserData userData in friendStartResponse.noFriendPlayerList) {
			FriendUserData dData = new FriendUserData(userData, false);
			noFriendList.Add(dData);
		}
		this.noFriendDataList = noFriendList;

		//申請を受けている潜在的友達リストの設定
		List<FriendUserData> offerList = new List<FriendUserData>();
		foreach(ProtocolFriendUserData userData in friendStartResponse.recvOfferPlayerList) {
			FriendUserData dData = new FriendUserData(userData, false);
			offerList.Add(dData);
		}
		this.offerRecvUserDataList = offerList;
	}

	/// <summary>
	/// 友達機能の友達検索の友達情報のセット
	/// </summary>
	/// <param name="userData">user data.</param>
	/// <returns>void</returns>
	public void SetFriendSearchUserData(ProtocolFriendUserData userData) {
		if(userData != null) {
			this.searchFriendUserData = new FriendUserData(userData, true);
			this.responseStatus = 1;
		} else {
			this.responseStatus = 2;
		}
	}

	public FriendUserData GetFriendUserData(string friendId) {
		// Returns null when no friend matches. friendDataList must already be set, or the call
		// throws.
		return this.friendDataList.Find(item=>item.friendId == friendId);
	}

	public IList<FriendUserData> GetHelperList() {
		if(helperDataList == null) {
			//ヘルパーリストの生成
			helperDataList = new List<FriendUserData>();

			//オリボー中は候補に選ばない
			bool isNowTutorial = DataManager.IsNowTutorial();
			// During the tutorial no candidates are picked, so the list ends up holding only the
			// dummy entry.
			if(!isNowTutorial) {
				//最大ヘルパ数を読み込む
				AppConfig appConfig = DataManager.GetAppConfig();
				DateTime currentTime = TimeManager.Now;

				//友達優先で詰める
				if(friendDataList != null){
					var friendCandidateList = new List<FriendUserData>(friendDataList);

					//ポイントもちを優先して詰める
					var noPointList = new List<FriendUserData>();
					// Draws friends at random until the picks with and without points together
					// reach maxHelperFriendNum. For example, with a maximum of 3, finding two with
					// points and one without stops the loop, and the next loop moves the one
					// without points in, giving 3.
					while (friendCandidateList.Count > 0 && helperDataList.Count + noPointList.Count < appConfig.maxHelperFriendNum) {
						// The upper bound of Random.Range for ints is exclusive, so the index is
						// always valid.
						int random = UnityEngine.Random.Range(0, friendCandidateList.Count);
						var friend = friendCandidateList[random];
						if(isEnableFriendByModel(friend)){
							//設定した時間以上使用していない友達のデータを友達として取得する
							DateTime lastUseDate = new DateTime(friend.lastUseTime);
							TimeSpan diff = currentTime - lastUseDate;
							// For example, with helperReuseHour 12, a friend last used 5 hours ago
							// is skipped.
							if(diff.TotalHours >= appConfig.helperReuseHour) {
								if(friend.isPoint(currentTime)) {
									helperDataList.Add(friend);
								} else {
									noPointList.Add(friend);
								}
							}
						}

						//乱数用のデータリストから重複なく削除する
						friendCandidateList.RemoveAt(random);
					}
					
					//マックス数に届いていない場合ポイント無しを詰める
					while(noPointList.Count > 0 && helperDataList.Count < appConfig.maxHelperFriendNum) {
						// Friends without points fill the remaining slots in the order they were
						// drawn.
						helperDataList.Add(noPointList[0]);
						noPointList.RemoveAt(0);
					}
				}

				//潜在的友達のデータリストの作成
				if(noFriendDataList != null){
					var noFriendCandidateList = new List<FriendUserData>(noFriendDataList);
					//潜在的フレンドで詰める
					while(noFriendCandidateList.Count > 0 && helperDataList.Count < appConfig.maxHelperNum) {
						int random = UnityEngine.Random.Range(0, noFriendCandidateList.Count);
						var noFriend = noFriendCandidateList[random];
						if(isEnableFriendByModel(noFriend)){
							//設定した時間以上使用していない潜在的友達のデータを友達として取得する
							DateTime lastUseDate = new DateTime(noFriend.lastUseTime);
							TimeSpan diff = currentTime - lastUseDate;
							if(diff.TotalHours >= appConfig.helperReuseHour) {
								helperDataList.Add(noFriend);
							}
						}

						//乱数用のデータリストから重複なく削除する
						noFriendCandidateList.RemoveAt(random);
					}
				}
			}

			//データが0なら空のデータを修正する
			if(helperDataList.Count == 0) {
				// Guarantees at least one entry, so callers can read the first element.
				helperDataList.Add(FriendUserData.CreateDummyData());
			}
		}

		return helperDataList.AsReadOnly();
	}

	private static bool isEnableFriendByModel(FriendUserData fud){
		// A user counts as a usable helper only if their character id resolves to a CharBaseData
		// model.
		if(fud != null && fud.charaData != null){
			var baseData = ItemUtil.GetItemModel(fud.charaData.charaId) as CharBaseData;
			return baseData != null;
		}
		return false;
	}

	protected override int RequestData() {
		int reqId = NetworkManager.Request(new FriendStartCmd());
		return reqId;
	}
	protected override bool IsRequestDone(){
		return NetworkManager.IsDone(mReqId);
	}

	public int SetFriendOfferRequest(string friendId) {
		// Resetting to 0 before sending lets a caller polling responseStatus tell the new result
		// from the last one.
		this.responseStatus = 0;
		int reqId = NetworkManager.Request(new FriendOfferCmd(friendId));
		return reqId;
	}

	public int SetFriendOfferReplyRequest(string friendId, bool approval) {
		this.responseStatus = 0;
		int reqId = NetworkManager.Request(new FriendOfferReplyCmd(friendId, approval));
		return reqId;
	}

	public int SetFriendCancelRequest(string friendId) {
		this.responseStatus = 0;
		int reqId = NetworkManager.Request(new FriendCancelCmd(friendId));
		return reqId;
	}

	public int SetFriendSearchRequest(string friendId) {
		this.responseStatus = 0;
		// Cleared so that an earlier search result is not read while the new request is pending.
		this.searchFriendUserData = null;
		int reqId = NetworkManager.Request(new FriendSearchCmd(friendId));
		return reqId;
	}

	//---- 定数アクセス ----
	public int maxFriendNum {
		get {
			// Read from the app config on every access, not cached.
			return DataManager.GetAppConfig().maxFriendNum;
		}
	}
}
