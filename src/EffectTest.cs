/*
 * Test harness that attaches input, asset, data, object pool and scene managers to its own object
 * in Awake, then initializes them along with the model, motion, effect and sound managers, and
 * advances EffectManager once per frame.
 */
using UnityEngine;

public class EffectTest : MonoBehaviour {
	void Awake()
	{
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
		ModelManager.GetInstance().Initialize();
		MotionManager.GetInstance().Initialize();
		EffectManager.GetInstance().Initialize();
		SoundManager.GetInstance().Initialize();
		EffectManager.GetInstance().Initialize();
		EffectTestControl.DbgModelWindow();
	}

	// Update is called once per frame
	void Update () {
		EffectManager.ProjectUpdate();
	}
}
