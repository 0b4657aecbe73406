using AEAuth3;
using UnityEngine;
using Xunit;

public class AuthTests
{
	static AnimCurve Keys(params float[] timeValue)
	{
		AnimCurve c = new AnimCurve();
		for (int i = 0; i + 1 < timeValue.Length; i += 2)
			c.keys.Add(new AnimCurve.Key { time = timeValue[i], value = timeValue[i + 1] });
		return c;
	}

	// A cut-in made as CharBattleGUIManager makes its AE cut-ins (an NGUIAEImage object with an
	// AEAnimCutin), with the test's own composition: played frame by frame, the layer's opacity and
	// position follow its keys, and the cut-in stops itself at the composition's end.
	[Fact]
	public void AECutinPlaysTheLayerKeysAndEnds()
	{
		Engine.Fresh();
		Layer layer = new Layer { name = "Title" };
		layer.opacity = Keys(0, 0, 1, 1);
		layer.positionX = Keys(0, 0, 1, 60);
		layer.positionY = Keys(0, 10, 1, 40);
		layer.positionY.keys[0] = new AnimCurve.Key { time = 0, value = 10, hold = true };
		CompItem comp = new CompItem { name = "main", width = 200, height = 100, duration = 2, frameRate = 30 };
		comp.layers.Add(layer);
		SourceClip clip = ScriptableObject.CreateInstance<SourceClip>();
		clip.compositions.Add(comp);

		GameObject obj = new GameObject("Auth_Time30");
		NGUIAEImage ae = obj.AddComponent<NGUIAEImage>();
		ae.sourceClip = clip;
		ae.width = 200;
		ae.height = 100;
		ae.pivot = UIWidget.Pivot.TopLeft;
		ae.playLoop = false;
		AEAnimCutin cutin = obj.AddComponent<AEAnimCutin>();
		cutin.Initialize(obj, "", null);
		cutin.StartCutin();

		// The image plays a copy of the clip: its layer is looked up by name.
		Layer played = ae.GetLayer("Title");
		Assert.NotSame(layer, played);
		// Read each frame, as a layer constraint reads it.
		LayerTransform half = null;
		Assert.True(Engine.StepUntil(() => { cutin.ProjectUpdate(Time.deltaTime); half = ae.GetLayerTransform(played); return ae.playTime >= 0.499f; }, 30));
		Assert.Equal(0.5f, ae.playTime, 3);
		Assert.True(half.active);
		Assert.Equal(0.5f, half.opacity, 3);
		// Composition pixels (Y down) to the widget (Y up, pivot top-left); Y is held at its first key.
		Vector3 at = half.matrix.MultiplyPoint(Vector3.zero);
		Assert.Equal(30f, at.x, 3);
		Assert.Equal(-10f, at.y, 3);

		Assert.True(Engine.StepUntil(() => { cutin.ProjectUpdate(Time.deltaTime); return !cutin.IsPlaying; }, 60));
		Assert.False(obj.activeSelf);
		Assert.Equal(2f - 1f / 30f, ae.playTime, 3);
		LayerTransform end = ae.GetLayerTransform(played);
		Assert.Equal(1f, end.opacity, 3);
		at = end.matrix.MultiplyPoint(Vector3.zero);
		Assert.Equal(60f, at.x, 3);
		Assert.Equal(-40f, at.y, 3);
	}

	// The calls SceneAuth makes, one ProjectLateUpdate a frame. With the cut-scene's prefab loaded
	// (the stand-in's blank prefab given an Animation whose clip lasts 0.5 s) it plays 15 frames of
	// 1/30 s and finishes at its length; with no art it has length 0 and finishes on its first frame
	// instead of stalling.
	[Theory]
	[InlineData(true, 0.5f, 15)]
	[InlineData(false, 0f, 1)]
	public void AuthPlaysToItsLengthAndFinishes(bool art, float length, int frames)
	{
		Engine.Fresh();
		GameObject main = new GameObject("Main");
		main.AddComponent<AssetManager>();
		AssetManager.GetInstance().Initialize();
		GameObject scene = new GameObject("SceneAuth");
		AuthData data = new AuthData("AT@AT_TEST_0001_", new AuthCharaData[0]);
		if (art)
		{
			GameObject prefab = Resources.Load<GameObject>("Prefabs/CharBattle/Auth/" + data.Name);
			prefab.AddComponent<Animation>().clip = new AnimationClip { name = "auth", length = length };
			LoadedAsset.Put(prefab);
		}
		try
		{
			AuthManager.GetInstance().Initialize(scene.transform);
			AuthManager.AuthLoadReq(data.Name, 0, new SceneAuth());
			AuthManager.AuthInitialize(data, Vector3.zero, scene.transform);
		}
		finally
		{
			LoadedAsset.Remove(data.Name);
		}
		AuthManager.Play();
		Assert.True(AuthManager.IsPlaying());
		Assert.True(AuthManager.GetAuthCamera().gameObject.activeSelf);
		Assert.Equal(length, AuthManager.GetAuthLength());

		int played = 0;
		Assert.True(Engine.StepUntil(() => { if (AuthManager.IsFinished()) return true; AuthManager.ProjectLateUpdate(); played++; return false; }, 40));
		Assert.Equal(frames, played);
		Assert.Equal(length, AuthManager.GetAuthTime());
		Assert.Same(data, AuthManager.GetAuthData());

		AuthManager.AuthDestroy(true);
		Assert.Null(AuthManager.GetAuthData());
		Assert.False(AuthManager.GetAuthCamera().gameObject.activeSelf);
	}
}
