/*
 * Flags this menu item as clicked and plays the click sound whenever it receives a click; nothing
 * here resets it.
 */
using UnityEngine;

public class SceneMenuItemBar : ProjectBehaviour {
	public bool isClick;

	private int mItemNo;
	public int ItemNo{
		get{return mItemNo;}
		set{mItemNo = value;}
	}

	public override void Initialize () {
	}
	
	void Start () {}
	
	void Update () {}

	void OnClick(){
		isClick = true;
		SoundManager.Play( "srb_se_click", false, null, false );
	}
}
