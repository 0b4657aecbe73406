/*
 * Keeps a singleton registry that maps each registered model GameObject to its AssetKindData. It
 * forwards per-character requests such as damage, vanish, surface, speed, bones, springs and
 * layers to the CharaModelData stored for that object. GetInstance creates the singleton lazily,
 * and Initialize must then create the registry, hide a dummy character and fill any shader or
 * texture fields that are still null before the static methods are used. Regist adds a character
 * and also registers its motion with MotionManager, and Dest(GameObject) undoes both.
 * ProjectUpdate drives every registered model each frame, with delta time forced to zero while the
 * system pause flag is set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// モデル管理クラス
/// </summary>
public class ModelManager
{
//	========================================
//	変数宣言
//	======================================== 
	//	インスタンス.
	private static ModelManager inst;   
    
    //  管理するモデル一覧
	private Dictionary <GameObject, AssetKindData> modelList;    

    //  システムポーズ(優先順位はGamePause()より高い)
    private bool systemPause;

	//	ダミーのキャラ
	private GameObject dmyChar;

	//	ダメージ表現用のシェーダ
	public Shader		mHeroDieShader = null;
	public Cubemap		mHeroDieTex = null;
	public Shader		mBodySurfaceShader = null;
	public Texture		mBodySteel = null;
	public Texture		mBodyAction = null;
	public Texture		mBodyStone = null;
	public Texture		mBodyFreeze = null;
	public Texture		mBodyStun = null;
	public Texture		mBodyStrong = null;

//	========================================
//	関数定義
//	----------------------------------------

    // 生成
    public void Initialize(Transform inParent = null)
    {
        // Replaces any earlier registry, so entries from before are dropped.
        modelList = new Dictionary<GameObject, AssetKindData>();

		// ダミーを生成しておく
		dmyChar = AssetUtil.InstantiateAssetBundle("DummyChar", inParent);
		if( dmyChar != null )
		{
			// The dummy is parked far below the scene and deactivated; Regist uses it only as a
			// source of CharDispParam values.
			dmyChar.transform.position = new Vector3(0.0f, -9999.0f, 0.0f);
			dmyChar.SetActive(false);
		}

		// デフォルトで使うシェーダーのロード
		if( mHeroDieShader == null )
		{
			// Each default is loaded only while its field is still null, so a value assigned
			// before Initialize is kept.
			mHeroDieShader = Shader.Find("Hero Die");
		}

		// デフォルトで使うキューブテクスチャのロード
		if( mHeroDieTex == null )
		{
			mHeroDieTex = Resources.Load("Textures/Surface/HeroDieCube") as Cubemap;
		}

		// サーフェイスの表現用シェーダのロード
		if( mBodySurfaceShader == null )
		{
			mBodySurfaceShader = Shader.Find("Body Surface");
		}

		// サーフェイスの表現用テクスチャのロード
		if( mBodySteel == null )
		{
			mBodySteel = Resources.Load("Textures/Surface/HeroDie") as Texture;
		}
		if( mBodyAction == null )
		{
			mBodyAction = Resources.Load("Textures/Surface/ef_act_action_enemy_surface") as Texture;
		}
		if( mBodyStone == null )
		{
			mBodyStone = Resources.Load("Textures/Surface/ef_bud_stone_surface") as Texture;
		}
		if( mBodyFreeze == null )
		{
			mBodyFreeze = Resources.Load("Textures/Surface/ef_bud_freeze_surface") as Texture;
		}
		if( mBodyStun == null )
		{
			mBodyStun = Resources.Load("Textures/Surface/ef_bud_stun_surface") as Texture;
		}
		if( mBodyStrong == null )
		{
			mBodyStrong = Resources.Load("Textures/Surface/ef_bud_strong_surface") as Texture;
		}
	}

	/// <summary>
	/// プロジェクト本体のUpdate
	/// </summary>
	public static void ProjectUpdate( float deltaTime )
	{
		// While system pause is on, every model is still updated but with a delta of zero, so a
		// frame delta of 0.016 becomes 0.0 and time does not advance.
		if (inst.systemPause) {
			deltaTime = 0.0f;
		}
        // 全てのモデルの更新
		foreach (AssetKindData data in inst.modelList.Values) {
			data.ProjectUpdate( deltaTime );
		}
	}
	public static void ProjectUpdate()
	{
		// This overload takes the project's TimeManager delta instead of a value supplied by the
		// caller.
		ProjectUpdate( TimeManager.DeltaTime );
	}

    // 破棄
    public void Dest()
    {
        if (modelList != null)
        {
            // This only empties the registry; per-model Dest calls and removal from MotionManager
            // happen through the static Dest(GameObject).
            modelList.Clear();
        }
    }

	// インスタンスの取得
	public static ModelManager GetInstance()
	{
	    if (inst == null)
	    {
    	    // The instance is created without calling Initialize, so modelList stays null until
    	    // Initialize runs. The static methods read inst directly and depend on that having
    	    // happened.
    	    inst = new ModelManager();
    	}
	    return inst;
	}

    // モデル管理にデータを登録
    public static GameObject Regist(GameObject obj, AssetKind kind)
    {
        if (obj == null)
        {
            return null;
        }

        AssetKindData data = null;
        
        // Only CHARA produces model data. Any other kind leaves data null, so the method returns
        // null and the object is not registered.
        switch (kind)
        {
            case AssetKind.CHARA:
                // キャラの登録
				data = new CharaModelData(obj);
                
                // キャラのモーションを管理に登録する
                MotionManager.RegistChara(obj);

				// ダミーのキャラ表示情報をコピー
				if( obj.GetComponent<CharDispParam>() == null && inst.dmyChar != null )
				{
					// A character without its own CharDispParam gets a new one initialized from
					// the dummy's, provided the dummy exists and carries one.
					CharDispParam tmpParam = inst.dmyChar.GetComponent<CharDispParam>();
					if( tmpParam != null )
					{
						CharDispParam newParam = obj.AddComponent<CharDispParam>();
						newParam.Initialize(tmpParam);
					}
				}

                break;
        }

        if (data == null)
        {
            return null;
        }

        // 初期化
        data.Initialize();

        // Kind is set after data.Initialize, and Dest(GameObject) later reads it to choose the
        // extra cleanup for that kind.
        data.Kind = kind;
        // Dictionary.Add throws if the same object is registered twice.
        ModelManager.GetInstance().modelList.Add(obj, data);

        return obj;
    }

    // モデル管理のデータを破棄
    public static void Dest(GameObject obj)
    {
        if (obj == null)
        {
            return;            
        }

        // The indexer throws KeyNotFoundException for an object that was never registered or has
        // already been removed here.
        AssetKindData data = inst.modelList[obj];

        AssetKind kind = data.Kind;
        switch (kind)
        {
            case AssetKind.CHARA:
                // Characters are also removed from MotionManager, matching the RegistChara call in
                // Regist.
                MotionManager.RemoveChara(obj);
                break;
        }

        // The model data is torn down before its entry is removed.
        data.Dest();
        
        inst.modelList.Remove(obj);
    }

	// シェーダーのリセット
	public static void ResetCharaShader(GameObject dst, GameObject src = null)
	{
		// A null dst or src is passed on as null data; a non-null object must be registered, or
		// the indexer throws.
		CharaModelData dstData = (dst != null) ? inst.modelList[dst] as CharaModelData : null;
		CharaModelData srcData = (src != null) ? inst.modelList[src] as CharaModelData : null;

		CharaModelData.ResetShader( dstData, srcData );
	}

    // キャラモデルにダメージ表現開始
	public static void ReqCharaDamage(GameObject obj)
	{
		// The object must be registered. The as-cast gives null, and the call is quietly skipped,
		// only when the stored data is not CharaModelData. Most per-object methods below use this
		// same lookup.
		CharaModelData data = inst.modelList[obj] as CharaModelData;
        if (data == null)
        {
            return;
        }

		data.ReqDamageEffect();
	}

    // キャラモデルに死亡開始
	public static void ReqCharaDie(GameObject obj, float t)
	{
		CharaModelData data = inst.modelList[obj] as CharaModelData;
        if (data == null)
        {
            return;
        }
	
		data.ReqVanish( t );
	}

    // キャラモデルに登場開始
	public static void ReqCharaAppear(GameObject obj, float t)
	{
		CharaModelData data = inst.modelList[obj] as CharaModelData;
        if (data == null)
        {
            return;
        }
	
		data.ReqAppear( t );
	}

	// キャラモデルに表面テクスチャの切り替え要求.
	public static void ReqSurf(GameObject obj, SURF_TYPE type)
	{
		CharaModelData data = inst.modelList[obj] as CharaModelData;
		if (data == null)
        {
            return;
        }
	
		data.ReqSurf( type );
	}

	// ベースカラーを設定.
	public static void ReqBaseColor(GameObject obj, Color color)
	{
		CharaModelData data = inst.modelList[obj] as CharaModelData;
		if (data == null)
        {
            return;
        }
	
		data.ReqBaseColor( color );
	}

    // キャラのボーンを取得
    public static Transform GetCharaBone(GameObject obj, BONE_KIND kind)
    {
        CharaModelData data = inst.modelList[obj] as CharaModelData;
        if (data == null)
        {
            return null;
        }

        return data.getBone( kind );
    }

	// キャラのﾎﾟｲﾝﾄダミーを取得
	public static Transform GetCharaOpt(GameObject obj, int idx)
	{
        CharaModelData data = inst.modelList[obj] as CharaModelData;
        if (data == null)
        {
            return null;
        }

        return data.getOpt( idx );
	}

	// キャラの腰部分のTransform取得
	public static Transform GetCharaPelvis(GameObject obj)
	{
        CharaModelData data = inst.modelList[obj] as CharaModelData;
        if (data == null)
        {
            return null;
        }

        return data.getPelvis();
	}

	// 部位ごとの表示非表示設定
	public static void SetPartsBreak(GameObject obj, int inNum, bool isBreak)
	{
		CharaModelData data = inst.modelList[obj] as CharaModelData;
        if (data == null)
        {
            return;
        }
		data.SetPartsBreak(inNum, isBreak);
	}

	// エイリアス番号をもとに切り替えアニメを再生する.
	public static void SetEyeAnimation(GameObject obj, float inValue)
	{
        CharaModelData data = inst.modelList[obj] as CharaModelData;
        if (data == null)
        {
            return;
        }
		data.SetEyeAnimation(inValue);
	}
	public static void SetMouthAnimation(GameObject obj, float inValue)
	{
        CharaModelData data = inst.modelList[obj] as CharaModelData;
        if (data == null)
        {
            return;
        }
		data.SetMouthAnimation(inValue);
	}

	// エイリアス番号をもとに切り替えアニメを再生する.
	public static void SetVoiceAnimationWait(GameObject obj, float inTime)
	{
        CharaModelData data = inst.modelList[obj] as CharaModelData;
        if (data == null)
        {
            return;
        }
		data.SetVoiceAnimationWait(inTime);
	}
    

    /// <summary>
    /// システムポーズ設定
    /// </summary>
    public static void SystemPause(bool pause)
    {
        // This flag is separate from MotionManager.SystemPause and only zeroes the delta passed to
        // ProjectUpdate. Both managers must be set separately to pause models and their
        // animations.
        inst.systemPause = pause;
    }
    // システムポーズ取得
    public static bool IsSystemPause()
    {
        return inst.systemPause;
    }

    // モデル単体に再生スピードを設定
	public static void SetSpeed(GameObject obj, float speed)
	{
		CharaModelData data = inst.modelList[obj] as CharaModelData;
		if (data == null)
		{
			return;
		}

		data.setSpeed(speed);
	}

	// 全モデルに再生スピードを設定
	public static void SetAllSpeed(float speed)
	{
        // 全てのモデルをチェック
        foreach( AssetKindData data in inst.modelList.Values )
        {                    
			// Kind is checked before the cast, so only character data receives the speed.
			if (data.Kind != AssetKind.CHARA)
			{
				continue;
			}
			CharaModelData chara = data as CharaModelData;
			chara.setSpeed(speed);
        }
    }

	/**
	 * 影設定.
	 */
	public static void SetShadow(GameObject obj, bool sw)
	{
		CharaModelData data = inst.modelList[obj] as CharaModelData;
		if (data == null)
		{
			return;
		}
		data.SetShadow(sw);
	}

	// 腰部位情報取得
	public static Vector3 GetPelvisOffset(GameObject obj)
	{
		CharaModelData data = inst.modelList[obj] as CharaModelData;
		// Returns Vector3.zero when the stored data is not character data.
		return ( data != null )? data.GetPelvisOffset() : Vector3.zero;
	}

	// ゆれもののリセット
	public static void ResetSpring(GameObject obj)
	{
		CharaModelData data = inst.modelList[obj] as CharaModelData;
		if( data != null )
		{
			data.ResetSpring();
		}
	}
	public static void ResetBust(GameObject obj)
	{
		CharaModelData data = inst.modelList[obj] as CharaModelData;
		if (data != null)
		{
			data.ResetBust();
		}
	}

	// ゆれものの強制を計算をリセット
	public static void ResetSpringForce(GameObject dst, GameObject src = null)
	{
		CharaModelData dstData = (dst != null) ? inst.modelList[dst] as CharaModelData : null;
		CharaModelData srcData = (src != null) ? inst.modelList[src] as CharaModelData : null;

		// As in ResetCharaShader, either side may be null and is then passed through as null data.
		CharaModelData.ResetSpringForce( dstData, srcData );
	}

	// ボーン更新を一フレーム固定させる
	public static void SetFixedBoneWait( GameObject obj )
	{
		CharaModelData data = inst.modelList[obj] as CharaModelData;
		if( data != null )
		{
			data.SetFixedBoneWait();
		}
	}

	// モデルのレイヤー設定
	public static void SetModelLayer( GameObject obj, int inLayer )
	{
		CharaModelData data = inst.modelList[obj] as CharaModelData;
		if( data != null )
		{
			data.SetModelLayer( inLayer );
		}
	}

	// ボディパラメータ設定
	public static bool SetBodyParam( GameObject inObj, BODY_PARAM inParam )
	{
		CharaModelData data = inst.modelList[inObj] as CharaModelData;
		// Returns false when the stored data is not character data; otherwise returns whatever
		// CharaModelData.SetBodyParam reports.
		return ( data != null )? data.SetBodyParam( inParam ) : false;
	}
    
}
