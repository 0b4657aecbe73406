/*
 * Scene with empty initialize and update that always reports itself not live.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class SceneInit : AbstractScene {

	public SceneInit()
	{
		
	}

	public override void Initialize(){

	}

	public override void Update(){

	}

	public override bool IsLive(){
		return false;
	}


}
