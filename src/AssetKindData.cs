/*
 * Base for per-kind wrappers around an asset GameObject: Initialize collects and initializes the
 * AbstractCtrlModel components under Obj, Dest tears them down, and ProjectUpdate is an empty
 * per-frame hook for subclasses; SelectKind maps an asset name to an AssetKind by prefix.
 */
using UnityEngine;
using System;

/// <summary>
/// 種別毎データ管理.
/// </summary>
public abstract class AssetKindData
{
    // プレハブの先頭文字
    public static String PREFIX_EFFECT   = "Ef_";
    public static String PREFIX_STAGE    = "st_";
    public static String PREFIX_CHARA    = "ch_";

	public GameObject Obj { get; set; }

	public AssetKind Kind { get; set; }

	AbstractCtrlModel[] ctrlModelList;

    public AssetKindData() {
	}

	public AssetKindData(GameObject obj)
    {
		Obj = obj;
	}

    /// <summary>
    /// 初期化。
    /// </summary>
	public virtual void Initialize()
	{
		// Obj must be assigned before this call; the search covers Obj itself and its children.
		ctrlModelList = Obj.GetComponentsInChildren<AbstractCtrlModel> ();
		if (ctrlModelList != null) {
			foreach(AbstractCtrlModel ctrl in ctrlModelList) {
				ctrl.Initialize();
			}
		}
    }

    /// <summary>
    /// 消去時。
    /// </summary>
	public virtual void Dest()
	{
		if (ctrlModelList != null) {
			foreach(AbstractCtrlModel ctrl in ctrlModelList) {
				ctrl.Dest();
			}
		}
		// Dropping the list means a repeated Dest calls no controller again.
		ctrlModelList = null;
    }

    /// <summary>
    /// アセットごとの個別Update。
    /// </summary>
	public virtual void ProjectUpdate(float deltaTime)
	{
    }

    /// <summary>
    /// アセット名称から 種別を判定
    /// </summary>
    public static AssetKind SelectKind(string assetName)
    {
        AssetKind resKind = AssetKind.DEFAULT;

        if (assetName == null)
        {
            return resKind;
        }

        // The match is case-sensitive: "Ef_fire" gives EFFECT, "ch_hero" gives CHARA, and null or
        // any other name stays DEFAULT.
        if (assetName.StartsWith(PREFIX_EFFECT))
        {
            resKind = AssetKind.EFFECT;
        }
        else if (assetName.StartsWith(PREFIX_CHARA))
        {
            resKind = AssetKind.CHARA;
        }

        return resKind;
    }
}
