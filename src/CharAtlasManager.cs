/*
 * Caches each character's card UIAtlas as a copied component on a single "CharAtlas" holder object
 * that Initialize creates, so Initialize must run first. GetCharAtlas loads the bundle on first
 * request, copies the atlas, caches it by id and destroys the loaded instance. DeleteCharAtlas
 * destroys the cached copy, or otherwise unloads the bundle if it is still loaded.
 */
using UnityEngine;

using System.Collections.Generic;

public class CharAtlasManager {

	//--------------------------------------------------------------------------
	//		キャラアトラス
	//--------------------------------------------------------------------------

	// アトラスの親オブジェクト
	private GameObject atlasObj = null;
	// アトラスリスト
	private Dictionary<int,UIAtlas> atlasList;

	//--------------------------------------------------------------------------
	//		アクセサ
	//--------------------------------------------------------------------------
	
	public void Initialize()
	{
		// キャラアトラスが入るオブジェクト
		atlasObj = AssetUtil.InstantiateEmptyGameObject(null);
		atlasObj.name = "CharAtlas";
		atlasList = new Dictionary<int, UIAtlas>();
	}
	
	public UIAtlas GetCharAtlas(int inCharId)
	{
		UIAtlas instance;
		if (atlasList.ContainsKey(inCharId))
		{
			instance = atlasList[inCharId];
		}
		else
		{
			// The id is padded to four digits; for example, id 7 gives "card_cb_0007".
			var name = "card_cb_" + inCharId.ToString ("D4");
			var obj = AssetUtil.InstantiateAssetBundle(name, null);
			if (obj == null) {
  				// A failed load returns null without adding a cache entry, so a later call tries
  				// again.
  				return null;
			}
			AssetUtil.UnloadAssetBundle("Card/CharBattle/" + name, SceneManager.GetInstance().Scene.GetType(), true);

			// 複製生成
			instance = ProjectUtil.CopyComponent(atlasObj, obj.GetComponent<UIAtlas>()) as UIAtlas;
			// The cache keeps the copy on the holder object, and the loaded instance is destroyed
			// below.
			atlasList.Add(inCharId, instance);
			// 読み込んだ後は消す
			AssetUtil.DestroyAssetBundle (obj);
		}
		return instance;
	}

	public void DeleteCharAtlas(int inCharId)
	{
		if (atlasList.ContainsKey(inCharId))
		{
			var atlas = atlasList[inCharId];
			atlasList.Remove(inCharId);
			// Only the copied component is destroyed; the holder object stays.
			UnityEngine.MonoBehaviour.Destroy(atlas);
		} else {
			var path = "Card/CharBattle/card_cb_" + inCharId.ToString("D4");

			// アトラスデータはもうアンロードされた可能性がある
			if (AssetUtil.CheckAssetBundleLoaded (path)) {
				AssetUtil.UnloadAssetBundle (path, SceneManager.GetInstance ().Scene.GetType(),true);
			}
		}
	}
	
}
