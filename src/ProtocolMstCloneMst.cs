/// <summary>
/// 複製マスタのリビジョン保持
/// </summary>
public class ProtocolMstCloneMst
{
	/// <summary> ID </summary>
	public int cloneMstId;
	/// <summary> リビジョン </summary>
	public int revision;
}
