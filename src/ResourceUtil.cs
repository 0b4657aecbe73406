/*
 * Turns a PRICE_TYPE into its unit label by using the enum's numeric value as an index into
 * UNIT_LIST, and turns an integer back into a PRICE_TYPE by scanning the defined members.
 */
using System;

public class ResourceUtil
{
	// 文字列指定じゃなくて、これで見る
	private static readonly string[] UNIT_LIST =	// 単位
	{
		"",
		"個",
		"G",
		"枚",
		"P",
		"枚",
	};

	public static string GetUnit( PRICE_TYPE type )
	{
		string ret = UNIT_LIST[0];
		if( 0 > (int)type ) {	// 入力がおかしいのではじく
			return ret;
		}
		if( UNIT_LIST.Length <= (int)type ) {		// 入力がおかしくて、配列外参照してるのではじく
			return ret;
		}

		ret = UNIT_LIST[(int)type];					// 種類に見合った結果にする
		return ret;
	}

	public static PRICE_TYPE GetType( int intType ) {
		// An integer that matches no member returns NONE.
		PRICE_TYPE ret = PRICE_TYPE.NONE;
		
		// intTypeから見つける
		PRICE_TYPE[] types = (PRICE_TYPE[]) System.Enum.GetValues (typeof(PRICE_TYPE));
		foreach (PRICE_TYPE type in types) {
			if( (int)type == intType ) {
				ret = type;
				break;
			}
		}

		return ret;
	}
}
