using UnityEngine;

public class GachaAuthNewComerTiming : ProjectBehaviour
{
	/// <summary>
	/// Reveal timings for the newcomer draw, set in the Inspector.
	/// </summary>
	[SerializeField]
	public float[] timing;

	public override void Initialize()
	{

	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
