/*
 * Drives one recipe button in a scrolling list. The GameObject's name supplies both a list index
 * and a recipe id, and the recipe's banner texture loads as an asset bundle. Each frame the button
 * watches for that load to finish, then marks whether the user holds enough materials. It also
 * shifts and highlights itself while the scroll view's current index matches its own.
 */
using System;
using UnityEngine;

public class RecipeButton : MonoBehaviour
{
	private Type mTyp;
	private FitsScrollView mScr;
	private UITexture mTex;
	private string mBanner;
	private GameObject mEff;
	private GameObject mOk;
	private int mIdx = -1;

	void Awake()
	{
		mTyp = SceneManager.GetInstance().Scene.GetType();
		mScr = transform.parent.GetComponent<FitsScrollView>();
		mTex = ProjectUtil.GetComponentFromObj<UITexture>(transform, "Texture");
		if (mTex != null) {
			mTex.mainTexture = null;
		}
		// The recipe id is read from the fifth character on; a name such as 012_345 gives recipe
		// 345 here and index 12 below.
		ItemAcsRecipe data = DataManager.getItemCraftManager().GetRecipeData(int.Parse(name.Substring(4)));
		mBanner = (data == null) ? null : data.labelName;
		if (!string.IsNullOrEmpty(mBanner)) {
			AssetUtil.LoadAssetBundle("Textures/MikoCraft/MikoCraftBtn/" + mBanner, mTyp);
		}
		mEff = ProjectUtil.findObj(transform, "Eff_current").gameObject;
		mEff.SetActive(false);
		mOk = ProjectUtil.findObj(transform, "craft_ok").gameObject;
		mOk.SetActive(false);
		mIdx = int.Parse(name.Substring(0, 3));
	}

	void Update()
	{
		// The texture is only null until the bundle arrives, so this block and its material check
		// run once per button.
		if (mTex != null && mTex.mainTexture == null && !string.IsNullOrEmpty(mBanner) && AssetUtil.CheckAssetBundleLoaded(mBanner)) {
			mTex.mainTexture = AssetUtil.GetAssetBundle(mBanner) as Texture;
			// 作成に必要なアイテムチェック
			ItemAcsRecipe recipe = DataManager.getItemCraftManager().GetRecipeData(int.Parse(name.Substring(4)));
			if (recipe != null) {
				bool flag=true;
				// Putting flag in the loop condition stops the scan at the first material the user
				// lacks.
				for (int i=0; i<recipe.materialItemIdList.Length && flag; ++i) {
					// Ids of zero or below mark empty material slots and are skipped.
					if (recipe.materialItemIdList[i] <= 0) {
						continue;
					}
					ItemData item = DataManager.GetUserItem(recipe.materialItemIdList[i]);
					if (item == null || item.num < recipe.materialItemNumList[i]) {
						flag = false;
					}
				}
				mOk.SetActive(flag);
			}
		}
		if (mScr == null) {
			return;
		}
		bool active = mScr.CurrentIndex == mIdx;
		Vector3 pos = transform.localPosition;
		// The current button is nudged 20 units left; every other button returns to x 0.
		pos.x = active ? -20 : 0;
		transform.localPosition = pos;
		mEff.SetActive(active);
	}

	void OnDestroy()
	{
		if (mTex != null) {
			mTex.mainTexture = null;
			mTex = null;
		}
		if (!string.IsNullOrEmpty(mBanner)) {
			// Unloads with the same scene type that was passed when loading in Awake.
			AssetUtil.UnloadAssetBundle(mBanner, mTyp, true);
			mBanner = null;
		}
		mScr = null;
	}
}
