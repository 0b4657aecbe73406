using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary> ギルドタワー開催情報 </summary>
public class ProtocolGuildTowerInfo
{
	/// <summary> 情報取得対象のタワーID </summary>
	public int towerId;
	/// <summary> フロア情報 </summary>
	public List<FloorInfo> floorInfo;
	/// <summary> 本日使用したメンバー一覧 </summary>
	public List<string> todayUseMemberList;
	/// <summary> ヘルプアイコン表示数 </summary>
	public int helpIconDispNum;
	
	/// <summary> フロア情報 </summary>
	public class FloorInfo
	{
		/// <summary> フロアの引数 </summary>
		public int h;
		/// <summary> 進行状況 </summary>
		public int qid;
		/// <summary> 挑戦数 </summary>
		public int mcn;
		/// <summary> 獲得ギルド出撃可能回数 </summary>
		public int gcn;
		/// <summary> 当日挑戦に使用したメンバー一覧 </summary>
		public List<string> amM;
		/// <summary> 表示するヘルプアイコン数 </summary>
		public int help;
		/// <summary> 当日敗北時に貢献ポイントを入れたメンバー一覧 </summary>
		public List<MemberParam> cpM;
		/// <summary> 達成時の獲得アーカイブ数 C</summary>
		public int arcC;
		/// <summary> 達成時の獲得アーカイブ数 UC</summary>
		public int arcUc;
		/// <summary> 達成時の獲得アーカイブ数 R</summary>
		public int arcR;
		/// <summary> 達成時の獲得アーカイブ数 SR</summary>
		public int arcSr;
		/// <summary> 達成時の獲得アーカイブ数 SSR</summary>
		public int arcSsr;
		/// <summary> ダメージトータル値</summary>
		public int dt;
		/// <summary> 獲得済みのギルド出撃可能回数 </summary>
		public int gfcn;
	}

	/// <summary> メンバー情報 </summary>
	public class MemberParam
	{
		/// <summary> 貢献ポイントを入れたユーザーのID </summary>
		public string fid;
		/// <summary> 入れた貢献ポイント </summary>
		public int p;
	}
}
