using System.Collections.Generic;


/// <summary>
/// The short field names are wire keys and must match the server's JSON exactly.
/// </summary>
public class ProtocolGuildBaseData
{
	/// <summary> ギルドパブリックID </summary>
	public int pid;
	/// <summary> ギルド名 </summary>
	public string nam;
	/// <summary> 活動方針 </summary>
	public int actP;
	/// <summary> 参加承認ルール </summary>
	public int appR;
	/// <summary> ギルドの一言 </summary>
	public string cmt;
	/// <summary> エンブレム画像ID </summary>
	public int embId;
	/// <summary> ギルドレベル </summary>
	public int lv;
	/// <summary> メンバー人数 </summary>
	public int memNum;
	/// <summary> ギルドマスターのヒロインID </summary>
	public int mstHid;
	/// <summary> ギルドタワーのフロア達成数 </summary>
	public int towNum;
	/// <summary> ギルド所属固定ボーナス </summary>
	public int mf;
	/// <summary> ギルド施設情報 </summary>
	public List<ProtocolGuildFacility> gfacList;
	/// <summary> ギルドマスター名 </summary>
	public string mn;
	/// <summary> 総合戦力 </summary>
	public long herPow;
	/// <summary> 必要クエスト達成ポイント </summary>
	public int qrePoi;
	/// <summary> ギルド全体情報 </summary>
	public string inf = "";
}
