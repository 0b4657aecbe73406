/*
 * A scene that, on Initialize, attaches a SoundTestControl to the scene manager's SceneParent and
 * forwards each Update to that control's ProjectUpdate.
 */
using UnityEngine;

public class SoundTest : AbstractScene {
	private SoundTestControl dbg;
	private string mDispStr = string.Empty;
	
	public SoundTest(string str){
		mDispStr = str;
	}
	
	public override void Initialize()
	{
		dbg = SceneManager.GetInstance().SceneParent.AddComponent<SoundTestControl>();
		dbg.Initialize();
	}
	
	public override void Update()
	{
		dbg.ProjectUpdate();
	}
}
