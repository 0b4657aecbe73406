using System.Collections.Generic;
using UnityEngine;

//========================================
// ヒーロー情報: 状態, チュートリアル, 共通表示
//========================================
public partial class SceneHeroInfo : AbstractScene
{
	/// <summary>ステップ.</summary>
	private enum STEP {
		INIT,		// 初期化.
		WAIT,		// 読込待ち.
		LIVE,		// 動作中.
		SLEEP,		// 停止中.
	}

	/// <summary>
	/// 情報タイプ. The order is read by the range checks: the loading stages come before STATUS
	/// (no button works there), the card tabs STATUS/CHARA/PROFILE and the colour and accessory
	/// views up to ACCESSORY, and the power-up tabs after COLCHG.
	/// </summary>
	private enum TYPE {
		NONE,		// 初期化.
		HEROINFO,	// 起動直後.
		VOICE,		// ﾎﾞｲｽ読込.
		RICH,		// 豪華版表示待ち.
		HERO,		// ここからｷｬﾗ画面.
		STATUS,		// ｽﾃｰﾀｽ.
		CHARA,		// ｷｬﾗｸﾀ.
		PROFILE,	// ﾌﾟﾛﾌｨｰﾙ.
		COLCHG,		// 着色.
		ACCESSORY,	// ｱｸｾｻﾘ.
		AWAKE,		// 覚醒.
		LVUP,		// ﾚﾍﾞﾙｱｯﾌﾟ.
		SKLUP,		// ｽｷﾙｱｯﾌﾟ.
		LIMIT,		// 限界突破.
	}

	/// <summary>限界突破の状態.</summary>
	private enum PROMOTE {
		NONE,		// なし.
		INFO,		// 転生確認.
		CONT,		// 転生継続確認.
		RELEASE,	// 解放演出.
		AUTH,		// 覚醒演出.
		REBIRTH,	// 転生演出.
	}

	/// <summary>ﾁｭｰﾄﾘｱﾙ.</summary>
	private enum TUTORIAL {
		NONE,		// なし.
		AWAKE_START,	// 覚醒: 説明.
		AWAKE_INFO,		// 覚醒: 説明終了待ち.
		AWAKE_SEL,		// 覚醒: 解放待ち.
		AWAKE_END,		// 覚醒: 演出終了待ち.
		MAX,		// 終了.
	}

	//--------------------------------------------------------------------------
	// チュートリアル用.

	private void initTutorial()
	{
		mTutorial = TUTORIAL.NONE;
		mTutorialMask = null;
		mTutorialInfo = null;
		mTutorialMsg = null;
		mTutorialBlack = null;
		mTutorialTouch = null;
		mTutorialParent = null;
		mTutorialClick = false;
		// The overlay is built only for users who have not passed the hero promote tutorial.
		if( DataManager.GetCloseModeState().IsOpenMemories() || DataManager.GetUserData().TutorialNo > UserData.TutorialData.TD_HeroPromote )
		{
			return;
		}
		mTutorialMask = AssetUtil.InstantiateAssetBundle( "GUI_Tutorial_Hero", mScene.transform );
		ProjectUtil.SetLayer( mTutorialMask, mHeroInfo.layer );
		mTutorialParent = mHeroInfo.transform;
		mTutorialMask.transform.SetParent( mTutorialParent, false );
		ProjectUtil.findObj( mTutorialMask.transform, "collision" ).gameObject.AddComponent<NGUIOnClick>().add( new NGUIOnClick.Callback( ClickTutorial ) );
		mTutorialInfo = ProjectUtil.findObj( mTutorialMask.transform, "Window_info" ).gameObject;
		mTutorialMsg = ProjectUtil.GetComponentFromObj<UILabel>( mTutorialInfo, "txt_window_info" );
		mTutorialTouch = ProjectUtil.findObj( mTutorialInfo.transform, "txt_touch" ).gameObject;
		mTutorialBlack = ProjectUtil.findObj( mTutorialMask.transform, "BlackOver" ).gameObject;
		mTutorialMask.SetActive( false );
	}

	private void setTutorial()
	{
		mTutorialClick = false;
		// Only the awaken view opened during the hero promote tutorial is guided.
		mTutorial = ( mTutorialMask != null && mIsWakeup && mIsCapture <= 0 && DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_HeroPromote ) ? TUTORIAL.AWAKE_START : TUTORIAL.NONE;
		if( mTutorialMask != null )
		{
			mTutorialMask.SetActive( false );
		}
	}

