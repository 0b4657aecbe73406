using UnityEngine;
using System.Collections.Generic;
using AEAuth3;

/// <summary>
/// 宝箱の演出を管理
/// </summary>
public class RewardTreasureBox : ProjectBehaviour
{

	/// <summary>
	/// 一個ずつのアイコン演出
	/// </summary>
	private class Icon
	{
		/// <summary>
		/// 演出
		/// </summary>
		public NGUIAEImage anim;
		
		/// <summary>
		/// 演出を開始するのに待つ時間
		/// </summary>
		public float wait;
	}

	/// <summary>
	/// レアリティ
	/// </summary>
	public enum RARELITY
	{
		C = 0,
		R,
		SR,
		SSR
	}

	/// <summary>
	/// 再生時間
	/// </summary>
	private static readonly float animTime = 1.5f;

	private static readonly string sourceClipPath = "CharBattle/GUI/SourceClip/CharBattle_Tresurebox_Get";

	List<Icon> iconList;
	UIGrid grid;
    
    public override void Initialize()
    {
		this.iconList = new List<Icon>();
		this.grid = base.gameObject.GetComponent<UIGrid>();
    }

    /// <summary>
    /// 宝箱を追加
    /// </summary>
    /// <param name="inItem"> 排出するアイテム </param>
    public void AddTreasureBox(int inItem) {
		if(inItem == ItemData.ITEM_ID_INVALID) { return; }
		// At most ten boxes are shown; any more are dropped quietly, as is an invalid item id.
		if(iconList.Count >= 10) { return; }
		// 一つ生成
		var icon = new Icon();
		// 待つ時間を設定
		icon.wait = animTime;
		var obj = AssetUtil.InstantiateAssetBundle("Icon_Tresurebox",null);
		obj.transform.SetParent(base.gameObject.transform, false);
		// Reposition runs after the box is added as a child, so the grid includes it in the
		// layout.
		grid.Reposition();
		icon.anim = obj.GetComponent<NGUIAEImage>();
		icon.anim.sourceClip = AssetUtil.GetAssetBundle(GetSourceClipRarelity(inItem, sourceClipPath)) as AEAuth3.SourceClip;
		icon.anim.Stop();
		var wg = obj.GetComponent<UIWidget>();
		// バグの原因になったので depth を可変にしておく
		wg.depth = wg.depth + iconList.Count;
		// リストに入れる
		iconList.Add(icon);
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void ProjectUpdate(float deltaTime) {
		foreach(Icon ic in iconList) {
			// The disabled animation marks a box still waiting. The wait is clamped at zero, and
			// Play is expected to enable the animation so it is not started again.
			if(!ic.anim.enabled) {
				ic.wait = Mathf.Max(0.0f, ic.wait - deltaTime);
				if(ic.wait <= 0.0f) {
					// 演出を開始
					ic.anim.Play();
				}
			}
		}
	}

	/// <summary>
	/// レアリティを返す
	/// </summary>
	/// <returns>The rarelity.</returns>
	/// <param name="inItem">In item.</param>
	public static RARELITY GetRarelity(int inItem)
	{

		// The rarity is read from the id range: 12000–12999 is R, 13000–13999 is SR, 14000–14999
		// is SSR, and any other id is C. Example: 13500 gives SR and the "_sr" clip.
		if(inItem >= 14000 && inItem < 15000){
			return RARELITY.SSR;
		}

		if(inItem >= 13000 && inItem < 14000){
			return RARELITY.SR;
		}

		if(inItem >= 12000 && inItem < 13000){
			return RARELITY.R;
		}
		return RARELITY.C;
	}
	
	/// <summary>
	/// アイテムから元となるソースクリップを取得
	/// </summary>
	/// <returns>The source clip path.</returns>
	/// <param name="inItem">In item.</param>
	public static string GetSourceClipRarelity(int inItem, string inBase){
		switch(GetRarelity(inItem)){
		case RARELITY.SSR:
			return inBase + "_ssr";
		case RARELITY.SR:
			return inBase + "_sr";
		case RARELITY.R:
			return inBase + "_r";
		default:
		// Any value not listed falls through to the common clip.
		case RARELITY.C:
			return inBase + "_c";
		}
	}
}
