/*
 * Drives a tutorial overlay: one setter writes the label text, another shows or hides the info
 * panel, and SetVisibleWindow toggles a single arrow object by index.
 */
using UnityEngine;

public class TutorialWindows : MonoBehaviour {

	[SerializeField]
	public UILabel	mTxtWindowInfo;

	[SerializeField]
	public GameObject[] mAroows;

	[SerializeField]
	public GameObject mInfowindow;

	public string TutorialWindow {
		set
		{
			this.mTxtWindowInfo.text = value;
		}
	}

	public void SetVisibleWindow(int no, bool flag)
	{
		this.mAroows[no].SetActive( flag );
	}

	public bool InfoWindowVisible
	{
		set {
			this.mInfowindow.SetActive(value);
		}
	}

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
	}

}
