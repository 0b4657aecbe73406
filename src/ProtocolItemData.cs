/// <summary>
/// Item id and count pair, zero unless set through the two-argument constructor.
/// </summary>
public class ProtocolItemData{

	public int itemId;		//アイテムマスタID
	public int num;			//所持数
	
	public ProtocolItemData(){
	}
	
    public ProtocolItemData(int itemId, int num)
    {
        this.itemId = itemId;
        this.num = num;
    }
}
