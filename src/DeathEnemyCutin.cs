/*
 * Enemy death cutin. Before calling the base StartCutin with the character's Id, it swaps the AE
 * clip: hero types and BOSS_IMMORTAL use "CharBattle_Cutin_Collabo_Tettai", and all other types
 * use "CharBattle_Cutin_gekiha".
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////
/// NGUIAEImage敵死亡演出

public class DeathEnemyCutin : DeathCutin {

	///////////////////////////////////////////////////////////////////
	/// コンストラクタ
	
	/// <summary>規定のコンストラクタ</summary>
	public DeathEnemyCutin() {

	}


	///////////////////////////////////////////////////////////////////
	/// メンバ関数

	/// <summary>再生開始処理（SE再生含む）</summary>
	/// <param name="inChar">対象キャラクター</param>
	public void StartCutin(CharController inChar) {

		string assetName = (inChar.CharType.IsHeroType() || inChar.CharType == CharController.CHAR_TYPE.BOSS_IMMORTAL) ?
			"CharBattle_Cutin_Collabo_Tettai" : "CharBattle_Cutin_gekiha";

		var asset = AssetUtil.GetAssetBundle(assetName) as AEAuth3.SourceClip;
		// If the clip fails to load, the previously set clip stays.
		if (asset != null) {
			aeAnim.sourceClip = asset;
		}

		base.StartCutin(inChar.Id);
	}

}
