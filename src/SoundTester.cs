/*
 * Gives the scene tester a sound test scene with a fixed title.
 */
using UnityEngine;

public class SoundTester : AbstractSceneTester
{
	public override AbstractScene GetScene()
	{
		return new SoundTest("サウンドのテストモード");
	}
}
