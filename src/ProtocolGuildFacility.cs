/// <summary> ギルド施設情報 </summary>
public class ProtocolGuildFacility
{
	/// <summary> ギルド施設のマスタの ID</summary>
	public int facilityId;
	/// <summary> ギルド施設のレベル </summary>
	public int level;
	/// <summary> ギルド施設の現在経験値 </summary>
	public int exp;
}
