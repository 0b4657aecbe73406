using System.Collections.Generic;

/// <summary>
/// チャプターグループのマスタデータ保持
/// </summary>
public class ProtocolMstChapterGroup
{
	/// <summary> グループID </summary>
	public int groupId;
	/// <summary> チャプターリスト </summary>
	public List<int> chapterList;
}
