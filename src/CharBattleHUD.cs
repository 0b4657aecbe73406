/*
 * Drives the floating battle HUD of one unit. It follows the unit's on-screen position and shows
 * its HP bar with a delayed damage trail, a curse overlay, queued damage and heal numbers, status
 * texts, target and lock-on markers, and for some enemies a boss activation gauge. Initialize must
 * run first: it looks up child objects, builds small pools of number widgets and leaves the HUD
 * inactive. Other battle code then enqueues requests through SetDamage, SetHeal, SetStatus and the
 * Req methods. ProjectUpdate, called each frame with the frame time, toggles visibility, drains
 * each queue at its own pace into pooled widgets, and rescales every effect so the whole-HUD scale
 * does not change its size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AEAuth3;

// HUDの制御
public class CharBattleHUD : ProjectBehaviour {
	// クローガーゲージのアニメーション待機時間
	private const float GAUGE_ANIM_WAIT		= 2f / 3f;
	// クローガーゲージのアニメーション時間
	private const float GAUGE_ANIM_TIME		= 1f / 3f;
	// ダメージ/回復表示できる数
	private const int DISP_NUMLIST_MAX		= 3;
	// ダメージ/回復表示の間隔[sec]
	private const float DISP_NORMAL_INTERVAL		= 0.5f;
	/// <summary>
	/// The critical and skill queues wait 2/3 s between shown numbers and the heal queue waits 1 s,
	/// against 0.5 s for normal hits; see the interval handling in ProjectUpdate.
	/// </summary>
	private const float DISP_CRITICAL_INTERVAL		= 2f / 3f;
	private const float DISP_SKILL_INTERVAL			= 2f / 3f;
	private const float DISP_HEAL_INTERVAL			= 1f;

	// 基底
	private Transform				myTransform		= null;
	/// <summary>
	/// Set by Initialize; read for the game type and the game state.
	/// </summary>
	private GameManager				gameManager		= null;
	/// <summary>
	/// Unit this HUD follows; Initialize also stores this HUD back on it through GuiHud.
	/// </summary>
	private UnitBase				unit			= null;
	public	UnitBase				Unit			{
		get	{ return unit; }
	}
	private CameraManager			cameraManager	= null;
	/// <summary>
	/// Only asked whether any time stop is active, which freezes the boss gauge countdown.
	/// </summary>
	private TimeStopManager			timeStopMangaer	= null;
	// GUI用カメラ
	private Camera					GUICamera		= null;
	
	// HPゲージ
	private UISprite				gauge			= null;
	/// <summary>
	/// Damage trail bar drawn from gaugeAnimHp; its fillAmount is forced to 0 whenever the
	/// animation counter has run out.
	/// </summary>
	private UISprite				gaugeDmg		= null;
	/// <summary>
	/// Filled to 1 while the unit is cursed, else 0.
	/// </summary>
	private UISprite				gaugeCurse		= null;
	
	// HP減少時ゲージ表示カウンタ
	private float					gaugeAnimBaseHp	= 0.0f;
	/// <summary>
	/// gaugeAnimBaseHp is the HP rate the trail starts from and gaugeAnimHp the rate currently
	/// drawn. gaugeAnimCount is the seconds left: at or above GAUGE_ANIM_TIME the trail holds, and
	/// below it the trail shrinks toward the live HP rate.
	/// </summary>
	private float					gaugeAnimHp		= 0.0f;
	private float					gaugeAnimCount	= 0.0f;
	// HPゲージのアニメーション値更新
	public	float					GaugeAnimHp	{
		// Lets outside code start a trail from a given rate; the value is clamped to 0..1, so 1.4
		// becomes 1 and -0.2 becomes 0.
		set	{
			gaugeAnimHp = Mathf.Clamp01(value);
					
			// Base and drawn value match, so the hold phase shows exactly the given rate.
			gaugeAnimBaseHp = gaugeAnimHp;
			// Starts a full 1 s run: a 2/3 s hold, then a 1/3 s shrink.
			gaugeAnimCount = GAUGE_ANIM_WAIT + GAUGE_ANIM_TIME;
		}
	}

	// 石化アニメ
	private Animation				stoneAnime			= null;
	// 発動破壊アニメ
	private NGUIAEImage				actionBreakAnime	= null;
	// クリティカルアニメ
	private NGUIAEImage				criticalAnime		= null;
	// シナジーアニメ
	private NGUIAEImage				synergyAnime		= null;
	// 破壊アニメ
	private NGUIAEImage				destroyAnime		= null;
	// ロックオンアニメ
	private Animation				lockOnAnime			= null;
	// 異常状態付与アニメ(UP)
	private NGUIAEImage				statusUpAnime		= null;
	// 異常状態付与アニメ(DOWN)
	private NGUIAEImage				statusDownAnime		= null;
	// 異常状態付与アニメ(UP)テキスト
	private UILabel					statusUpAnimeText	= null;
	// 異常状態付与アニメ(DOWN)テキスト
	private UILabel					statusDownAnimeText	= null;
	// 死亡カウント
	private UILabel					deathCountText		= null;

	// 各種表示の方法設定
	private struct TextColorInfo {
		/// <summary>
		/// Gradient colours and outline style applied to a UILabel; NumDisp and AbnormalDisp each
		/// keep one captured from the prefab so they can restore it.
		/// </summary>
		public Color	gradientTop;
		public Color	gradientBottom;
		public UILabel.Effect	effect;
		public Color	effectColor;

		public TextColorInfo( Color inGradientTop, Color inGradientBottom, UILabel.Effect inEffect, Color inEffectColor )
		{
			gradientTop		= inGradientTop;
			gradientBottom	= inGradientBottom;
			effect			= inEffect;
			effectColor		= inEffectColor;
		}
	}
	/// <summary>
	/// Colours swapped onto a number label when its Num entry has synergy set; other entries get
	/// the label's captured defaults back.
	/// </summary>
	private static readonly TextColorInfo synergyColor =
		new TextColorInfo(	ProjectUtil.GetColorFromInt( 255, 0, 0, 255 ),
							ProjectUtil.GetColorFromInt( 75, 1, 1, 255 ),
							UILabel.Effect.Outline,
							ProjectUtil.GetColorFromInt( 255, 234, 0, 255 ) );

	/// <summary>
	/// One row of DispStatusInfoList: label text, clip to play (null plays the default clip), icon
	/// sprite (null hides the icon), font size, whether to keep the label's own colours and
	/// spacing, and the colours and spacing used otherwise.
	/// </summary>
	private struct DispStatusInfo {
		public string			text;
		public string			clipName;
		public string			iconName;
		// fontSize 0:defaultを利用する
		public int				fontSize;
		public bool				isDefault;
		public TextColorInfo	colorInfo;
		public int				spacingX;

		public DispStatusInfo( string inText, string inClipName, string inIconName, int inSize,
								bool inIsDefault, TextColorInfo inColorInfo, int inSpacingX )
		{
			text			= inText;
			clipName		= inClipName;
			iconName		= inIconName;
			fontSize		= inSize;
			isDefault		= inIsDefault;
			colorInfo		= inColorInfo;
			spacingX		= inSpacingX;
		}
	}
	// 状態異常の表示情報
	public enum DispStatus {
		/// <summary>
		/// The order is a contract. DispStatusInfoList is indexed by the values MISS through
		/// INSTANT_DEATH (0 to 18), and DispStatusName by the offset from PHYSATK_UP or
		/// PHYSATK_DOWN, so inserting or moving a member shifts those lookups.
		/// </summary>
		MISS = 0,
		// confortTicketによる不都合回避の為、Missのインデックスを無理やり追加
		// 状態異常に指定
		STONE,
		FREEZE,
		STUN,
		CHARM,
		SEAL,
		POISON,
		BURN,
		DARKNESS,
		AUTO_HEAL,
		GUARD_PHYS,
		GUARD_MAGIC,
		BREAK_CANCEL,
		CURSE,
		TRAP,
		SILENT,
		WEAKNESS,
		ILLUSION,
		INSTANT_DEATH,
		
		// ステータス上昇に指定
		PHYSATK_UP,
		MAGICATK_UP,
		PHYSDEF_UP,
		MAGICDEF_UP,
		HEALPOW_UP,
		AVOID_UP,
		SPEED_UP,
		COOLTIME_UP,
		CRITICAL_UP,
		WEIGHT_UP,
		
		// ステータス減少に指定
		PHYSATK_DOWN,
		MAGICATK_DOWN,
		PHYSDEF_DOWN,
		MAGICDEF_DOWN,
		HEALPOW_DOWN,
		AVOID_DOWN,
		SPEED_DOWN,
		COOLTIME_DOWN,
		CRITICAL_DOWN,
		WEIGHT_DOWN,

		/// <summary>
		/// Count of members, not a state that is ever shown.
		/// </summary>
		MAX
	}
	/// <summary>
	/// Clip played for every row below except MISS, which passes null and so plays the default
	/// clip.
	/// </summary>
	private static readonly string sealAnimationClip = "Status_Down_Block";
	/// <summary>
	/// Must stay in DispStatus order, one row per value from MISS to INSTANT_DEATH (19 rows).
	/// DispQueuedAbnormal drops any value whose index is at or past the length, so a later member
	/// that reaches the abnormal queue is not shown.
	/// </summary>
	private static readonly DispStatusInfo[]	DispStatusInfoList =
	{
		// MISS
		new DispStatusInfo(
			"Miss",
			null,
			null,
			0,
			true,
			new TextColorInfo(	Color.white,
								Color.white,
								UILabel.Effect.None,
								Color.black ),
			0 ),
		// STONE
		new DispStatusInfo(
			"石化",
			sealAnimationClip,
			"status_icon_stone",
			0,
			false,
			new TextColorInfo( ProjectUtil.GetColorFromInt( 0, 0, 0, 255 ),
							   ProjectUtil.GetColorFromInt( 166, 166, 166, 255 ),
							   UILabel.Effect.Outline,
							   Color.white ),
			0 ),
		// FREEZE
		new DispStatusInfo(
			"凍結",
			sealAnimationClip,
			"status_icon_freeze",
			0,
			false,
			new TextColorInfo( ProjectUtil.GetColorFromInt( 0, 152, 216, 255 ),
							   ProjectUtil.GetColorFromInt( 0, 38, 54, 255 ) ,
							   UILabel.Effect.Outline,
							   Color.white ),
			0 ),
		// STUN
		new DispStatusInfo(
			"スタン",
			sealAnimationClip,
			"status_icon_stun",
			0,
			false,
			new TextColorInfo( ProjectUtil.GetColorFromInt( 87, 70, 2, 255 ),
							   ProjectUtil.GetColorFromInt( 223, 221, 0, 255 ),
							   UILabel.Effect.Outline,
							   Color.white ),
			0 ),
		// CHARM
		new DispStatusInfo(
			"魅了",
			sealAnimationClip,
			"status_icon_heart",
			0,
			false,
			new TextColorInfo( ProjectUtil.GetColorFromInt( 142, 2, 121, 255 ),
							   ProjectUtil.GetColorFromInt( 255, 104, 247, 255 ),
							   UILabel.Effect.Outline,
							   Color.white ),
			0 ),
		// SEAL
		new DispStatusInfo(
			"封印",
			sealAnimationClip,
			"status_icon_block",
			0,
			false,
			new TextColorInfo( ProjectUtil.GetColorFromInt( 2, 22, 87, 255 ),
							   ProjectUtil.GetColorFromInt( 128, 194, 211, 255 ),
							   UILabel.Effect.Outline,
							   Color.white ),
			0 ),
		// POISON
		new DispStatusInfo(
			"毒",
			sealAnimationClip,
			"status_icon_poison",
			0,
			false,
			new TextColorInfo( ProjectUtil.GetColorFromInt( 0, 187, 0, 255 ),
							   ProjectUtil.GetColorFromInt( 0, 33, 0, 255 ),
							   UILabel.Effect.Outline,
							   Color.white ),
			0 ),
		// BURN
		new DispStatusInfo(
			"火傷",
			sealAnimationClip,
			"status_icon_fire",
			0,
			false,
			new TextColorInfo( ProjectUtil.GetColorFromInt( 113, 45, 0, 255 ),
							   ProjectUtil.GetColorFromInt( 255, 94, 25, 255 ),
							   UILabel.Effect.Outline,
							   Color.white ),
			0 ),
		// DARKNESS
		new DispStatusInfo(
			"暗闇",
			sealAnimationClip,
			"status_icon_dark",
			0,
			false,
			new TextColorInfo( ProjectUtil.GetColorFromInt( 0, 0, 0, 255 ),
							   ProjectUtil.GetColorFromInt( 0, 0, 0, 255 ),
							   UILabel.Effect.Outline,
							   Color.white ),
			0 ),
		// AUTO_HEAL
		new DispStatusInfo(
			"自動回復",
			sealAnimationClip,
			null,
			30,
			false,
			new TextColorInfo( new Color( 0.94f, 1f, 0.46f ),
							   new Color( 0.0f, 1f, 0.17f ),
							   UILabel.Effect.Outline,
							   Color.black ),
			0 ),
		// GUARD_PHYSICAL
		new DispStatusInfo(
			"物理バリア",
			sealAnimationClip,
			null,
			30,
			false,
			new TextColorInfo( ProjectUtil.GetColorFromInt(  89, 187, 255, 255 ),
							   ProjectUtil.GetColorFromInt(   6, 0, 255, 255 ),
							   UILabel.Effect.Outline,
							   Color.white ),
			0 ),
		// GUARD_MAGIC
		new DispStatusInfo(
			"魔法バリア",
			sealAnimationClip,
			null,
			30,
			false,
			new TextColorInfo( ProjectUtil.GetColorFromInt( 255, 160, 49, 255 ),
							   ProjectUtil.GetColorFromInt( 255,   0,  0, 255 ),
							   UILabel.Effect.Outline,
							   Color.white ),
			0 ),
		// BREAK_CANCEL
		new DispStatusInfo(
			"Break耐性",
			sealAnimationClip,
			null,
			30,
			false,
			new TextColorInfo(	ProjectUtil.GetColorFromInt( 119, 217, 255, 255 ),
								ProjectUtil.GetColorFromInt(  56,  69,  74, 255 ),
								UILabel.Effect.Outline,
								Color.black ),
			0 ),
		// CURSE
		new DispStatusInfo(
			"呪い",
			sealAnimationClip,
			"status_icon_curse",
			0,
			false,
			new TextColorInfo(	ProjectUtil.GetColorFromInt( 185,  61,  61, 255 ),
								ProjectUtil.GetColorFromInt(   0,   0,   0, 255 ),
								UILabel.Effect.Outline,
								Color.white ),
			0 ),
		// TRAP
		new DispStatusInfo(
			"トラップ",
			sealAnimationClip,
			"status_icon_trap",
			0,
			false,
			new TextColorInfo(	ProjectUtil.GetColorFromInt( 156,   1,   1, 255 ),
								ProjectUtil.GetColorFromInt( 255, 186,   0, 255 ),
								UILabel.Effect.Outline,
								Color.white ),
			0 ),
		// SILENT
		new DispStatusInfo(
			"沈黙",
			sealAnimationClip,
			"status_icon_silent",
			0,
			false,
			new TextColorInfo( ProjectUtil.GetColorFromInt(  23,  23,  23, 255 ),
							   ProjectUtil.GetColorFromInt( 145, 144, 143, 255 ),
							   UILabel.Effect.Outline,
							   Color.white ),
			0 ),
		// WEAKNESS
		new DispStatusInfo(
			"衰弱",
			sealAnimationClip,
			"status_icon_weakness",
			0,
			false,
			new TextColorInfo( ProjectUtil.GetColorFromInt(  60, 178, 204, 255 ),
							   ProjectUtil.GetColorFromInt(  10,  66, 144, 255 ),
							   UILabel.Effect.Outline,
							   Color.white ),
			0 ),
		// ILLUSION
		new DispStatusInfo(
			"幻覚",
			sealAnimationClip,
			"status_icon_illusion",
			0,
			false,
			new TextColorInfo( ProjectUtil.GetColorFromInt( 218,  96, 253, 255 ),
							   ProjectUtil.GetColorFromInt(  88,   7, 105, 255 ),
							   UILabel.Effect.Outline,
							   Color.white ),
			0 ),
		// INSTANT_DEATH
		new DispStatusInfo(
			"死者の誘い",
			sealAnimationClip,
			"status_icon_death",
			0,
			false,
			new TextColorInfo( ProjectUtil.GetColorFromInt(   0,   0,   0, 255 ),
							   ProjectUtil.GetColorFromInt( 158,  74, 202, 255 ),
							   UILabel.Effect.Outline,
							   Color.white ),
			0 ),
	};

	// ステータスの表示情報(文字列)
	private static readonly string[] DispStatusName =
	{
		"物理攻撃",
		"魔法攻撃",
		"物理防御",
		"魔法防御",
		"回復量",
		"物理回避",
		"インターバル",
		"ActCT",
		"クリティカル倍率",
		"Break耐性",
	};

	// 各種表示情報
	private struct Num {
		/// <summary>
		/// Queued number: the value, whether to use synergy colours, and a uniform scale for the
		/// widget (1 unless given).
		/// </summary>
		public int		num;
		public bool		synergy;
		public float	scale;
		public Num( int inNum, bool inSynergy=false, float inScale=1f ) {
			num			= inNum;
			synergy		= inSynergy;
			scale		= inScale;
		}
	}
	/// <summary>
	/// Pooled label widget for plain numbers. count is the number of frames it has been playing; it
	/// is reset to 0 when the widget is picked or stopped, and it is used to find the oldest widget
	/// to reuse.
	/// </summary>
	private class NumDisp {
		public int				count;
		public Transform		tr;
		public Animation		anime;
		public UILabel			num;
		public UIWidget			widget;
		public TextColorInfo	defColorInfo;
		public NumDisp( Transform inTr ) {
			count		= 0;
			tr			= inTr;
			anime		= inTr.GetComponent<Animation>();
			num			= inTr.GetComponent<UILabel>();
			widget		= inTr.GetComponent<UIWidget>();
			// Captures the prefab's colours so a widget reused after a synergy number can be put
			// back.
			defColorInfo= new TextColorInfo( num.gradientTop, num.gradientBottom,
											 num.effectStyle, num.effectColor );
		}
	}
	/// <summary>
	/// Requests wait here until ProjectUpdate's per-kind interval lets one out; the initial
	/// capacity of 8 is not a limit.
	/// </summary>
	private Queue<Num> damageNormalQueue		= null;	// 通常攻撃でのダメージキュー
	private Queue<Num> damageCriticalQueue		= null;	// クリティカルでのダメージキュー
	private Queue<SpNum> damageSpCriticalQueue	= null;	// スキルでのクリティカルダメージキュー
	private Queue<Num> healQueue				= null;	// 回復キュー
	private Queue<DispStatus> abnormalQueue		= null;	// アブノーマルキュー
	/// <summary>
	/// Buff and debuff changes are kept apart from abnormalQueue because they play on statusUpAnime
	/// or statusDownAnime rather than on the status text slot.
	/// </summary>
	private Queue<DispStatus> statusQueue		= null;	// ステータスキュー
	// 各ダメージ/回復表示間隔の減算用データ
	private float damageNormalInterval		= 0;
	/// <summary>
	/// Seconds left before the next entry of each queue may be shown; 0 means the next frame may
	/// dequeue.
	/// </summary>
	private float damageCriticalInterval	= 0;
	private float damageSpCriticalInterval	= 0;
	private float healInterval				= 0;
	// 各ダメージ/回復表示オブジェクトのリストへの参照
	private List<NumDisp> damageNormalDisp		= null;
	/// <summary>
	/// Pools are sized DISP_NUMLIST_MAX (3) by Initialize; when all three are playing, a new number
	/// takes over the one that has played longest.
	/// </summary>
	private List<NumDisp> damageCriticalDisp	= null;

	/// <summary>
	/// Pooled skill critical number built from image-sequence layers instead of a label. Layers 1+i
	/// and 1+DIGIT_MAX+i both show digit i counted from the ones place, so at most six digits
	/// appear.
	/// </summary>
	private class SpNumDisp {
		public const int DIGIT_MAX = 6;
		public int				count;
		public Transform		tr;
		public NGUIAEImage		anime;
		public UIWidget			widget;
		public float			width;
		public SpNumDisp( Transform inTr ) {
			count = 0;
			tr = inTr;
			anime = inTr.GetComponent<NGUIAEImage>();
			widget = inTr.GetComponent<UIWidget>();
			
			// Composition 0 holds the digit layers; layer 0 is left alone.
			List<Layer> layers = anime.GetComposition(0).layers;
			
			// 表示されているものを非表示にしておく
			for( int i = 0; i < DIGIT_MAX; i++ ) {
				if( i + 1 < layers.Count ) {
					Layer layer = layers[i+1];
					layer.timeRemap.keys.Clear();
					layer.timeRemap.keys.Add( new AnimCurve.Key() );
				}
				if( i + 1 + DIGIT_MAX < layers.Count ) {
					Layer layer = layers[i+1+DIGIT_MAX];
					layer.timeRemap.keys.Clear();
					layer.timeRemap.keys.Add( new AnimCurve.Key() );
				}
			}
			
			// A frame rate of 1 makes a time-remap value of n select frame n of this sequence,
			// which is how SetNum picks a digit.
			FootageItem item = anime.GetFootage( "fnt_crit_[00-10].png" );
			if( item != null ) {
				item.frameRate = 1.0f;
				width = item.width;
			}
			
			// autoPlay is set and the image is stopped, so it stays idle until DispQueuedNum calls
			// Play.
			anime.autoPlay = true;
			anime.Stop();
		}
		
		/// <summary>
		/// Writes num into the digit layers, ones digit first, and returns how many digits are
		/// shown; leading zeros above the ones place become frame 10, a blank. For 1234, the digits
		/// 4, 3, 2 and 1 are written, the fifth and sixth places become blank, and 4 is returned. A
		/// value of 0 still shows a single 0 and returns 1.
		/// </summary>
		public int SetNum( int num ) {
			int digit = DIGIT_MAX;
			
			List<Layer> layers = anime.GetComposition(0).layers;
			
			for( int i = 0; i < DIGIT_MAX; i++ ) {
				int val = num % 10;
				num /= 10;
				
				// The i > 0 test keeps the ones digit, so zero shows "0" rather than nothing. The
				// num == 0 test means no higher digit is left, so inner zeros, as in 105, stay
				// visible.
				if( i > 0 && val == 0 && num == 0 ) {
					val = 10;	// (空白)
					digit--;
				}
				
				if( i + 1 < layers.Count ) {
					Layer layer = layers[i+1];
					AnimCurve.Key key = layer.timeRemap.keys[0];
					key.value = val;
					layer.timeRemap.keys[0] = key;
				}
				if( i + 1 + DIGIT_MAX < layers.Count ) {
					Layer layer = layers[i+1+DIGIT_MAX];
					AnimCurve.Key key = layer.timeRemap.keys[0];
					key.value = val;
					layer.timeRemap.keys[0] = key;
				}
			}
			
			// Number of shown digits; DispQueuedNum uses it to shift the widget left by 20 units
			// per missing digit.
			return digit;
		}
	}
	/// <summary>
	/// Queued skill critical: the value (capped at 999999 by SetDamage) and the scale.
	/// </summary>
	private struct SpNum {
		public int num;
		public float scale;
		public SpNum( int inNum, float inScale ) {
			num = inNum;
			scale = inScale;
		}
	}

	/// <summary>
	/// The status text slot: its label, an optional icon found under the child "icon_status", and
	/// the prefab's font size, colours and spacing. These are captured so rows marked isDefault or
	/// with fontSize 0 can restore them.
	/// </summary>
	private class AbnormalDisp {
		public int				count;
		public Transform		tr;
		public Animation		anime;
		public UILabel			text;
		public UIWidget			widget;
		public UISprite			icon;
		public int				defFontSize;
		public TextColorInfo	defColorInfo;
		public int				defSpacingX;
		public AbnormalDisp( Transform inTr) {
			count			= 0;
			tr				= inTr;
			anime			= inTr.GetComponent<Animation>();
			text			= inTr.GetComponent<UILabel>();
			widget			= inTr.GetComponent<UIWidget>();
			icon			= ProjectUtil.GetComponentFromObj<UISprite>( inTr, "icon_status" );
			defFontSize		= text.fontSize;
			defColorInfo	= new TextColorInfo( text.gradientTop, text.gradientBottom,
												 text.effectStyle, text.effectColor );
			defSpacingX		= text.spacingX;
		}
	}

	// ダメージ/回復表示オブジェクトのリスト
	private List<NumDisp> healDisp				= null;
	/// <summary>
	/// Filled in Initialize only for friends in PVP and for every enemy; elsewhere it stays empty,
	/// and SetDamage sends skill criticals to the critical label pool instead.
	/// </summary>
	private List<SpNumDisp> damageSpCriticalDisp= null;
	/// <summary>
	/// One slot only, which reuses the existing "Status_txt" child rather than instantiating
	/// copies.
	/// </summary>
	private List<AbnormalDisp> abnormalDisp		= null;
	
	// ボス発動ゲージ
	private class BossActionGauge {
		/// <summary>
		/// Activation gauge over an enemy. The three clips are loaded once and played by
		/// BossActionGaugeStatus value, so clipPath must stay in IN, OUT, BREAK order.
		/// </summary>
		private static readonly int clipNum = 3;
		private static readonly string[] clipPath = {
			"CharBattle/GUI/SourceClip/CharBattle_EnemyCount_In",
			"CharBattle/GUI/SourceClip/CharBattle_EnemyCount_Out",
			"CharBattle/GUI/SourceClip/CharBattle_EnemyCount_Break",
		};
		
		public NGUIAEImage	anime;
		
		private UISprite			gauge;
		private UISprite			gaugeAdd;
		
		private SourceClip[]		clip;
		private BossActionGaugeStatus		status;
		private float				time;
		private float				count;
		
		public BossActionGauge( NGUIAEImage inAnime ) {
			anime = inAnime;
			// Both bars are found under the child "All" of the image.
			gauge = ProjectUtil.GetComponentFromObj<UISprite>( inAnime.transform.Find( "All" ), "Gage" );
			gaugeAdd = ProjectUtil.GetComponentFromObj<UISprite>( inAnime.transform.Find( "All" ), "Gage_add" );
			clip = new SourceClip[clipNum];
			for( int i = 0; i < clipNum; i++ ) {
				clip[i] = AssetUtil.GetAssetBundle( clipPath[i] ) as SourceClip;
			}
			status = BossActionGaugeStatus.IN;
			anime.Stop();
		}
		
		/// <summary>
		/// time is the full duration and count the seconds left; both start at inTime. Gage_add is
		/// hidden on each Play and reappears only during the IN countdown.
		/// </summary>
		public void Play( BossActionGaugeStatus inStatus, float inTime ) {
			status = inStatus;
			time = count = inTime;
			anime.sourceClip = clip[(int)inStatus];
			anime.Play();
			CalcFillAmount();
			gaugeAdd.gameObject.SetActive( false );
		}
		
		public void Stop() {
			anime.Stop();
		}
		
		public bool IsPlaying() {
			return anime.IsPlaying();
		}
		
		/// <summary>
		/// Remaining fraction of the countdown; a time of 0 (the default from ReqBossActionGauge)
		/// gives 0 and avoids dividing by zero.
		/// </summary>
		private void CalcFillAmount() {
			float v = time > 0 ? count / time : 0.0f;
			gauge.fillAmount = gaugeAdd.fillAmount = v;
		}
		
		/// <summary>
		/// In IN, the count runs down by deltaTime (0 during a time stop) and never below 0. For
		/// example, with a time of 10, after 7.5 s the fill is 0.25; since that is under 0.3,
		/// Gage_add is switched on. OUT and BREAK only stop the image once its clip has ended.
		/// </summary>
		public void ProjectUpdate( float deltaTime ) {
			if( status == BossActionGaugeStatus.IN ) {
				count = Mathf.Max( 0, count - deltaTime );
				CalcFillAmount();
				if( gaugeAdd.fillAmount < 0.3f ) {
					gaugeAdd.gameObject.SetActive( true );
				}
			} else if( !anime.IsPlaying() ) {
				anime.Stop();
			}
		}
	}
	// ボス発動ゲージ
	public enum BossActionGaugeStatus {
		/// <summary>
		/// These values index clipPath, so the order must match it.
		/// </summary>
		IN = 0,	// 発動開始
		OUT,	// 発動キャンセル(ゲージを全部消費していない)
		BREAK,	// 発動キャンセル(ゲージを全部消費)
	}
	/// <summary>
	/// Stays null for friends, in PVP, for units that are not CharController, and for those with a
	/// DummyActionEntity action, so every use checks for null.
	/// </summary>
	private BossActionGauge						bossActionGauge				= null;
	
	// ダメージ/回復表示座標とスケールのベース値退避用
	private Vector3				damageNormalDispBaseScale		= Vector3.one;
	/// <summary>
	/// Each effect's localScale from its prefab, saved before the instance is reset to one;
	/// CalcScaleToWorld divides these by the HUD scale each frame.
	/// </summary>
	private Vector3				damageCriticalDispBaseScale		= Vector3.one;
	private Vector3				damageSpCriticalDispBaseScale	= Vector3.one;
	private Vector3				healDispBaseScale				= Vector3.one;
	private Vector3				abnormalDispBaseScale			= Vector3.one;
	private Vector3				bossActionGaugeBaseScale		= Vector3.one;
	private Vector3				stoneAnimBaseScale				= Vector3.one;
	private Vector3				actionBreakAnimBaseScale		= Vector3.one;
	private Vector3				criticalAnimBaseScale			= Vector3.one;
	private Vector3				synergyAnimBaseScale			= Vector3.one;
	private Vector3				destroyAnimBaseScale			= Vector3.one;
	private Vector3				statusUpAnimBaseScale			= Vector3.one;
	private Vector3				statusDownAnimBaseScale			= Vector3.one;
	private Vector3				deathCountTextBaseScale			= Vector3.one;
	
	// ターゲット表示
	private UIPlayTween			aimedMarker			= null;
	/// <summary>
	/// isAimed from the previous frame, used to play the marker tweens only on the frame targeting
	/// starts.
	/// </summary>
	private bool				dispIsAimed			= false;
	
	// アクティブ表示用
	private UISprite			activeGauge			= null;
	/// <summary>
	/// Both fields are looked up on the same "Act_gauge" child; the sprite shows the remaining
	/// cool-down fraction and the label the remaining seconds.
	/// </summary>
	private UILabel				activeGaugeCount	= null;
	
	// ステータス
	// HUDを表示中か
	private bool				isVisible		= false;
	// 攻撃対象か
	private bool				isAimed			= false;
	/// <summary>
	/// The caller must set this every frame to keep the marker, because ProjectUpdate clears it
	/// after use.
	/// </summary>
	public	bool				IsAimed	{
		get	{ return isAimed; }
		set	{ isAimed = value; }
	}
	// ロックオン表示用
	public enum LockOnStatus {
		NONE = 0,
		START,
		WAIT,
		LOOP
	}
	/// <summary>
	/// NONE hides the mark. START plays the intro clip and moves to WAIT. WAIT switches to the loop
	/// clip when the intro ends and moves to LOOP, where nothing more is done.
	/// </summary>
	private LockOnStatus       lockOnStatus            = LockOnStatus.NONE;
	
	// ゲージ表示位置調整用
	private float				guiOffset			= 0.0f;

	// ------------------------------------------------------------------------
	// ------------------------------------------------------------------------
	// 生成・初期化
	public override void Initialize() {}
	/// <summary>
	/// Must run before any other member is used. It caches references, finds children by name,
	/// builds the number pools for the unit's team and game type, and ends with the HUD inactive
	/// and the HP trail and lock-on state cleared. The parameterless override is empty, so only
	/// this overload sets anything up.
	/// </summary>
	public void Initialize( GameManager inGameManager, UnitBase inUnit, CameraManager inCameraManager,
							TimeStopManager inTimeStopMangaer, Camera inGUICamera ) {
		// Read from the battle parameters and added each frame as a vertical offset in
		// ProjectUpdate.
		guiOffset		= SceneCharBattle.BattleParam.hudGuiOffset;
		
		myTransform			= transform;
		gameManager			= inGameManager;
		unit				= inUnit;
		// Back-reference so the unit can reach this HUD.
		unit.GuiHud			= this;
		cameraManager		= inCameraManager;
		timeStopMangaer		= inTimeStopMangaer;
		GUICamera			= inGUICamera;
		
		// 各種アニメーション
		stoneAnime				= ProjectUtil.GetComponentFromObj<Animation>( myTransform, "Stone_Animation" );
		// Base scales are recorded before any reset, so CalcScaleToWorld can keep each effect at
		// its prefab size.
		stoneAnimBaseScale		= stoneAnime.gameObject.transform.localScale;
		actionBreakAnime		= ProjectUtil.GetComponentFromObj<NGUIAEImage>( myTransform, "ActionBreak_Animation" );
		actionBreakAnime.Stop();
		actionBreakAnimBaseScale= actionBreakAnime.gameObject.transform.localScale;
		Vector3 localPos		= actionBreakAnime.gameObject.transform.localPosition;
		// Places the break effect half the unit height below the HUD, at 100 units per unit of
		// height. For example, a Height of 2 gives -100, and a boss CharController halves it to
		// -50.
		localPos.y				= unit.Height / 2.0f * -100.0f;
		if( unit as CharController ) {
			CharController charCntr = unit as CharController;
			if( CharTypeExt.IsBossType( charCntr.CharType ) ) {
				localPos.y *= 0.5f;
			}
		}
		actionBreakAnime.gameObject.transform.localPosition = localPos;
		criticalAnime			= ProjectUtil.GetComponentFromObj<NGUIAEImage>( myTransform, "Critical_Animation" );
		criticalAnime.Stop();
		criticalAnimBaseScale	= criticalAnime.gameObject.transform.localScale;
		synergyAnime			= ProjectUtil.GetComponentFromObj<NGUIAEImage>( myTransform, "Synergy_Animation" );
		synergyAnime.Stop();
		synergyAnimBaseScale	= synergyAnime.gameObject.transform.localScale;
		destroyAnime			= ProjectUtil.GetComponentFromObj<NGUIAEImage>( myTransform, "Destroy_Animation" );
		destroyAnime.Stop();
		destroyAnimBaseScale	= destroyAnime.gameObject.transform.localScale;
		
		lockOnAnime				= ProjectUtil.GetComponentFromObj<Animation>( myTransform, "TargetMark" );
		// TargetMark is optional; all lock-on code checks for null.
		if( lockOnAnime != null ) {
			lockOnAnime.gameObject.SetActive( false );
		}
		
		statusUpAnime			= ProjectUtil.GetComponentFromObj<NGUIAEImage>( myTransform, "Status_up" );
		statusUpAnime.Stop();
		statusUpAnimeText		= ProjectUtil.GetComponentFromObj<UILabel>( statusUpAnime.transform, "txt_status" );
		statusUpAnimBaseScale	= statusUpAnime.transform.localScale;
		statusDownAnime			= ProjectUtil.GetComponentFromObj<NGUIAEImage>( myTransform, "Status_down" );
		statusDownAnime.Stop();
		statusDownAnimeText		= ProjectUtil.GetComponentFromObj<UILabel>( statusDownAnime.transform, "txt_status" );
		statusDownAnimBaseScale	= statusDownAnime.transform.localScale;
		
		deathCountText			= ProjectUtil.GetComponentFromObj<UILabel>( myTransform, "DeathCount" );
		deathCountTextBaseScale	= deathCountText.transform.localScale;

		// HPゲージの作成
		gauge			= ProjectUtil.GetComponentFromObj<UISprite>( myTransform, "Player_hp_meter" );
		gaugeDmg		= ProjectUtil.GetComponentFromObj<UISprite>( myTransform, "Player_hp_meter_damage" );
		gaugeCurse		= ProjectUtil.GetComponentFromObj<UISprite>( myTransform, "Player_hp_add" );
		
		// 属性アイコンの初期化
		UISprite atrSprite = ProjectUtil.GetComponentFromObj<UISprite>( myTransform, "Icon_Atr" );
		// NONE hides the icon; RED, GREEN and any other attribute each pick a different sprite.
		if( unit.Attribute == CharController.ATTRIBUTE.NONE ) {
			// 無属性は表示しない
			atrSprite.gameObject.SetActive( false );
		} else if( unit.Attribute == CharController.ATTRIBUTE.RED ) {
			atrSprite.spriteName = "player_hp_icon_ten";
		} else if( unit.Attribute == CharController.ATTRIBUTE.GREEN ) {
			atrSprite.spriteName = "player_hp_icon_chi";
		} else {
			atrSprite.spriteName = "player_hp_icon_jin";
		}
		
		// 味方陣営かどうか判定
		TeamController.TEAM_TYPE teamType = Unit.BelongTeam.TeamType;
		
		// ダメージ表示初期化
		damageNormalQueue			= new Queue<Num>( 8 );
		damageCriticalQueue			= new Queue<Num>( 8 );
		damageSpCriticalQueue		= new Queue<SpNum>( 8 );
		healQueue					= new Queue<Num>( 8 );
		abnormalQueue				= new Queue<DispStatus>( 8 );
		statusQueue					= new Queue<DispStatus>( 8 );
		damageNormalInterval		= 0f;
		damageCriticalInterval		= 0f;
		damageSpCriticalInterval	= 0f;
		healInterval				= 0f;
		damageNormalDisp			= new List<NumDisp>( DISP_NUMLIST_MAX );
		damageCriticalDisp			= new List<NumDisp>( DISP_NUMLIST_MAX );
		damageSpCriticalDisp		= new List<SpNumDisp>( DISP_NUMLIST_MAX );
		healDisp					= new List<NumDisp>( DISP_NUMLIST_MAX );
		// Capacity doubles as the slot count: the loops below create exactly Capacity widgets per
		// pool, three for each number pool and one for the status text.
		abnormalDisp				= new List<AbnormalDisp>( 1 );
		
		// ボス用ゲージ初期化
		bossActionGauge				= null;
		bossActionGaugeBaseScale	= Vector3.one;
		
		// Friends get player number prefabs, with a skill critical pool only in PVP. Enemies get
		// enemy prefabs, always a skill critical pool, and possibly the boss gauge.
		if( teamType == TeamController.TEAM_TYPE.FRIEND ) {
			gauge.spriteName = "player_hp_meter";
			// 味方のダメージ表示
			GameObject numObj = AssetUtil.InstantiateEmptyGameObject();
			numObj.transform.SetParent( myTransform, false );
			numObj.name = "damage_player";
			for( int i = 0; i < damageNormalDisp.Capacity; i++ ) {
				GameObject inst = AssetUtil.InstantiateAssetBundle( "Num_damage_player" );
				inst.transform.SetParent( numObj.transform, false );
				inst.SetActive( false );
				damageNormalDisp.Add( new NumDisp( inst.transform ) );
				if( i == 0 ) {
					// The first instance's scale stands for the whole pool.
					damageNormalDispBaseScale = inst.transform.localScale;
				}
				inst.transform.localScale = Vector3.one;
			}
			numObj			= AssetUtil.InstantiateEmptyGameObject();
			numObj.transform.SetParent( myTransform, false );
			numObj.name = "damage_player_critical";
			for( int i = 0; i < damageCriticalDisp.Capacity; i++ ) {
				GameObject inst = AssetUtil.InstantiateAssetBundle( "Num_damage_player_critical" );
				inst.transform.SetParent( numObj.transform, false );
				inst.SetActive( false );
				damageCriticalDisp.Add( new NumDisp( inst.transform ) );
				if( i == 0 ) {
					damageCriticalDispBaseScale = inst.transform.localScale;
				}
				inst.transform.localScale = Vector3.one;
			}
			damageSpCriticalDispBaseScale = Vector3.one;
			if( gameManager.GameType == GameManager.GAME_TYPE.PVP ) {
				numObj			= AssetUtil.InstantiateEmptyGameObject();
				numObj.transform.SetParent( myTransform, false );
				numObj.name = "damage_enemy_critical";
				for( int i = 0; i < damageSpCriticalDisp.Capacity; i++ ) {
					GameObject inst = AssetUtil.InstantiateAssetBundle( "Num_damage_critical" );
					inst.transform.SetParent( numObj.transform, false );
					inst.SetActive( false );
					damageSpCriticalDisp.Add( new SpNumDisp( inst.transform ) );
					if( i == 0 ) {
						damageSpCriticalDispBaseScale = inst.transform.localScale;
					}
					inst.transform.localScale = Vector3.one;
				}
			}
		} else {
			// 敵のダメージ表示
			gauge.spriteName = "enemy_hp_meter";
			GameObject numObj = AssetUtil.InstantiateEmptyGameObject();
			numObj.transform.SetParent( myTransform, false );
			numObj.name = "damage_enemy";
			for( int i = 0; i < damageNormalDisp.Capacity; i++ ) {
				GameObject inst = AssetUtil.InstantiateAssetBundle( "Num_damage_enemy" );
				inst.transform.SetParent( numObj.transform, false );
				inst.SetActive( false );
				damageNormalDisp.Add( new NumDisp( inst.transform ) );
				if( i == 0 ) {
					damageNormalDispBaseScale = inst.transform.localScale;
				}
				inst.transform.localScale = Vector3.one;
			}
			numObj			= AssetUtil.InstantiateEmptyGameObject();
			numObj.transform.SetParent( myTransform, false );
			numObj.name = "damage_enemy_critical_normal";
			for( int i = 0; i < damageCriticalDisp.Capacity; i++ ) {
				GameObject inst = AssetUtil.InstantiateAssetBundle( "Num_damage_enemy_critical_normal" );
				inst.transform.SetParent( numObj.transform, false );
				inst.SetActive( false );
				damageCriticalDisp.Add( new NumDisp( inst.transform ) );
				if( i == 0 ) {
					damageCriticalDispBaseScale = inst.transform.localScale;
				}
				inst.transform.localScale = Vector3.one;
			}
			numObj			= AssetUtil.InstantiateEmptyGameObject();
			numObj.transform.SetParent( myTransform, false );
			numObj.name = "damage_enemy_critical";
			for( int i = 0; i < damageSpCriticalDisp.Capacity; i++ ) {
				GameObject inst = AssetUtil.InstantiateAssetBundle( "Num_damage_critical" );
				inst.transform.SetParent( numObj.transform, false );
				inst.SetActive( false );
				damageSpCriticalDisp.Add( new SpNumDisp( inst.transform ) );
				if( i == 0 ) {
					damageSpCriticalDispBaseScale = inst.transform.localScale;
				}
				inst.transform.localScale = Vector3.one;
			}
			
			// The boss gauge is built only outside PVP, and only for CharController units whose
			// action is not a DummyActionEntity.
			if( unit as CharController && gameManager.GameType != GameManager.GAME_TYPE.PVP ) {
				CharController charCntr = unit as CharController;
				// 敵ボスの発動ゲージの作成
				if( !( charCntr.ActionSkill is DummyActionEntity ) ) {
					// ダミー発動は参照先に使われないので
					GameObject ga = AssetUtil.InstantiateAssetBundle( "Player_hp_breakcount" );
					ga.transform.SetParent( myTransform, false );
					bossActionGauge = new BossActionGauge( ga.GetComponent<NGUIAEImage>() );
					bossActionGaugeBaseScale	= ga.transform.localScale;
				}
			}
		}
		
		// 共通のダメージ表示
		GameObject healNum		= AssetUtil.InstantiateEmptyGameObject();
		healNum.transform.SetParent( myTransform, false );
		healNum.name = "heal_cmn";
		for( int i = 0; i < healDisp.Capacity; i++ ) {
			GameObject inst = AssetUtil.InstantiateAssetBundle( "Num_heal_cmn" );
			inst.transform.SetParent( healNum.transform, false );
			inst.SetActive( false );
			healDisp.Add( new NumDisp( inst.transform ) );
			if( i == 0 ) {
				healDispBaseScale		= inst.transform.localScale;
			}
			inst.transform.localScale = Vector3.one;
		}
		for( int i = 0; i < abnormalDisp.Capacity; i++ ) {
			// Takes the existing child rather than a new instance, which matches the single-slot
			// capacity.
			GameObject inst = myTransform.Find( "Status_txt" ).gameObject;
			inst.SetActive( false );
			abnormalDisp.Add( new AbnormalDisp( inst.transform ) );
			if( i == 0 ) {
				abnormalDispBaseScale = inst.transform.localScale;
			}
		}
		
		// 敵味方でターゲットのマーカーの参照作成
		GameObject targetObj;
		if( Unit.BelongTeam.TeamType == TeamController.TEAM_TYPE.FRIEND ) {
			targetObj = myTransform.Find( "Player_target" ).gameObject;
		} else {
			targetObj = myTransform.Find( "Enemy_target_attack" ).gameObject;
		}
		// A UIPlayTween is added at run time to the team's marker and aimed at this HUD object and
		// its children; ProjectUpdate plays groups 1 and 0 when targeting starts.
		aimedMarker = targetObj.AddComponent<UIPlayTween>();
		aimedMarker.tweenTarget = gameObject;
		aimedMarker.includeChildren = true;
		aimedMarker.resetOnPlay = true;
		
		// アクティブゲージの参照作成
		activeGauge		= ProjectUtil.GetComponentFromObj<UISprite>(myTransform, "Act_gauge");
		activeGaugeCount= ProjectUtil.GetComponentFromObj<UILabel>(myTransform, "Act_gauge");
		// Hidden until ProjectUpdate shows it, and ProjectUpdate only touches it when a boss gauge
		// exists.
		activeGauge.gameObject.SetActive( false );
		
		// In multiplayer co-op, the player's own character gets the "mark_you" child shown.
		if( gameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP ) {
			CharController charCntr = unit as CharController;
			if( charCntr != null ) {
				if( charCntr.PlayerType == CharController.PLAYER_TYPE.PLAYER ) {
					myTransform.Find( "mark_you" ).gameObject.SetActive( true );
				}
			}
		}
		
		// ボス用フレームの初期化
		GameObject bossFrame = myTransform.Find( "Player_hp_bossframe" ).gameObject;
		// The boss frame shows for boss-type CharController units and for parts whose parent is a
		// boss type; every other unit hides it.
		if( unit as CharController ) {
			CharController charCntr = unit as CharController;
			if( CharTypeExt.IsBossType( charCntr.CharType ) ) {
				bossFrame.SetActive( true );
			} else {
				bossFrame.SetActive( false );
			}
		} else if( unit as CharPartsController ) {
			CharPartsController charCntr = unit as CharPartsController;
			if( CharTypeExt.IsBossType( charCntr.ParentCharType ) ) {
				bossFrame.SetActive( true );
				
				// For boss parts, the collider centre is moved 1 unit back on z when a BoxCollider
				// is present.
				BoxCollider col = GetComponent<BoxCollider>();
				if( col != null ) {
					Vector3 center = col.center;
					center.z -= 1;
					col.center = center;
				}
			} else {
				bossFrame.SetActive( false );
			}
		} else {
			bossFrame.SetActive( false );
		}
		
		// 非表示化で初期化
		gameObject.SetActive( false );
		isVisible = false;
		isAimed = false;
		dispIsAimed = false;
		
		// ゲージ表示用の値を初期化
		gaugeAnimBaseHp = 0.0f;
		gaugeAnimHp = 0.0f;
		gaugeAnimCount = 0.0f;
		
		// ロックオン制御用初期化
		lockOnStatus = LockOnStatus.NONE;
	}
	
	// ダメージ/回復表示系Queueの処理
	private void DispQueuedNum( Queue<Num> inQueue, List<NumDisp> inList, int depthOffset ) {
		// キューから表示情報を取得
		Num num = inQueue.Dequeue();
		
		// リスト中から再生が終わっているものを探し出す
		NumDisp choiceObj = null;
		// Picks the widget to reuse. A stopped widget wins if there is one (the last in list
		// order); otherwise the playing widget with the highest count, the one playing longest, is
		// taken. Ties go to the later entry because of >=. The list must not be empty, since
		// choiceObj is used without a check.
		NumDisp resetObj = null;
		int especialObjPriory = 0;
		// Every still-playing widget drops one depth step per new number, so older numbers sink
		// below the new one, which is set to 100 + depthOffset.
		foreach( NumDisp disp in inList ) {
			if( disp.anime.isPlaying ) {
				// 再生中
				// 表示順に関係するため一時表示してるもののうち一番古いものを保存しておく
				if( disp.count >= especialObjPriory ) {
					choiceObj = disp;
					especialObjPriory = disp.count;
				}
				// 再生が続いてる分だけ表示優先度を下げる(新しい表示が優先して見えるように
				disp.widget.depth--;
			} else {
				// 再生が終わっている
				// 何でも良い訳ではないので再生が終わってるけど幾つか決まってるタイプの場合はここで特別扱いする
				resetObj = disp;
			}
		}
		
		if( resetObj != null ) {
			choiceObj = resetObj;	// 終了しているオブジェクトがあれば最優先で選ぶ
		}
		
		// 再生対象の設定
		choiceObj.count = 0;
		// 表示するテキストデータの設定
		choiceObj.num.text = num.num.ToString();
		// Synergy colours replace the label's; otherwise the captured defaults are written back,
		// since a reused widget may still carry synergy colours.
		if( num.synergy ) {
			choiceObj.num.gradientTop			= synergyColor.gradientTop;
			choiceObj.num.gradientBottom		= synergyColor.gradientBottom;
			choiceObj.num.effectStyle			= synergyColor.effect;
			choiceObj.num.effectColor			= synergyColor.effectColor;
		} else {
			choiceObj.num.gradientTop			= choiceObj.defColorInfo.gradientTop;
			choiceObj.num.gradientBottom		= choiceObj.defColorInfo.gradientBottom;
			choiceObj.num.effectStyle			= choiceObj.defColorInfo.effect;
			choiceObj.num.effectColor			= choiceObj.defColorInfo.effectColor;
		}
		// 表示スケール調整
		choiceObj.tr.localScale = Vector3.one * num.scale;
		
		// 表示物をアクティブにしてアニメを再生
		choiceObj.anime.gameObject.SetActive( true );
		// Rewind restarts the clip from its first frame even if this widget was mid-play.
		choiceObj.anime.Rewind();
		choiceObj.anime.Play();
		// The offsets separate the pools: critical labels start at 97, normal at 100, and skill
		// criticals and heals at 103.
		choiceObj.widget.depth = 100 + depthOffset;
	}
	/// <summary>
	/// Runs every frame after dispatch. Playing widgets age by one count, and stopped ones are
	/// reset and deactivated. The pool's parent gets inScale through whichever playing widget was
	/// seen, so the parent is left unchanged while none plays.
	/// </summary>
	private void UpdateListNumDisp( List<NumDisp> inList, Vector3 inScale ) {
		Transform parentTr = null;
		foreach( NumDisp disp in inList ) {
			if( disp.anime.isPlaying ) {
				disp.count ++;
				parentTr = disp.tr.parent;
			} else {
				// 停止してたら強制的に隠しておく
				disp.count = 0;
				disp.anime.gameObject.SetActive( false );
			}
		}
		
		if( parentTr != null )	parentTr.localScale = inScale;
	}
	// スキル用
	private void DispQueuedNum( Queue<SpNum> inQueue, List<SpNumDisp> inList, int depthOffset ) {
		// キューから表示情報を取得
		SpNum num = inQueue.Dequeue();
		
		// リスト中から再生が終わっているものを探し出す
		SpNumDisp choiceObj = null;
		// Same reuse rule as the label version, using the image's IsPlaying.
		SpNumDisp resetObj = null;
		int especialObjPriory = 0;
		foreach( SpNumDisp disp in inList ) {
			if( disp.anime.IsPlaying() ) {
				// 再生中
				// 表示順に関係するため一時表示してるもののうち一番古いものを保存しておく
				if( disp.count >= especialObjPriory ) {
					choiceObj = disp;
					especialObjPriory = disp.count;
				}
				// 再生が続いてる分だけ表示優先度を下げる(新しい表示が優先して見えるように
				disp.widget.depth--;
			} else {
				// 再生が終わっている
				// 何でも良い訳ではないので再生が終わってるけど幾つか決まってるタイプの場合はここで特別扱いする
				resetObj = disp;
			}
		}
		
		if( resetObj != null ) {
			choiceObj = resetObj;	// 終了しているオブジェクトがあれば最優先で選ぶ
		}
		
		// 再生対象の設定
		choiceObj.count = 0;
		// 表示するテキストデータの設定
		int pivot = choiceObj.SetNum( num.num );
		// 表示スケール調整
		choiceObj.tr.localPosition = new Vector3( ( 6 - pivot ) * (-20) * num.scale,	0, 0 );
		choiceObj.tr.localScale = Vector3.one * num.scale;
		
		// 表示物をアクティブにしてアニメを再生
		choiceObj.anime.Play();
		choiceObj.widget.depth = 100 + depthOffset;
	}
	/// <summary>
	/// Stopped images get Stop rather than SetActive(false); otherwise this matches the label
	/// version.
	/// </summary>
	private void UpdateListNumDisp( List<SpNumDisp> inList, Vector3 inScale ) {
		Transform parentTr = null;
		foreach( SpNumDisp disp in inList ) {
			if( disp.anime.IsPlaying() ) {
				disp.count ++;
				parentTr = disp.tr.parent;
			} else {
				// 停止してたら強制的に隠しておく
				disp.count = 0;
				disp.anime.Stop();
			}
		}
		
		if( parentTr != null )	parentTr.localScale = inScale;
	}

	// 状態異常情報やステータス増減情報
	private void DispQueuedAbnormal( Queue<DispStatus> inQueue, List<AbnormalDisp> inList, int depthOffset ) {
		// キューから表示情報を取得
		DispStatus disp = inQueue.Dequeue();
		
		// リスト中から再生が終わっているものを探し出す
		AbnormalDisp choiceObj = null;
		// Same reuse rule. With the single slot, ProjectUpdate only calls this once the slot has
		// stopped, so that slot is the one chosen.
		AbnormalDisp resetObj = null;
		int especialObjPriory = 0;
		foreach( AbnormalDisp dispObj in inList ) {
			if( dispObj.anime.isPlaying ) {
				// 再生中
				// 表示順に関係するため一時表示してるもののうち一番古いものを保存しておく
				if( dispObj.count >= especialObjPriory ) {
					choiceObj = dispObj;
					especialObjPriory = dispObj.count;
				}
				// 再生が続いてる分だけ表示優先度を下げる(新しい表示が優先して見えるように
				dispObj.widget.depth--;
			} else {
				// 再生が終わっている
				// 何でも良い訳ではないので再生が終わってるけど幾つか決まってるタイプの場合はここで特別扱いする
				resetObj = dispObj;
			}
		}
		
		if( resetObj != null ) {
			choiceObj = resetObj;	// 終了しているオブジェクトがあれば最優先で選ぶ
		}
		
		// 再生対象の設定
		choiceObj.count = 0;
		// 表示するテキストデータの設定
		string clipName = null;
		int index = (int)disp;
		// Values past the table (anything after INSTANT_DEATH that reaches this queue) are
		// dequeued and dropped here, with only the chosen slot's count reset.
		if( index >= DispStatusInfoList.Length ) {
			return;
		}
		DispStatusInfo info = DispStatusInfoList[(int)disp];
		choiceObj.text.text = info.text;
		clipName = info.clipName;
		// A fontSize of 0 or less means the slot's captured default size; rows AUTO_HEAL to
		// BREAK_CANCEL use 30.
		if( info.fontSize <= 0 ) {
			choiceObj.text.fontSize = choiceObj.defFontSize;
		} else {
			choiceObj.text.fontSize = info.fontSize;
		}
		// Only the MISS row sets isDefault, so Miss keeps the prefab's colours and spacing while
		// every other row applies its own.
		if( info.isDefault ) {
			choiceObj.text.gradientTop			= choiceObj.defColorInfo.gradientTop;
			choiceObj.text.gradientBottom		= choiceObj.defColorInfo.gradientBottom;
			choiceObj.text.effectStyle			= choiceObj.defColorInfo.effect;
			choiceObj.text.effectColor			= choiceObj.defColorInfo.effectColor;
			choiceObj.text.spacingX				= choiceObj.defSpacingX;
		} else {
			choiceObj.text.gradientTop			= info.colorInfo.gradientTop;
			choiceObj.text.gradientBottom		= info.colorInfo.gradientBottom;
			choiceObj.text.effectStyle			= info.colorInfo.effect;
			choiceObj.text.effectColor			= info.colorInfo.effectColor;
			choiceObj.text.spacingX				= info.spacingX;
		}
		//	アイコンを変更する場合
		if( info.iconName != null ) {
			choiceObj.icon.spriteName = info.iconName;
			choiceObj.icon.gameObject.SetActive( true );
		} else {
			choiceObj.icon.gameObject.SetActive( false );
		}
		
		// 表示物をアクティブにしてアニメを再生
		choiceObj.anime.gameObject.SetActive( true );
		choiceObj.anime.Rewind();
		// A row's clip name plays that clip; null plays the Animation's default clip.
		if( clipName != null ) {
			choiceObj.anime.Play( clipName );
		} else {
			choiceObj.anime.Play();
		}
		choiceObj.widget.depth = 100 + depthOffset;
	}
	/// <summary>
	/// Unlike the number pools, the scale goes on each playing slot itself rather than on a parent,
	/// since the slot is a direct child of the HUD.
	/// </summary>
	private void UpdateListAbnormalDisp( List<AbnormalDisp> inList, Vector3 inScale ) {
		foreach( AbnormalDisp disp in inList ) {
			if( disp.anime.isPlaying ) {
				disp.count ++;
				disp.tr.localScale = inScale;
			} else {
				// 停止してたら強制的に隠しておく
				disp.count = 0;
				disp.anime.gameObject.SetActive( false );
			}
		}
	}
	
	// 親の変更で見た目のスケールが変わったものを補正することで元来の表示サイズに戻す
	private Vector3 CalcScaleToWorld( Vector3 inScale, Vector3 inParentScale ) {
		Vector3 result;
		result.x = Mathf.Approximately( inParentScale.x, 0.0f ) ? 1.0f : inScale.x / inParentScale.x;
		result.y = Mathf.Approximately( inParentScale.y, 0.0f ) ? 1.0f : inScale.y / inParentScale.y;
		result.z = Mathf.Approximately( inParentScale.z, 0.0f ) ? 1.0f : inScale.z / inParentScale.z;
		return result;
	}

	// ------------------------------------------------------------------------
	// ------------------------------------------------------------------------
	// 処理
	private bool CheckVisible() {
		if( !unit.IsVisible() ) {
			return false;
		}
		
		if( unit.IsStatic() ) {
			return false;
		}
		
		if( cameraManager.NowCameraType != CameraManager.CAMERA_TYPE.PLAYING ) {
			// Outside the playing camera, only bosses in raid or challenge modes stay visible.
			if( GameTypeExt.IsRaidType( gameManager.GameType ) || gameManager.GameType == GameManager.GAME_TYPE.CHALLENGE ) {
				// Raid/Challengeは表示したいけど他は撮影モードでは無表示
				bool isBoss = false;
				if( unit as CharController ) {
					CharController charCntr = unit as CharController;
					isBoss = CharTypeExt.IsBossType( charCntr.CharType );
				}
				if( !isBoss ) {
					return false;
				}
			} else {
				return false;
			}
		}

		if( unit.IsDead() ) {
			// 死体であれば非表示
			return false;
		}

		if( unit.IsForDeath() ) {
			// 破壊予定であれば
			if( destroyAnime.IsPlaying() == false ) {
				// 破壊中でなく
				if( CheckDispDamage() == false ) {
					// ダメージ表示中でないならば非表示
					return false;
				}
			}
		}
		return true;
	}
	/// <summary>
	/// True if any normal, critical or skill critical damage widget is still playing; heal and
	/// status widgets are not counted.
	/// </summary>
	private bool CheckDispDamage() {
		foreach( NumDisp disp in damageNormalDisp ) {
			if( disp.anime.isPlaying ) {
				return true;
			}
		}
		foreach( NumDisp disp in damageCriticalDisp ) {
			if( disp.anime.isPlaying ) {
				return true;
			}
		}
		foreach( SpNumDisp disp in damageSpCriticalDisp ) {
			if( disp.anime.IsPlaying() ) {
				return true;
			}
		}
		return false;
	}
	
	// 非表示になった際にアニメーションを停止して表示が残らないようする
	private void OnDisable() {
		foreach( NumDisp disp in damageNormalDisp ) {
			disp.anime.Stop();
		}
		foreach( NumDisp disp in damageCriticalDisp ) {
			disp.anime.Stop();
		}
		foreach( NumDisp disp in healDisp ) {
			disp.anime.Stop();
		}
		foreach( AbnormalDisp disp in abnormalDisp ) {
			disp.anime.Stop();
		}
		stoneAnime.Stop();		
	}
	
	/// <summary>
	/// Must be called once per frame after Initialize. Position and visibility come first, and the
	/// method returns early while hidden, so queues keep waiting. Then come the HP bars, targeting,
	/// queue dispatch, the boss gauge, status and effect scales, and last the lock-on state
	/// machine.
	/// </summary>
	public void ProjectUpdate( float deltaTime ) {
		// スクリーン表示への切り替え
		Camera camera = cameraManager.MainCamera;
		// The anchor is the unit's base position raised by its height, projected by the main
		// camera.
		Vector3 pos = camera.WorldToScreenPoint( Unit.BasePosition + Vector3.up * Unit.Height );
		// そのままだとハマリが判定が浅くなるのでデプスを0にして浅いところでハマるのを避ける
		pos.z = 0;
		// ３DワールドからGUIを表示しているカメラの２dワールドに変換（０がワールドの中心で-640から/480の範囲）
		pos = GUICamera.ScreenToWorldPoint( pos );
		
		// 表示判定切り替え
		if( !isVisible ) {
			// 非表示から表示への切り替わるとき
			if( CheckVisible() ) {
				// 表示
				gameObject.SetActive( true );
				isVisible = true;
			}
		} else {
			// 表示から非表示への切り替わるとき
			if( !CheckVisible() ) {
				// 非表示
				gameObject.SetActive( false );
				isVisible = false;
			}
		}
		// 非表示時は更新が必要ないので下に行かないように
		if( !isVisible ) {
			return;
		}
		
		// 攻撃対象状態に従って攻撃対象マーカーの表示を切り替える
		aimedMarker.gameObject.SetActive( isAimed );
		
		bool dispIsStone = false;
		
		// ガード攻撃など可視状態が範囲外になると見つけるなったり、
		// close後にそもそも更新がないので、非表示動作をする。
		myTransform.position = pos;

		// Added to localPosition after the world placement, so the lift is in local units.
		Vector3 offset = Vector3.up * guiOffset;

		myTransform.localPosition += offset;
		
		// キャラに応じて全体スケールの整理
		float scale = 1.0f;
		// Boss CharController units get a HUD scale of 2; the pooled numbers and effects below are
		// divided back by it through CalcScaleToWorld, so they keep their prefab size.
		if( unit as CharController ) {
			CharController charCntr = unit as CharController;
			if( CharTypeExt.IsBossType( charCntr.CharType ) ) {
				scale *= 2;
			}
		}
		// 石化しているか
		if( unit.DispStoneEff ) {
			dispIsStone = true;
		}
		// 全体のスケールを戻す
		Vector3 baseScale = new Vector3( scale, scale, 1 );
		// z stays 1, so depth is not scaled.
		myTransform.localScale = baseScale;
		
		// HPゲージを更新
		float hpRate = Unit.HpRate;
		gauge.fillAmount = hpRate;
		// HPゲージのクローガーゲージの表示
		if( gaugeAnimCount <= 0 ) {
			gaugeDmg.fillAmount = 0;
		} else if( gaugeAnimCount >= GAUGE_ANIM_TIME ) {
			// 待機時間中
			gaugeAnimHp = gaugeAnimBaseHp;
			gaugeDmg.fillAmount = gaugeAnimHp;
		} else {
			// 減少中
			// 減少割合をカウンタから算出して表示に反映
			float time = gaugeAnimCount / GAUGE_ANIM_TIME;
			gaugeAnimHp = Mathf.Lerp( hpRate, gaugeAnimBaseHp, time );
			gaugeDmg.fillAmount = gaugeAnimHp;
		}
		
		//	カースの表示
		gaugeCurse.fillAmount = unit.IsCursed ? 1f : 0f;
		
		// ターゲットにされた時の演出
		if( isAimed != dispIsAimed && isAimed ) {
			aimedMarker.tweenGroup = 1;
			aimedMarker.Play( true );
			aimedMarker.tweenGroup = 0;
			aimedMarker.Play( true );
		}
		// 次の表示判定に反映する用
		dispIsAimed = isAimed;
		
		// ゲージアニメ時間の減算
		if( gaugeAnimCount > 0 ) {
			// The counter runs down after drawing, so the first frame after a hit shows the full
			// hold value.
			gaugeAnimCount = Mathf.Max( 0, gaugeAnimCount - deltaTime );
		}
		// ここまでの表示判定に使っていたステータスを初期化
		isAimed = false;

		// 各数字表示系
		if( damageNormalInterval > 0 ) {
			// A frame either spends interval time or dequeues one entry, never both, so at most
			// one number per queue appears each DISP_NORMAL_INTERVAL plus a frame. For example,
			// three hits arriving together show at 0 s, about 0.5 s and about 1.0 s.
			damageNormalInterval = Mathf.Max( 0f, damageNormalInterval - deltaTime );
		} else if( 0 < damageNormalQueue.Count ) {
			DispQueuedNum( damageNormalQueue, damageNormalDisp, 0 );
			damageNormalInterval = DISP_NORMAL_INTERVAL;
		}
		// Called every frame even with nothing queued, to age and hide the widgets and keep their
		// parent at prefab size.
		UpdateListNumDisp( damageNormalDisp, CalcScaleToWorld( damageNormalDispBaseScale, baseScale ) );
		
		if( damageCriticalInterval > 0 ) {
			damageCriticalInterval = Mathf.Max( 0f, damageCriticalInterval - deltaTime );
		} else if( 0 < damageCriticalQueue.Count ) {
			// A depth offset of -3 puts critical labels under normal ones; skill criticals and
			// heals use +3.
			DispQueuedNum( damageCriticalQueue, damageCriticalDisp, -3 );
			damageCriticalInterval = DISP_CRITICAL_INTERVAL;
		}
		UpdateListNumDisp( damageCriticalDisp, CalcScaleToWorld( damageCriticalDispBaseScale, baseScale ) );
		
		if( damageSpCriticalInterval > 0 ) {
			damageSpCriticalInterval = Mathf.Max( 0f, damageSpCriticalInterval - deltaTime );
		} else if( 0 < damageSpCriticalQueue.Count ) {
			DispQueuedNum( damageSpCriticalQueue, damageSpCriticalDisp, 3 );
			damageSpCriticalInterval = DISP_SKILL_INTERVAL;
		}
		UpdateListNumDisp( damageSpCriticalDisp, CalcScaleToWorld( damageSpCriticalDispBaseScale, baseScale ) );
		
		if( healInterval > 0 ) {
			healInterval = Mathf.Max( 0f, healInterval - deltaTime );
		} else if( 0 < healQueue.Count ) {
			DispQueuedNum( healQueue, healDisp, 3 );
			healInterval = DISP_HEAL_INTERVAL;
		}
		UpdateListNumDisp( healDisp, CalcScaleToWorld( healDispBaseScale, baseScale ) );
		
		// 状態異常/ステータス変化情報
		if( abnormalDisp[0].anime.isPlaying == false && 0 < abnormalQueue.Count ) {
			DispQueuedAbnormal( abnormalQueue, abnormalDisp, 0 );
		}
		UpdateListAbnormalDisp( abnormalDisp, CalcScaleToWorld( abnormalDispBaseScale, baseScale ) );

		// ボス用発動ゲージ処理
		if( bossActionGauge != null ) {
			// The boss gauge is fed 0 during time stops, so its countdown freezes.
			bossActionGauge.ProjectUpdate( timeStopMangaer.IsAnyStop() ? 0 : deltaTime );	// 時止めの間は更新しない
			// active stays false, hiding the cool-down gauge, unless no boss gauge clip is playing
			// and the action is not a boss action.
			bool active = false;
			if( unit as CharController ) {
				CharController charController = unit as CharController;
				if( !bossActionGauge.IsPlaying() ) {
					if( !ActionBaseExt.IsBossAction( charController.ActionSkill ) ) {
						// CTゲージがあると邪魔だから
						float cd = charController.ActionSkill.CoolDownRest();
						// CoolDownRest's result drives the fill, and the label shows CoolDownCount
						// rounded up (2.1 shows 3). The label is hidden once the rest reaches 0.
						activeGauge.fillAmount = cd;	// CTが残っている場合はcdが0～1で帰ってくる
						// タイマー表示 動きはActionCountGageControllerから
						if( cd > 0.0f ) {
							activeGaugeCount.enabled = true;
							activeGaugeCount.text = Mathf.CeilToInt( charController.ActionSkill.CoolDownCount ).ToString();
						} else {
							activeGaugeCount.enabled = false;
						}
						// Shown only while the unit reports itself available.
						active = charController.IsAvailable();
					}
				}
			}
			activeGauge.gameObject.SetActive( active );
		}
		
		// ステータス表示アニメ
		if( statusUpAnime.IsPlaying() ) {
			statusUpAnime.transform.localScale = CalcScaleToWorld( statusUpAnimBaseScale, baseScale );
		} else {
			statusUpAnime.Stop();
		}
		if( statusDownAnime.IsPlaying() ) {
			statusDownAnime.transform.localScale = CalcScaleToWorld( statusDownAnimBaseScale, baseScale );
		} else {
			statusDownAnime.Stop();
		}
		// Buff and debuff popups take turns: a new entry waits until neither is playing.
		if( statusUpAnime.IsPlaying() == false && statusDownAnime.IsPlaying() == false && 0 < statusQueue.Count ) {
			DispStatus disp = statusQueue.Dequeue();
			switch( disp ) {
				case DispStatus.PHYSATK_UP:
				case DispStatus.MAGICATK_UP:
				case DispStatus.PHYSDEF_UP:
				case DispStatus.MAGICDEF_UP:
				case DispStatus.AVOID_UP:
				case DispStatus.SPEED_UP:
				case DispStatus.COOLTIME_UP:
				case DispStatus.CRITICAL_UP:
				case DispStatus.WEIGHT_UP:
					// The index is the offset inside the UP block, so SPEED_UP - PHYSATK_UP = 6
					// selects DispStatusName[6]; the DOWN block uses the same table from
					// PHYSATK_DOWN.
					statusUpAnimeText.text = DispStatusName[(int)disp - (int)DispStatus.PHYSATK_UP];
					statusUpAnime.Play();
					break;
				case DispStatus.PHYSATK_DOWN:
				case DispStatus.MAGICATK_DOWN:
				case DispStatus.PHYSDEF_DOWN:
				case DispStatus.MAGICDEF_DOWN:
				case DispStatus.AVOID_DOWN:
				case DispStatus.SPEED_DOWN:
				case DispStatus.COOLTIME_DOWN:
				case DispStatus.CRITICAL_DOWN:
				case DispStatus.WEIGHT_DOWN:
					statusDownAnimeText.text = DispStatusName[(int)disp - (int)DispStatus.PHYSATK_DOWN];
					statusDownAnime.Play();
					break;
				// Members not listed here, HEALPOW_UP and HEALPOW_DOWN included, are dequeued
				// without any popup.
				default:
					break;
			}
		}
		
		// ゲームの進行状態に依存する表示
		if( gameManager.GameState == GameManager.GAME_STATUS.PLAYING ) {
			// 石化演出の有効切り替え
			if( dispIsStone ) {
				// 石化状態反映切り替え
				stoneAnime.gameObject.SetActive( true );
				// Rewind and Play are issued on every frame the stone flag is set.
				stoneAnime.Rewind();
				stoneAnime.Play();
			} else {
				if( !isVisible || stoneAnime.isPlaying == false ) {
					stoneAnime.gameObject.SetActive( false );
				}
			}
			stoneAnime.gameObject.transform.localScale = CalcScaleToWorld( stoneAnimBaseScale, baseScale );
			
			bool dispDeathCount = false;
			if( unit as CharController ) {
				CharController charCntr = unit as CharController;
				if( charCntr.IsInstantDeath ) {
					// Looks for the effective INSTANT_DEATH buff; if more than 0.01 s remains, its
					// duration is shown as a countdown.
					BuffParameter param = charCntr.BuffList.Find( ( BuffParameter bp ) => {
						return bp.effective
							&& bp.abnormalParam != null
							&& bp.abnormalParam.type == AbnormalStatus.TYPE.INSTANT_DEATH;
					} );
					if( param != null && 0.01f < param.DurationTime ) {
						deathCountText.text = Mathf.CeilToInt( param.DurationTime ).ToString();
						deathCountText.gameObject.transform.localScale = CalcScaleToWorld( deathCountTextBaseScale, baseScale );
						// Alpha is the fractional part of the remaining time, so each second fades
						// out; 2.4 s shows "3" at alpha 0.4.
						float alpha = param.DurationTime - Mathf.Floor( param.DurationTime );
						deathCountText.gradientTop		= new Color( deathCountText.gradientTop.r,
																	deathCountText.gradientTop.g,
																	deathCountText.gradientTop.b, alpha );
						deathCountText.gradientBottom	= new Color( deathCountText.gradientBottom.r,
																	deathCountText.gradientBottom.g,
																	deathCountText.gradientBottom.b, alpha );
						dispDeathCount = true;
					}
				}
			}
			deathCountText.gameObject.SetActive( dispDeathCount );
		} else {
			// 進行状態に依存する表示であれば停止しておく
			stoneAnime.gameObject.SetActive( false );
			deathCountText.gameObject.SetActive( false );
		}

		// 発動破壊を更新
		if( actionBreakAnime.IsPlaying() ) {
			actionBreakAnime.gameObject.transform.localScale = CalcScaleToWorld( actionBreakAnimBaseScale, baseScale );
		} else {
			actionBreakAnime.Stop();
		}
		// クリティカルを更新
		if( criticalAnime.IsPlaying() ) {
			criticalAnime.gameObject.transform.localScale = CalcScaleToWorld( criticalAnimBaseScale, baseScale );
		} else {
			criticalAnime.Stop();
		}
		// シナジーを更新
		if( synergyAnime.IsPlaying() ) {
			synergyAnime.gameObject.transform.localScale = CalcScaleToWorld( synergyAnimBaseScale, baseScale );
		} else {
			synergyAnime.Stop();
		}
		// 破壊を更新
		if( destroyAnime.IsPlaying() ) {
			destroyAnime.gameObject.transform.localScale = CalcScaleToWorld( destroyAnimBaseScale, baseScale );
		} else {
			destroyAnime.Stop();
		}
		
		// ロックオンを切り替え
		if( lockOnAnime != null ) {
			// Advances one step per frame. START is consumed on the first frame after
			// ReqLockOn(true), and calling ReqLockOn(true) again during LOOP restarts the intro.
			switch( lockOnStatus ) {
				case LockOnStatus.NONE:
					lockOnAnime.gameObject.SetActive( false );
					break;
				case LockOnStatus.START:
					lockOnAnime.gameObject.SetActive( true );
					lockOnAnime.Rewind();
					lockOnAnime.Play( "PlayerHP_Target_In" );
					lockOnStatus = LockOnStatus.WAIT;
					break;
				case LockOnStatus.WAIT:
					if( lockOnAnime.IsPlaying( "PlayerHP_Target_In" ) == false ) {
						// 開始モーションが終わったならループモーションを再生
						lockOnAnime.Rewind();
						lockOnAnime.Play( "PlayerHP_Target_Loop" );
						lockOnStatus = LockOnStatus.LOOP;
					}
					break;
				default:
					break;
			}
		}
	}
	
	// ダメージに関するデータをセットする
	public void SetDamage( int inDamage, bool isCritical, bool isSkill, bool isSynergy, float inSpScale ) {
		if( inDamage < 0 ) {
			return;	// マイナス表記はおかしいよね
		}
		if( 999999 < inDamage ) {
			inDamage = 999999;
		}
		
		if( isSkill ) {
			// リクエスト自体がスキルか通常だけなのでスキルでのクリティカル判定の削除
			if( isCritical && 0 < damageSpCriticalDisp.Count ) {
				damageSpCriticalQueue.Enqueue( new SpNum( inDamage, inSpScale ) );
			} else {
				damageCriticalQueue.Enqueue( new Num( inDamage, isSynergy, inSpScale ) );
			}
		} else {
			damageNormalQueue.Enqueue( new Num( inDamage, isSynergy ) );
		}
		
		// HPゲージ更新
		if( 0 < inDamage ) {
			// When no trail is running, the start rate is the current HP rate. During a run it is
			// the value drawn on the last frame, so rapid hits continue from where the trail was
			// and the 1 s timer restarts.
			if( gaugeAnimCount <= 0 ) {
				gaugeAnimHp = Unit.HpRate;	// 現在値に即時更新
			}
			gaugeAnimBaseHp = gaugeAnimHp;
			
			// カウント値をリセットして更新
			gaugeAnimCount = GAUGE_ANIM_WAIT + GAUGE_ANIM_TIME;
		}
	}
	// 回復に関するキューを登録
	public void SetHeal( int inHeal ) {
		// Heal numbers use default colours and scale 1; zeroing the counter hides the damage trail
		// on the next frame.
		healQueue.Enqueue( new Num( inHeal ) );
		gaugeAnimCount = 0;	// 回復でクローガーゲージが移動したくないのでゼロ
	}
	
	// 異常状態やステータス変化に関するデータをセットする
	public void SetStatus( DispStatus inStatus ) {
		switch( inStatus ) {
			case DispStatus.PHYSATK_UP:
			case DispStatus.MAGICATK_UP:
			case DispStatus.PHYSDEF_UP:
			case DispStatus.MAGICDEF_UP:
			case DispStatus.AVOID_UP:
			case DispStatus.SPEED_UP:
			case DispStatus.COOLTIME_UP:
			case DispStatus.CRITICAL_UP:
			case DispStatus.WEIGHT_UP:
			case DispStatus.PHYSATK_DOWN:
			case DispStatus.MAGICATK_DOWN:
			case DispStatus.PHYSDEF_DOWN:
			case DispStatus.MAGICDEF_DOWN:
			case DispStatus.AVOID_DOWN:
			case DispStatus.SPEED_DOWN:
			case DispStatus.COOLTIME_DOWN:
			case DispStatus.CRITICAL_DOWN:
			case DispStatus.WEIGHT_DOWN:
				statusQueue.Enqueue( inStatus );
				break;
			default:	// その他
				abnormalQueue.Enqueue( inStatus );
				break;
		}
	}
	
	// 発動破壊をリクエスト
	public void ReqActionBreak() {
		// These only start the effect; ProjectUpdate rescales it while it plays and stops it
		// afterwards.
		actionBreakAnime.Play();
	}
	
	// クリティカルをリクエスト
	public void ReqCritical() {
		criticalAnime.Play();
	}
	
	// シナジーをリクエスト
	public void ReqSynergy() {
		synergyAnime.Play();
	}
	
	// 破壊をリクエスト
	public void ReqDestroy() {
		destroyAnime.Play();
	}
	
	// ロックオン表示
	public void ReqLockOn( bool sw ) {
		// true moves to START and false to NONE; the next ProjectUpdate then plays or hides the
		// mark.
		lockOnStatus = sw ? LockOnStatus.START : LockOnStatus.NONE;
	}

	// ボス発動ゲージ制御
	public void ReqBossActionGauge( BossActionGaugeStatus inStatus, float inTime=0 ) {
		if( bossActionGauge != null ) {
			bossActionGauge.Play( inStatus, inTime );
		}
	}
	
	// リソース読み込み前・リソース読み込み中に発動破壊アニメを表示したくない場合
	public void SetPauseBreakDisp( bool inSw ) {
		// true clears autoPlay on the break effect, and false sets it.
		actionBreakAnime.autoPlay = !inSw;
	}
}
