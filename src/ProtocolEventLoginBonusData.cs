/// <summary>
/// One event login bonus entry in a LoginBonusCmd reply.
/// </summary>
public class ProtocolEventLoginBonusData
{
	/// <summary>イベントログインボーナスプレゼントID</summary>
	public int loginBonusEventId;
	
	/// <summary>イベントログインボーナスを格納しているmst配列のインデックス</summary>
	public int receiveIndex;
}
