/*
 * Drives a background made of two swappable UITexture layers (Bg01, Bg02), a default layer
 * (Bg_Default) and an Animation that plays the fade clip. Initialize preloads one texture per
 * TEXTURE_TYPE through AssetUtil and picks the default background from the second-volume clear
 * check. SetTexture by type assigns a preloaded texture at once. SetTexture by path either assigns
 * an already-loaded bundle or blanks the target layer and hands the path to the step machine.
 * ProjectUpdate must then run each frame so step goes from TEX_LOAD_REQUEST to TEX_LOADING to
 * FINISH and fills the remembered layer when the bundle arrives.
 */
using UnityEngine;

public class BsGUIBgAnime : ProjectBehaviour
{
	public enum ANIMATION_TYPE
	{
		CMN_FADE = 0
	}

	public enum TEXTURE_TYPE
	{
		NONE = 0,
		CMN,
		WORLDMAP,
		CHARQUEST,
		EVENT,
		QUESTCMN,
		PROVE,
		EVENTPAGE,
		EVENT_INVATION_01,
		EVENT_INVATION_02,
		EVENT_INVATION_03,
		EVENT_INVATION_04,
		EVENT_PRERAID,			//これは共闘前にちょっとだけかかるやつ.
		EVENT_GUILDRAID,		//こっちはギルドレイドのやつ
		PVP,					//対人戦
		CMN_SECOND
	}

	/// <summary>
	/// Indexed by the TEXTURE_TYPE value, so entries must stay in the enum's order and count; the
	/// empty first entry matches NONE.
	/// </summary>
	public static string[] TEXTURE_PATH =
	{
		string.Empty,
		"Textures/BattleSelector/Bg/Bg_cmn",
		"Textures/BattleSelector/Bg/Bg_worldmap",
		"Textures/BattleSelector/Bg/Bg_charquest",
		"Textures/BattleSelector/Bg/Bg_event",
		"Textures/BattleSelector/Bg/Bg_questcmn",
		"Textures/BattleSelector/Bg/Bg_prove",
		"Textures/BattleSelector/InvasionBg/Bg_invationcmn",
		"Textures/BattleSelector/InvasionBg/Bg_invationcmn_noon",
		"Textures/BattleSelector/InvasionBg/Bg_invationcmn_evening",
		"Textures/BattleSelector/InvasionBg/Bg_invationcmn_night",
		"Textures/BattleSelector/InvasionBg/Bg_invationcmn_boss",
		"Textures/BattleSelector/PreRaidBg/Bg_preraid",
		"Textures/BattleSelector/GuildRaid/Bg_guildraid",
		"Textures/Scenario/Bg/bg_rakuan_normal",
		"Textures/BattleSelector/Bg/Bg_cmn_new"
	};

	/// <summary>
	/// Indexed by the ANIMATION_TYPE value; each entry must name a clip on the Animation component.
	/// </summary>
	public static string[] ANIME_NAME =
	{
		"Bg_cmn_fade"
	};

	// アニメーション・テクスチャ取得
	private enum STEP
	{
		TEX_LOAD_REQUEST = 0,	// テクスチャ読み込みリクエスト
		TEX_LOADING,			// テクスチャ読み込みチェック
		FINISH,					// 更新完了
	}

	/// <summary>
	/// Only the path-based SetTexture moves step away from FINISH.
	/// </summary>
	private STEP step;

	// アニメーター
	private Animation 	anim;

	// テクスチャ
	private UITexture 	bg01;
	private UITexture 	bg02;
	private UITexture 	bg_def;

	// 画像
	private Object[] textures;

	// テクスチャ取得用
	private string 	lastTexPath;
	/// <summary>
	/// Layer that receives a texture once an asynchronous load finishes: bg01 when true, bg02 when
	/// false.
	/// </summary>
	private bool	isTex01;

	//エフェクト
	private GameObject eff_first;
	private GameObject eff_second;

