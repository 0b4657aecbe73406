using UnityEngine;

public class AE2NGUITest : MonoBehaviour {

	private AEAuth3.NGUIAEImage aeImage;

	// Use this for initialization
	void Start ()
	{
		aeImage = gameObject.GetComponent<AEAuth3.NGUIAEImage>();
	}

	// Update is called once per frame
	void Update ()
	{
		// Each click toggles the image. When it is turned on, playback is first rewound to the
		// play-in time.
		if(Input.GetMouseButtonDown(0))
		{
			if(!aeImage.enabled)
			{
				aeImage.playTime = aeImage.playInTime;
			}
			aeImage.enabled = !aeImage.enabled;
		}
	}
}
