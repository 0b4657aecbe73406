/*
 * Model test harness. Awake adds a NetworkManager and initializes it at once, attaches time,
 * input, asset, data, pool and scene managers to this object, then initializes them together with
 * the effect, model, motion and sound managers. Each frame it advances effects, then models, then
 * motions.
 */
using UnityEngine;

public class ModelTest : MonoBehaviour {

	private string mDispStr = string.Empty;
	
	public ModelTest(string str){
		mDispStr = str;
	}
	
	void Awake()
	{
		NetworkManager nm = gameObject.AddComponent<NetworkManager>();
		nm.Initialize();
		gameObject.AddComponent<TimeManager>();
		gameObject.AddComponent<InputManager>();
		gameObject.AddComponent<AssetManager>();
		gameObject.AddComponent<DataManager>();
		gameObject.AddComponent<ObjectPoolManager>();
		gameObject.AddComponent<SceneManager>();

		AssetManager.GetInstance().Initialize();
		AssetManager.GetInstance().start();
		DataManager.GetInstance().Initialize();
		ObjectPoolManager.GetInstance().Initialize();
		SceneManager.GetInstance().Initialize();
		EffectManager.GetInstance().Initialize();
		ModelManager.GetInstance().Initialize();
		MotionManager.GetInstance().Initialize();
		SoundManager.GetInstance().Initialize();
		
		ModelTestControl.DbgModelWindow();
	}
	
	// Update is called once per frame
	void Update ()
	{
		EffectManager.ProjectUpdate();
		ModelManager.ProjectUpdate();
		MotionManager.ProjectUpdate();
	}
}
