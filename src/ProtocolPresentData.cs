/*
 * Carries one present entry as received, with limit-over fields under short names;
 * UserPresentOneData builds its client form from it.
 */
using System.Collections.Generic;

public class ProtocolPresentData{

    public long insertTime;      // 挿入時間
    public long gaveTime;        // プレゼント日時
    public int itemId;          // アイテムId
    public int num;             // 最低保証数(limitOverNumはこっちが未達でlobに何か入っていても強制0になる)
	public string text;	         // プレゼントメッセージ
	public int lon;              // 限界突破報酬条件突破数(0は未達)
	public List<ProtocolItemData> lobl;		// 限界突破報酬(不達成や対象ではない場合はnullか空になる)
	public long pcdi; //フレンドポイント用のPvpCardDbId

    
	public ProtocolPresentData(){
	}
}