	/// <summary>
	/// One step per frame. The guide waits until one awakening has been released and its effect
	/// has finished; MAX then tells the caller's tutorial that this screen is done.
	/// </summary>
	private void updateTutorial()
	{
		switch( mTutorial )
		{
		case TUTORIAL.AWAKE_START:
			if( mInfoType == TYPE.AWAKE )
			{
				mTutorialMsg.text = "封印コードを解放して英霊を覚醒させましょう";
				mTutorialMask.SetActive( true );
				mTutorialInfo.SetActive( true );
				mTutorialTouch.SetActive( true );
				mTutorialBlack.SetActive( true );
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.AWAKE_INFO:
			if( mTutorialClick )
			{
				mTutorialMask.SetActive( false );
				mTutorialClick = false;
				++mTutorial;
			}
			break;
		case TUTORIAL.AWAKE_SEL:
			if( mPromoteStep != PROMOTE.NONE )
			{
				++mTutorial;
			}
			break;
		case TUTORIAL.AWAKE_END:
			if( mPromoteStep == PROMOTE.NONE && mPromoteReq.Count <= 0 && mPromoteDone.Count <= 0 )
			{
				mTutorial = TUTORIAL.MAX;
			}
			break;
		}
	}

	private void ClickTutorial( GameObject obj )
	{
		mTutorialClick = true;
		SoundManager.Play( "srb_se_click" );
	}

	/// <summary>
	/// 動作中かを取得
	/// </summary>
	public override bool IsLive()
	{
		return mStep == STEP.LIVE;
	}

	//--------------------------------------------------------------------------
	// 表示用の共通処理 (SceneMikoInfo, SceneHeroSpirit からも使う).

	/// <summary>
	/// 文章を設定する.
	/// </summary>
	public static void setText( UILabel lbl, string text )
	{
		lbl.text = text == null ? string.Empty : text;
	}

	/// <summary>
	/// Level factor of a skill value as the battle applies it: level 1 is the base value.
	/// </summary>
	private static float sklGrowth( float rate, int lvl )
	{
		return 1f + rate * Mathf.Max( 0, lvl - 1 );
	}

	/// <summary>
	/// Puts the values into a skill text: "{0}", "{1}", ... stand for the values in order. A
	/// colour (NGUI "rrggbb") marks each value put in.
	/// </summary>
	private static string sklMsg( string text, List<float> val, string color )
	{
		if( string.IsNullOrEmpty( text ) )
		{
			return string.Empty;
		}
		for( int i = 0; i < val.Count; i++ )
		{
			string v = val[ i ].ToString( "0.##" );
			if( !string.IsNullOrEmpty( color ) )
			{
				v = "[" + color + "]" + v + "[-]";
			}
			text = text.Replace( "{" + i + "}", v );
		}
		return text;
	}

	/// <summary>
	/// ｱｸｼｮﾝｽｷﾙの説明. Values: the damage rate, then the duration of each status, each grown by
	/// the level when the skill's growth mask has it.
	/// </summary>
	public static string actionSklMsg( string text, ActionParamBase pb, AbnormalStatus[] abs, int lvl )
	{
		List<float> val = new List<float>();
		if( pb != null )
		{
			float g = sklGrowth( pb.growthRate, lvl );
			val.Add( pb.damageRate * ( ( pb.growthMask & ActionParamBase.GROWTH.DAMAGE_RATE ) != 0 ? g : 1f ) );
			if( abs != null )
			{
				foreach( AbnormalStatus a in abs )
				{
					val.Add( a.durationTime * ( ( pb.growthMask & ActionParamBase.GROWTH.DURATION_TIME ) != 0 ? g : 1f ) );
				}
			}
		}
		return sklMsg( text, val, null );
	}

	/// <summary>
	/// ｸｰﾙﾀｲﾑの成長後の値. It shrinks with the level, as in the battle.
	/// </summary>
	public static string calcGrowthCT( float coolDownTime, float growthRate, int lvl )
	{
		return ( coolDownTime * ( 1f - growthRate * Mathf.Max( 0, lvl - 1 ) ) ).ToString( "0.##" );
	}

	/// <summary>
	/// ｿｳﾙｱｰﾂの説明. One value per parameter: the heal rate for heal and revive, the duration for
	/// a buff, the energy for mana, else the skill rate; all grown by the level. calcOnly keeps
	/// only the first paragraph, as the small panels show it.
	/// </summary>
	public static string soulartsSklMsg( string text, SoulArtsParameter[] prm, int lvl, bool calcOnly = false, string color = null )
	{
		if( string.IsNullOrEmpty( text ) )
		{
			return string.Empty;
		}
		if( calcOnly && text.IndexOf( "\n\n" ) >= 0 )
		{
			text = text.Remove( text.IndexOf( "\n\n" ) );
		}
		List<float> val = new List<float>();
		if( prm != null )
		{
			foreach( SoulArtsParameter p in prm )
			{
				float g = sklGrowth( p.growthRate, lvl );
				switch( p.actionType )
				{
				case SoulArtsParameter.TYPE.HEAL:
				case SoulArtsParameter.TYPE.REVIVE:		val.Add( p.healRate * g ); break;
				case SoulArtsParameter.TYPE.BUFF:		val.Add( p.durationTime * g ); break;
				case SoulArtsParameter.TYPE.ADD_MANA:	val.Add( Mathf.Floor( p.effect * g ) ); break;
				default:								val.Add( p.skillRate * g ); break;
				}
			}
		}
		return sklMsg( text, val, color );
	}

	/// <summary>
	/// ｱﾋﾞﾘﾃｨの説明. One value per parameter: its effect, grown by the level when it grows.
	/// </summary>
	public static string abilitySklMsg( string text, AbilityParameter[] prm, int lvl, string color = null )
	{
		List<float> val = new List<float>();
		if( prm != null )
		{
			foreach( AbilityParameter p in prm )
			{
				val.Add( p.growth ? p.effect * sklGrowth( p.growthRate, lvl ) : p.effect );
			}
		}
		return sklMsg( text, val, color );
	}

	/// <summary>
	/// 覚醒の可否. 0 = possible; bit 1 = a material not owned, bit 2 = too few of one (3 = no
	/// master), bit 4 = not enough gold.
	/// </summary>
	public static int checkPromote( int promoteId )
	{
		ItemPromoteParam prm = ItemUtil.GetItemModel( promoteId ) as ItemPromoteParam;
		if( prm == null )
		{
			return 3;
		}
		int ret = 0;
		Dictionary<int, ItemData> own = DataManager.GetUserItemPromote();
		Dictionary<int, int> need = new Dictionary<int, int>();
		foreach( ItemData mat in prm.releaseMatItemList )
		{
			need[ mat.itemId ] = ( need.ContainsKey( mat.itemId ) ? need[ mat.itemId ] : 0 ) + mat.num;
		}
		foreach( KeyValuePair<int, int> mat in need )
		{
			ItemData hit = null;
			if( own == null || !own.TryGetValue( mat.Key, out hit ) || hit.num <= 0 )
			{
				ret |= 1;
			}
			else if( hit.num < mat.Value )
			{
				ret |= 2;
			}
		}
		if( DataManager.GetUserData() == null || DataManager.GetUserData().gold < prm.releaseGold )
		{
			ret |= 4;
		}
		return ret;
	}

	/// <summary>
	/// 再誕の代償を持っているか. type is the category of the extra parameter (1 = HP ... 5 = DEF/M).
	/// </summary>
	public static bool checkExtra( int type )
	{
		Dictionary<int, ItemData> own = DataManager.GetUserItemPromote();
		if( own == null )
		{
			return false;
		}
		foreach( ItemData data in own.Values )
		{
			ItemPromoteParamExtra model = ItemUtil.GetItemModel( data.itemId ) as ItemPromoteParamExtra;
			if( data.num > 0 && model != null && model.GetCategory() == type )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ｱｸｾｻﾘを装備できるか: an owned accessory of the category, or one worn by another hero.
	/// </summary>
	public static bool checkAccessory( ItemAccessory.Category cat, int charaId )
	{
		Dictionary<int, ItemData> own = DataManager.GetUserItemAccessory();
		if( cat == ItemAccessory.Category.INVALID || own == null )
		{
			return false;
		}
		foreach( ItemData item in own.Values )
		{
			ItemAccessory accs = ItemUtil.GetItemModel( item.itemId ) as ItemAccessory;
			if( item.num > 0 && accs != null && accs.category == cat )
			{
				return true;
			}
		}
		foreach( int eId in DataManager.GetEquipCategory( cat ) )
		{
			List<int> eqCid = DataManager.GetEquipAccessory( eId );
			if( eqCid.Count > 0 && !eqCid.Contains( charaId ) )
			{
				return true;
			}
		}
		return false;
	}
}
