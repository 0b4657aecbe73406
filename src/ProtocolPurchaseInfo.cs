/// <summary>
/// Per-product purchase record; HeroStoneData reads its purchase count and pot ID.
/// </summary>
public class ProtocolPurchaseInfo
{
    public int  productIdCommon;       // プロダクトID（共通通信）
    public int  purchaseCount;         // 購入回数
    public int  potId;                 // 錬金の壺ID
}
