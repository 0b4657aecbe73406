/*
 * Waits for any touch, calling IsEnd(true) when one arrives, and reports SceneHome as the scene
 * type to follow; Initialize does nothing.
 */
using UnityEngine;

public class SceneBattleResult : AbstractScene {
	public SceneBattleResult() {}
	
	//---------------------------------------------------
	// オーバーロード
	//---------------------------------------------------
	
	//初期化
	public override void Initialize()
	{
	
	}
	
	//更新
	public override void Update() {
		if (InputManager.GetAnyTouchDown()) IsEnd(true);
	}

	public override System.Type NextScene() {
		return typeof(SceneHome);
	}
}
