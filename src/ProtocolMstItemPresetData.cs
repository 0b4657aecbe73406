/// <summary>
/// アイテムセットのマスタデータ保持
/// </summary>
public class ProtocolMstItemPresetData
{
	/// <summary> ID </summary>
	public int itemId;
	/// <summary> 名前 </summary>
	public string itemName;
	/// <summary> インフォ </summary>
	public string itemInfo;
	/// <summary> 含まれるアイテムID </summary>
	public int[] presetItemId;
	/// <summary> 含まれるアイテム個数 </summary>
	public int[] presetItemNum;
	/// <summary> アイコン名 </summary>
	public string iconName;
}
