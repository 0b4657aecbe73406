/// <summary>
/// Plain data record for a stamina item; beyond the common item fields it adds staminaVal and a
/// category.
/// </summary>
public class ProtocolItemStaminaData
{
    public int itemId;
    public string itemName;
    public string itemInfo;
    public int rarity;
    public int stackMax;
    public int itemFlag;
    public int salePrice;
    public int staminaVal;
    public int category;    // 1：通常スタミナ、2：防衛戦用スタミナ

    	
	public ProtocolItemStaminaData(){
	}	
}
