/*
 * GetKind scans every GACHA_KIND member and returns the one whose value equals the given integer.
 * It returns NONE when no member matches.
 */
using System;

public class GachaKind {
	// コンストラクタ
	public GachaKind() {}

	// static methods --------------------------------------------------
	// MstGachaInfoから値を取得.
	private static GACHA_KIND GetKind(int inKind)
	{
		var kind = GACHA_KIND.NONE;
		foreach( GACHA_KIND val in Enum.GetValues(typeof(GACHA_KIND)) )
		{
			if( inKind == (int)val )
			{
				kind = val;
				break;
			}
		}
		return kind;
	}
}
