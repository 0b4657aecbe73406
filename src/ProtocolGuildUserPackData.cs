using System.Collections.Generic;

/// <summary>
/// Pairs a member's friend-side profile with their guild-side data; both field names are wire keys.
/// </summary>
public class ProtocolGuildUserPackData
{
	/// <summary> アクションタイプ</summary>
	public int actType;
	/// <summary> 基本データ</summary>
	public ProtocolFriendUserData baseData;
	/// <summary> ギルドユーザーデータ</summary>
	public ProtocolGuildUserData guildData;
}
	
/// <summary>
/// The short field names are wire keys and must stay exactly as the server sends them.
/// </summary>
public class ProtocolGuildUserData
{
	/// <summary> ギルドID</summary>
	public int gid;
	/// <summary> ギルド権限ロール</summary>
	public int role;
	/// <summary> メンバーレベル</summary>
	public int lv;
	/// <summary> 経験値</summary>
	public int exp;
	/// <summary> ギルド情報で表示するヒロインID</summary>
	public int heroT;
	/// <summary> ロビーで表示するヒロインID</summary>
	public int heroL;
	/// <summary> バフヒロインID</summary>
	public int heroB;
	/// <summary> 挨拶文</summary>
	public string cmt;
	/// <summary> ダミーフラグ</summary>
	public int dsm;
	/// <summary> 最終攻撃日時</summary>
	public long attd;
	/// <summary> 前回の最終攻撃日時</summary>
	public long attdP;
	/// <summary> ギルドタワーをクリアしたか</summary>
	public int twH;
	/// <summary>  daily complete chara data </summary>
	public ProtocolUserCharaData dcd;
	/// <summary>  イベントRaid内で表示するユーザーが特別演出キャラを保持しているか </summary>
	public int ifin;
	/// <summary>  Guild Trouble:次攻撃可能なスタート時間 </summary>
	public long tsi;
	/// <summary>  Guild Trouble:次攻撃可能なスタート時間 </summary>
	public long fsi;
	/// <summary> 未閲覧の救援要請の件数(常設ギルドイベント用) </summary>
	public int red;

}

/// <summary>
/// エリアユーザーデータ(自分)
/// </summary>
public class ProtocolGuildUserDataMine
{
	/// <summary>エリアユーザーデータ(全ユーザー共通)</summary>
	public ProtocolGuildUserData common;
	/// <summary>イベントレイド最終攻撃時間(倒した時刻)</summary>
	public long largt;
	/// <summary>イベント救援要請終了時刻</summary>
	public long ejt;
	/// <summary>イベント救援要請挑戦上限到達終了時刻</summary>
	public long ejtl;
	/// <summary> CAMPAIGN_TYPE_GUILD_CLOSED: 報酬の受け取り時刻 </summary>
	public long latp;
	/// <summary> 出撃可能な残数 </summary>
	public int tstam;
	/// <summary> 次に出撃可能になるミリ秒の時間 </summary>
	public long tstamT;
	/// <summary> ギルドトレーニング計画書がサムネイルトレーニングに適用中か </summary>
	public bool dtr;
	/// <summary> 救援 </summary>
	public int peh;
	/// <summary> 救援通知フラグ </summary>
	public bool pehf;
	/// <summary> 残挑戦回数 </summary>
	public int hctha;
	/// <summary> 施設</summary>
	public List<ProtocolGuildFacility> gfacList;
	/// <summary> ギルド円卓 </summary>
	public ProtocolGuildRoundTable roundTable;
	/// <summary> 施行日代行発令中か </summary>
	public int daw;
	/// <summary> ギルド厄災モード制圧画像削除済みか </summary>
	public bool idmc;
	/// <summary> [ギルド]厄災モード後日談モード発動中か </summary>
	public bool emc;
	/// <summary> ギルド厄災モード制圧報酬フラグ</summary>
	public int gmb;
	/// <summary> Guild Trouble:最大アドレナリン値 </summary>
	public int tfp;
}
