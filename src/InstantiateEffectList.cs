/*
 * Builds child effects under this object from a configured list on Initialize and releases them on
 * Dest. Each entry with a prefab is instantiated through AssetUtil by the prefab's name, placed
 * with its local offset, rotation and scale, and kept in a list so Dest can pass every instance to
 * EffectManager. Initialize must run before Dest.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// リスト情報を元にエフェクトをインスタンスに張り付けるスクリプト
/// </summary>
public class InstantiateEffectList : AbstractCtrlModel
{
    //  エフェクト配置情報リスト
    [System.SerializableAttribute]
    public class EfInfo
    {
        // エフェクトのプレハブ
        public GameObject prefab;
        // アニメーションをランダム再生するか
        public bool      randomAnim;
        // 座標
        public Vector3 pos = Vector3.zero;
        // 回転
        public Vector3 rot = Vector3.zero;
        // 拡縮
        public Vector3 scale = Vector3.one;
    }

    public EfInfo[] EffectList;
    // インスタンス化したエフェクトのリスト
    private List<GameObject> instList;
    
    // 初期化
    public override void Initialize()
    {
        // インスタンスリスト初期化
        instList = new List<GameObject>();

        if( EffectList != null )
        {
            // エフェクト配置情報リストを元にエフェクトを生成する
            foreach( var e in EffectList )
            {
				// プレハブがなければやらない
				if( e.prefab == null ){ continue; }
				// Instantiation goes by the prefab's name under this transform; the referenced
				// prefab itself is not cloned.
				GameObject obj = AssetUtil.InstantiateAssetBundle( e.prefab.name, this.transform );
                obj.transform.localPosition = e.pos;
                // rot holds Euler angles in degrees, so (0, 90, 0) turns the effect a quarter turn
                // about its local Y axis.
                obj.transform.localRotation = Quaternion.Euler(e.rot);
                obj.transform.localScale = e.scale;
                instList.Add(obj);
            }
        }
    }

    
    // 破棄
    public override void Dest()
    {
        // 保持していたエフェクトを破棄する
        foreach( var go in instList )
        {
            EffectManager.Dest( go );
        }
        // Emptying the list means a second Dest has nothing left to destroy.
        instList.Clear();
    }

}
