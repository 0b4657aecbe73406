// Stand-in for NGUI's UIDragObject (drags a target with the touch); inert: no touch input here.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	public enum DragEffect
	{
		None,
	}

	public Transform target;
	public DragEffect dragEffect = DragEffect.None;
}
