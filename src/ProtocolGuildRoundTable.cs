using System.Collections.Generic;

/// <summary> ギルド円卓情報 </summary>
public class ProtocolGuildRoundTable
{
	/// <summary> 報酬マスタ.id</summary>
	public int id;
	/// <summary> 完成済情報</summary>
	public List<List<string>> tableComplete;
}