	// 初期化
	public override void Initialize()
	{
		gameObject.SetActive( true );
		
		// アニメータ
		anim = GetComponent<Animation>();

		// テクスチャ
		bg01 = this.transform.Find( ("Bg01") ).GetComponent<UITexture>();
		bg02 = this.transform.Find( ("Bg02") ).GetComponent<UITexture>();
		bg_def = this.transform.Find( ("Bg_Default") ).GetComponent<UITexture>();
		eff_first = this.transform.Find("Bg_Eff").gameObject;
		eff_second = this.transform.Find("Bg_Eff_New").gameObject;

		// 画像読み込み
		textures = new Texture2D[System.Enum.GetNames(typeof(TEXTURE_TYPE)).Length];
		// Starts at 1 so NONE, whose path is empty, is never requested and its slot stays null.
		for(int i = 1 ; i < textures.Length ; ++i)
		{
			textures[i] = AssetUtil.GetAssetBundle( TEXTURE_PATH[i] );
		}
		//第二章以降である場合に二章画面のテクスチャにする
		bool isCleard = DataManager.GetAllQuestData().CheckclearAnythingVolume( BsConstans.VOLUME_TYPE.SECOND );
		// When the quest data reports the second volume as cleared, CMN_SECOND is used; otherwise
		// CMN.
		if( isCleard == true )
		{
			bg_def.mainTexture = textures[(int)TEXTURE_TYPE.CMN_SECOND] as Texture2D;
		}	
		else
		{
			bg_def.mainTexture = textures[(int)TEXTURE_TYPE.CMN] as Texture2D;
		}

		// 更新完了
		step = STEP.FINISH;

		// 空
		lastTexPath = string.Empty;
		isTex01 = true;
	}

	// 更新
	public void ProjectUpdate()
	{
		switch(step)
		{
		case STEP.TEX_LOAD_REQUEST:
			// A load is started only when the bundle is neither present nor already loading, so
			// repeated requests for one path don't start it twice; either way the step moves on to
			// polling.
			if( !AssetUtil.CheckAssetBundleLoaded(lastTexPath) &&
				!AssetUtil.IsLoadingAssetBundle(lastTexPath) )
			{
				AssetUtil.LoadAssetBundle( lastTexPath, AssetManager.OWNER.SceneBattleSelector, 3 );
			}
			step = STEP.TEX_LOADING;
			break;
		case STEP.TEX_LOADING:
			// Polled every frame; if the bundle never loads, step stays in TEX_LOADING and the
			// layer stays blank.
			if( AssetUtil.CheckAssetBundleLoaded(lastTexPath) )
			{
				object texture = AssetUtil.GetAssetBundle( lastTexPath );
				// Uses the layer recorded when the request was made, not any later argument.
				UITexture target = (isTex01)? bg01: bg02;
				target.mainTexture = (texture != null)? texture as Texture: null;
				step = STEP.FINISH;
			}
			break;
		case STEP.FINISH:
			break;
		}
	}

	// アニメーションをセット
	public void SetAnimation(ANIMATION_TYPE inType)
	{
		anim.Play(ANIME_NAME[(int)inType]);
	}

	//  テクスチャを変更.
	public void SetTexture(TEXTURE_TYPE inType, bool is01)
	{
		// Each effect object is shown only for its own type (CMN or CMN_SECOND); any other type
		// hides both.
		eff_first.SetActive( inType == TEXTURE_TYPE.CMN );
		eff_second.SetActive( inType == TEXTURE_TYPE.CMN_SECOND );
		if( is01 )
		{
			bg01.mainTexture = textures[(int)inType] as Texture2D;
		}
		else
		{
			bg02.mainTexture = textures[(int)inType] as Texture2D;
		}
	}
	public void SetTexture(string inPath, bool is01)
	{
		// A null or empty path returns at once, leaving layers, effects and step unchanged.
		if( string.IsNullOrEmpty(inPath) ){ return; }

		eff_first.SetActive( false );
		eff_second.SetActive( false );
		lastTexPath = inPath;
		// A bundle already loaded is applied at once, and setting FINISH abandons any load still
		// pending from an earlier call.
		if( AssetUtil.CheckAssetBundleLoaded(lastTexPath) )
		{
			step = STEP.FINISH;
			if( is01 )
			{
				bg01.mainTexture = AssetUtil.GetAssetBundle( lastTexPath ) as Texture2D;
			}
			else
			{
				bg02.mainTexture = AssetUtil.GetAssetBundle( lastTexPath ) as Texture2D;
			}
		}
		else
		{
			// lastTexPath was overwritten above, so if calls overlap only the latest path is
			// applied, into the layer recorded here.
			step = STEP.TEX_LOAD_REQUEST;
			isTex01 = is01;

			if( is01 )
			{
				bg01.mainTexture = (Texture2D)(null);
			}
			else
			{
				bg02.mainTexture = (Texture2D)(null);
			}
		}
	}
}
