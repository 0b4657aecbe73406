using UnityEngine;

/// <summary>
/// 制御用のメソッドやデータを提供する
/// SceneModelやAbstractSceneを継承して使う
/// </summary>
public abstract class AbstractCtrlModel : ProjectBehaviour {

	/// <summary>
	/// Derived models release their own resources here.
	/// </summary>
	public abstract void Dest();
}
