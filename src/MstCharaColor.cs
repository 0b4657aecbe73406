using UnityEngine;


//	キャラ配色マスタ
public class MstCharaColor
{
	public int		charaId;		// キャラ名ID
	public int		colorType;		// 配色タイプ
	public string	colorName;		// 配色名
	public int		category;		// カテゴリタイプ
	public string	model;			// 差し替えモデル．カテゴリ 11=アクセ 21=斧 22=槍 23=弓 24=杖のみ
	public int		costItemId;		// モデル購入に必要なアイテムID, アイテム消費しないなら0
	public int		costItemNum;	// 上記アイテムの必要数
	public string	dispColor;		// 背景テーブル表示色
	public long		startTime;		// 開始日時
	public int		invalidFlg;		// 無効か
	public int		sortId;			// ソート用

	/// <summary>
	/// The raw startTime stays as sent by the server so it serialises back unchanged; callers that
	/// compare against ticks use this converted form.
	/// </summary>
	public long StartTime			{ get { return ProjectUtil.ConvertTimeToTicks( startTime ); } }
}
