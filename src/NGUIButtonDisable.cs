/*
 * Shows Mask whenever the sibling UIButton is missing or disabled, checked every frame. Awake
 * hides it first.
 */
using UnityEngine;

public class NGUIButtonDisable : ProjectBehaviour {

    public GameObject Mask;
    private UIButton mBtn;

    public override void Initialize()
    {
        
    }

    private void Update() {
        if (Mask != null) {
            Mask.SetActive(mBtn == null || !mBtn.isEnabled);
        }
    }

	private void Awake()
	{
		mBtn = GetComponent<UIButton>();
        if (Mask != null)
        {
            Mask.SetActive(false);
        }
	}
}
