/// <summary>
/// Gacha settings; how price01 and price02 are read depends on their type fields.
/// </summary>
public class ProtocolGachaInfo
{
    public int gachaId;               // ガチャID
    public int kind;                  // 1：尻尾, 2：プリン, 3：贈り物(プリン消滅) 4: 祭りガチャ
    public int priceType01;           // 通算抽選回数での排出率算出用のタイプ, 1:プリンor尻尾, 2:ちまっこ祭り
    public int price01;               // 通算抽選回数での排出率算出用の値, 1回のタイプならマイナスで消費したジェム逆数, 2連のタイプなら抽選回数逆数
    public int priceType02;           // 確定演出抽選回数での排出率算出用のタイプ 1:レア以上, 2連目未確定演出, 3:天井
    public int price02;               // 確定演出抽選回数での排出率算出用の値, タイプによって意味が異なる、タイプがレア以上ならレア以上で確定演出までに必要な抽選回数, 2連目未確定演出ならそのまま2/100の値、天井ならその抽選回数

    public ProtocolGachaInfo()
    {
    }
}
