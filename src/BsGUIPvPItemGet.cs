/*
 * Shows a PvP item-get notice: Initialize must run first to fetch the child window's Animation and
 * hide it, then Play fills its label and plays the animation.
 */
using UnityEngine;

/// <summary>
/// PvPアイテムゲットお知らせUI
/// </summary>
public class BsGUIPvPItemGet : ProjectBehaviour
{
	//=====================================================================
	// メンバ変数
	//=====================================================================

	// アイテムゲットアニメ用
	protected Animation		itemGetAnime		= null;	// アイテム取得時のアニメ

	//=====================================================================
	// メンバ関数
	//=====================================================================

	//==========================
	// ProjectBehaviourからの継承
	//==========================

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		itemGetAnime = transform.Find("ItemGetWindow").GetComponent<Animation>();
		itemGetAnime.playAutomatically = false;
		// The window stays hidden until Play, while the root object is made active.
		itemGetAnime.gameObject.SetActive(false);
		gameObject.SetActive(true);
	}	

	/// <summary>
	/// アイテムゲットのアニメを再生
	/// </summary>
	public void Play(string _InText)
	{
		// Play does nothing if Initialize has not run.
		if (itemGetAnime != null)
		{
			itemGetAnime.gameObject.SetActive(true);
			// The label is looked up again on every call.
			UILabel lb = ProjectUtil.findObj(itemGetAnime.transform,"txt_infomation").GetComponent<UILabel>();
			lb.text = _InText;
			itemGetAnime.Play();
		}
	}


	/// <summary>
	/// アクティブ変更
	/// </summary>
	public void SetActive(bool _IsActive)
	{
		// Toggles only the root, leaving the window's own active state alone.
		gameObject.SetActive(_IsActive);
	}
}
