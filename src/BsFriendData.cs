/*
 * Plain holder for one friend entry: profile text, level, follow state, reward count, title IDs,
 * linked base and character data, and sort order.
 */
using UnityEngine;

public class BsFriendData
{
	public string friendId;                 //フレンドID
	public string userName;                 //ユーザー名
	public string comment;                  //ひとことコメント
	public int userLevel;                   //ユーザーのレベル
	public int followState;                 //フォローの状態
	public int rewardNum;                   //召喚石の個数

    public CharData charData;               //プレイヤーキャラクター
	public int frontNicknameId;             //前の称号
	public int backNicknameId;              //後ろの称号
	public int setNicknameId;               //セットする称号
	public int fromlastUpdateTime;          //最後に更新してからの時間

    public FriendUserData baseData;         //フレンドの基本データ
    public int sortNum;                     //ソートの優先順
    public string guildName;                //ギルドネーム
    public bool isEmpty;                    //そもそもデータが存在していない

    /// <summary>
    /// Strings start empty except guildName, which starts null, so code reading it may see either;
    /// userLevel starts at 1, every other number at 0, references null and isEmpty false.
    /// </summary>
    public BsFriendData()
    {
		friendId = string.Empty;
		userName = string.Empty;
		comment = string.Empty;
		userLevel = 1;
		followState = 0;
		rewardNum = 0;

        charData = null;
		frontNicknameId = 0;
		backNicknameId = 0;
		setNicknameId = 0;
		fromlastUpdateTime = 0;

        baseData = null;
        sortNum = 0;
        guildName = null;

        isEmpty = false;
    }
}
