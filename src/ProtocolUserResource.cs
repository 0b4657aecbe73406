/*
 * Holds a user's currencies and a list of CityMaterialData id and count pairs as received.
 */
using System.Collections.Generic;

public class CityMaterialData
{
    public int id;              //所持都市資源ID
    public int num;             //個数
    
    public CityMaterialData()
    {
    }
}

public class ProtocolUserResource {

	public int gold;					//所持ゴールド
	public int heroStoneFree;			//所持ヒーローストーン（フリー）
	public int heroStoneCharge;			//所持ヒーローストーン（チャージ）
	public int medal;					//所持勲章
	public int friendPoint;             //フレンドポイント
    /// <summary>
    /// Starts as an empty list, so it is non-null until it is replaced.
    /// </summary>
    public List<CityMaterialData> cityMaterial = new List<CityMaterialData>();

    public ProtocolUserResource()
    {
    }
}
