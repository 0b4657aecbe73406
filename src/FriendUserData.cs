using System;

public class FriendUserData
{
	/// <summary>
	/// 名前.
	/// </summary>
	public string userName;

	/// <summary>
	/// レベル.
	/// </summary>
	public int userLevel;

	/// <summary>
	/// 前半ニックネームID.
	/// </summary>
	public int frontNicknameId;

	/// <summary>
	/// 後半ニックネームID.
	/// </summary>
	public int backNicknameId;

	/// <summary>
	/// 設定ニックネームID.
	/// </summary>
	public int setNicknameId;

	/// <summary>
	/// ひとこと.
	/// </summary>
	public string comment;

	/// <summary>
	/// フレンドID.
	/// </summary>
	public string friendId;

	/// <summary>
	/// フレンド上限.
	/// </summary>
	public int friendNum;

	/// <summary>
	/// 最終更新日時.
	/// </summary>
	public long lastUpdateTime;

	/// <summary>
	/// フレンド選択日時.
	/// </summary>
	public long lastUseTime;
	
	/// <summary>
	/// フレンド化した日時.
	/// </summary>
	public long beFriendTime;

	/// <summary>
	/// キャラデータ.
	/// </summary>
	public UserCharaData charaData;

	/// <summary>
	/// フレンドデータかどうか.
	/// </summary>
	public bool isFriend;

	/// <summary>
	/// 自身の総戦力.
	/// </summary>
	public long totalHeroPower;

	/// <summary>
	/// ギルド.
	/// </summary>
	public string guildName = string.Empty;
	
	/// <summary>
	/// ギルド総戦力データ.
	/// </summary>
	public GuildUserData guildData;

	/// <summary>
	/// ダミーデータかどうか.
	/// </summary>
	public bool isDummy;

	/// <summary>
	/// private コンストラクタ.
	/// </summary>
	private FriendUserData() {}

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="data">対象プロトコルデータ.</param>
	/// <param name="isFriend">フレンドかどうか.</param>
	public FriendUserData(ProtocolFriendUserData data, bool isFriend)
	{
		// Every field is copied from the protocol record, but guildData and isDummy are left at
		// their defaults.
		this.userName = data.userName;
		this.userLevel = data.userLevel;
		this.backNicknameId = data.backNicknameId;
		this.frontNicknameId = data.frontNicknameId;
		this.setNicknameId = data.setNicknameId;
		this.comment = data.comment;
		this.friendId = data.friendId;
		this.friendNum = data.friendNum;
		this.totalHeroPower = data.totalHeroPower;
		// Server times are turned into DateTime ticks, so these fields can be passed straight to
		// new DateTime.
		this.lastUpdateTime = ProjectUtil.ConvertTimeToTicks(data.lastUpdateTime);
		this.lastUseTime = ProjectUtil.ConvertTimeToTicks(data.lastUseTime);
		this.beFriendTime = ProjectUtil.ConvertTimeToTicks(data.beFriendTime);
		this.charaData = ProtocolUserCharaData.createUserCharaData(data.charaData);
		// This can overwrite the field's string.Empty default with whatever the protocol holds,
		// null included.
		this.guildName = data.guildName;
		this.isFriend = isFriend;
	}

	/// <summary>
	/// <see cref="ProtocolFriendUserData"/>使用時のコンストラクタオーバーロード.
	/// </summary>
	public FriendUserData(ProtocolFriendUserData data) : this(data, data.isFriend)
	{
		
	}

	/// <summary>
	/// <see cref="ProtocolRankingUserBaseInfo"/>使用時のコンストラクタオーバーロード.
	/// </summary>
	public FriendUserData(ProtocolRankingUserBaseInfo data, bool isFriend)
	{
		// Ranking entries carry no friend id, friend limit, hero power, use time or guild, so
		// those stay at their defaults.
		this.userName = data.nam;
		this.userLevel = data.lv;
		this.backNicknameId = data.bni;
		this.frontNicknameId = data.fni;
		this.setNicknameId = data.sni;
		this.comment = data.cmt;
		this.lastUpdateTime = ProjectUtil.ConvertTimeToTicks(data.lut);
		this.charaData = ProtocolUserCharaData.createUserCharaData(data.cha);
		this.isFriend = isFriend;
	}

	/// <summary>
	/// ダミーデータを作成.
	/// </summary>
	/// <returns>ダミーデータ.</returns>
	public static FriendUserData CreateDummyData()
	{
		// The private constructor skips the protocol copy, so every field the display reads has to
		// be set here.
		FriendUserData data = new FriendUserData();
		// An empty id together with isDummy lets callers tell this placeholder from a real player.
		data.friendId = string.Empty;
		data.userName = "アレン";
		data.userLevel = 5;
		data.setNicknameId = 50001;
		data.comment = "よろしくお願いします";
		data.lastUpdateTime = TimeManager.Now.Ticks;
		data.charaData = new UserCharaData();
		data.charaData.charaId = 233;
		data.charaData.level = 5;
		data.charaData.limitOverNum = 0;
		data.charaData.promoteNum = 0;
		// Six promotion slots, none of them filled.
		data.charaData.promoteItem = new bool[6];
		data.isDummy = true;

		return data;
	}

	/// <summary>
	/// ダミーのキャラを使って、フレンド表示をされるようにするデータを作成.
	/// </summary>
	/// <returns>生成したダミーのデータ.</returns>
	/// <param name="dummyChara">キャラを入れていないスロットを表示するダミーのキャラデータ.</param>
	public static FriendUserData CreateDummyDataWithDummyChara(UserCharaData dummyChara)
	{
		var myData = CreateDummyData();
		// Only the character is swapped, so the name, comment and dummy flag from CreateDummyData
		// still apply.
		myData.charaData = dummyChara;
		return myData;
	}

	/// <summary>
	/// 引数の日時をもとに、フレンドポイントを加算すべき日付になっているかどうかを算出する.
	/// </summary>
	/// <returns><c>true</c>, if point was ised, <c>false</c> otherwise.</returns>
	/// <param name="dt">Date.</param>
	public bool isPoint(DateTime dt)
	{
		var lastTime = new DateTime(lastUseTime);
		// A later year always counts; within one year only a later day of the year does. For
		// example, a last use on 31 Dec and dt on 1 Jan returns true, while the same day returns
		// false.
		return dt.Year > lastTime.Year ? true : dt.DayOfYear > lastTime.DayOfYear;
	}
}
