/*
 * MonoBehaviour base whose subclasses must implement an explicit Initialize method.
 */
using UnityEngine;



/// <summary>
/// 全てのBehaviourの親になる
/// </summary>
public abstract class ProjectBehaviour : MonoBehaviour
{
	public abstract void Initialize();
}
