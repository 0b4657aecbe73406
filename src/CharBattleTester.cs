//----------------------------------------------
//	CharBattle
//----------------------------------------------

using UnityEngine;

public class CharBattleTester : AbstractSceneTester
{
	/// <summary>
	/// Builds a new SceneCharBattle on every call, so no scene instance is shared.
	/// </summary>
	public override AbstractScene GetScene()
	{
		return new SceneCharBattle();
	}
}
