/// <summary>
/// Pairs an item master id with the number held.
/// </summary>
public class ProtocolUserItem {

    public int itemId;          //アイテムマスタID
    public int num;             //所持数
	
	public ProtocolUserItem(){
	}
}
