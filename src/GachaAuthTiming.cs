using UnityEngine;

public class GachaAuthTiming : ProjectBehaviour
{
	/// <summary>
	/// Reveal timings per rarity, set in the Inspector.
	/// </summary>
	[SerializeField]
	public float[] C;
	[SerializeField]
	public float[] UC;
	[SerializeField]
	public float[] R;
	[SerializeField]
	public float[] SR;
	[SerializeField]
	public float[] SSR;
	[SerializeField]
	public float[] Rebirth;

	/// <summary>
	/// Timings used when skipping the item reveal.
	/// </summary>
	[SerializeField]
	public float[] ItemSkipTiming;

	public override void Initialize() {
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
