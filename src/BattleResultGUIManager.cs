/*
 * Runs the battle result screen as a step-by-step state machine. The owner calls Initialize, may
 * add rewards through AddTreasureBox and SetLeaderReward, then calls Load to start loading assets
 * and Open to show the screen, and polls IsEnd. Each ProjectUpdate call moves the private proc
 * value forward: loading, GUI construction in InitGUI, then one of three paths chosen by game
 * type. Normal quests show experience bars, level-up windows, treasure boxes and gold; raid and
 * challenge show boss damage, party and ranking; PVP shows win or lose, points and rank. Every
 * path then shows friend windows one at a time and waits for a tap before reaching END. The nested
 * ExpGauge, Item, LeaderReward and IncreaseNum types hold the progress of each animation, and
 * holding a touch lets the counting waits finish within one frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AEAuth3;

/// <summary>
/// バトル終了GUI管理クラス
/// </summary>
public class BattleResultGUIManager
{
	// 状態
	private enum Proc
	{
		/// <summary>
		/// Starting state set by Initialize. ProjectUpdate has no case for it, so nothing happens
		/// until Load moves it to LOAD.
		/// </summary>
		NONE,               // 何もせずボール確認中
		LOAD,               // ロード開始
		/// <summary>
		/// ProjectUpdate has no case for this state either, so the screen stays here after loading
		/// starts until Open moves it to OPEN.
		/// </summary>
		LOAD_WAIT,          // ロード待ち
		OPEN,               // 表示開始
		OPEN_WAIT,          // 開始待ち
		USER_START,         // ユーザー経験値ゲージ表示開始
		USER_WAIT,          // ユーザー経験値ゲージ表示待ち
		USER_LVUP,          // ユーザーレベルアップ表示中
		CHAR_START,         // キャラ経験値ゲージ表示開始
		CHAR_WAIT,          // キャラ経験値ゲージ表示待ち
		CHAR_LVUP_START,    // キャラレベルアップ開始
		CHAR_LVUP_WAIT,     // キャラレベルアップ待ち
		CHAR_LVUP_END,      // キャラレベルアップ表示終了処理
		BOX_START,          // 宝箱アニメ開始
		BOX_WAIT,           // 宝箱アニメ待ち
		LEADER_WAIT,        // リーダー報酬
		SCORE_START,        // 修練スコアアニメ開始
		SCORE_WAIT,         // 修練スコアアニメ待ち
		GOLD_START,         // ゴールドアニメ開始
		GOLD_WAIT,          // ゴールドアニメ待ち
		RAIDBOSS_START,     // RAIDボスダメージアニメ開始
		RAIDBOSS_WAIT,      // RAIDボスダメージアニメ待ち
		RAIDPARTY_START,    // RAIDポスダメージ表示開始
		RAIDPARTY_WAIT,     // RAIDポスダメージ表示待ち
		RAIDRANKING_START,  // RAIDランキング表示開始
		RAIDRANKING_WAIT,   // RAIDランキング表示待ち
		PVPRESULT_START,    // PVP戦闘結果表示開始
		PVPRESULT_WAIT,     // PVP戦闘結果表示待ち
		PVPSCORE_START,     // PVPスコアアニメ開始
		PVPSCORE_WAIT,      // PVPスコアアニメ待ち
		PVPRANK_WAIT,       // PVPランクアニメ待ち
		FRIEND,             // フレンド（エリアクリア時）
		FRIEND_WAIT,        // フレンド（エリアクリア時）
		/// <summary>
		/// Reached after the last friend window. Only a press on the full-screen collider or the
		/// back button moves on, and not while the SNS button is busy.
		/// </summary>
		WAIT,               // 終了待ち
		/// <summary>
		/// Final state reported by IsEnd. Open also sets it directly for a loss or when the quest
		/// disables the result.
		/// </summary>
		END,                // 終了確認
	};

	// 経験値ゲージ
	private abstract class ExpGauge
	{
		/// <summary>
		/// Animates one experience bar through as many level-ups as the gained experience covers.
		/// The subclasses supply the level cap and the experience each level needs, and a
		/// requirement of 0 means the level is capped. The caller fills nowExp, nowLv, addExp and
		/// the UI references, calls Init once, then calls Update until it returns false. nowExp is
		/// the experience already held inside the current level.
		/// </summary>
		public int nowExp;
		public int nowLv;
		/// <summary>
		/// Experience still to be shown. Init and each level-up in Update subtract the part used to
		/// fill the current bar, so this holds whatever overflows into later levels.
		/// </summary>
		public int addExp;
		/// <summary>
		/// Target fill for the current bar, as a 0..1 fraction. A value of 999 means the bar must
		/// fill completely and roll over to the next level, and Update tells the two cases apart by
		/// checking end &lt; 1.
		/// </summary>
		public float end;
		/// <summary>
		/// Fill per second. It is gaugeSpeedFast while more than one level remains below the cap,
		/// and gaugeSpeedLast for a bar that stops partway or is the last one before the cap.
		/// </summary>
		public float  speed;
    /// <summary>
    /// Set when the bar has nothing left to do, and Update then returns false at once. The
    /// character and tactical gauges are created with this already true, so a gauge that never
    /// reaches Init counts as finished.
    /// </summary>
    public bool isEnd;
		public UISprite gauge;
		public Animation anime;
		public UILabel numExp;
		public UILabel numLv;
		public AEAuth3.NGUIAEImage lvUpAnime;
    public AEAuth3.NGUIAEImage lvUpAnime2;
    public string lvUpSe;
    /// <summary>
    /// Level before the animation, copied in Init. The state machine compares it with nowLv to
    /// decide whether to show a level-up window.
    /// </summary>
    public int initialLv;

		public abstract int GetMaxLevel();
		public abstract int GetNextLevelExp(int inLv);

		// コンストラクタ
		protected ExpGauge()
		{
		}

    // 初期化
    public void Init()
		{
      // Must be captured before any Update call, because Update raises nowLv.
      initialLv = nowLv;

      int nextLvExp = GetNextLevelExp( nowLv );
			// A requirement of 0 means the level is at or above the cap. The bar is shown full and
			// the gained experience is dropped.
			if( nextLvExp == 0) {
        gauge.fillAmount = 1.0f;
				end = 1.0f;
				addExp = 0;
        isEnd = true;
			}else{
        // Starting fill: for example, 80 of 100 gives 0.8. It is clamped in case stored experience
        // exceeds the requirement.
        float percent = (float)nowExp / (float)nextLvExp;
				gauge.fillAmount = Mathf.Clamp01( percent );
				// Overflow case, for example nowExp 80, requirement 100, addExp 50. Since 130 >
				// 100, end becomes 999 and addExp keeps 30 for the next level. An exact fit
				// (addExp 20) takes the else branch with end 1.0; Update then levels up with
				// nothing left and shows an empty bar.
				if( nowExp + addExp > nextLvExp) {
					end      = 999f;
					addExp   -= nextLvExp - nowExp;
					// The bar that leads to the final level (nowLv == max - 1) uses the slow
					// speed; earlier roll-overs use the fast one.
					speed    = nowLv < GetMaxLevel() - 1 ? BattleResultGUIManager.gaugeSpeedFast : BattleResultGUIManager.gaugeSpeedLast;
				}else{
					// Case with no overflow: nowExp 40, addExp 30 and requirement 100 give end
					// 0.7, with no experience carried over.
					end      = (float)(nowExp+addExp) / (float)nextLvExp;
					addExp   = 0;
					speed    = BattleResultGUIManager.gaugeSpeedLast;
				}
        isEnd = false;
      }
		}

    // 更新
    public bool Update( float deltaTime )
    {
      // A finished or capped gauge reports no work, so WaitCharaExpGaugeDisp and
      // WaitUserExpGaugeDisp treat it as done.
      if( isEnd ) {
        return false;
      }

      // Progress is read back from the sprite each call, so the sprite's fillAmount is the only
      // record of the bar's position.
      float now = gauge.fillAmount;

      // The bar is full, so one level-up is applied here before animation continues.
      if( now >= 1.0f ) {
        int lvNext = nowLv + 1;
        // Guard against going past the cap. The label is clamped to the cap and the animation
        // stops with the bar as it is.
        if( lvNext > GetMaxLevel() ) {
          nowLv = GetMaxLevel();
          numLv.text = nowLv.ToString();
          isEnd = true;
          return false;
        }
        nowLv = lvNext;

        numLv.text = nowLv.ToString();
        // Both effects and the sound are optional. The tower gauge is the only one that sets
        // lvUpAnime2.
        if( lvUpAnime != null ) {
          NGUIAEImageExt.Play( lvUpAnime );
        }
        if( lvUpAnime2 != null ) {
          NGUIAEImageExt.Play( lvUpAnime2 );
        }
        if( !string.IsNullOrEmpty( lvUpSe ) ) {
          SoundManager.Play( lvUpSe );
        }
        // Reaching the cap ends the animation with the bar left full, and any remaining addExp is
        // never shown.
        if( nowLv == GetMaxLevel() ) {
          isEnd = true;
          return false;
        }
        // Continuing the Init example: 30 remain and the next level needs 200, so end = 0.15,
        // addExp becomes 0, and the bar restarts from 0 at the slow speed. Had 250 remained, end
        // would stay 999 and addExp would become 50 for another roll-over.
        if ( addExp > 0 ) {
          int nextLvExp = GetNextLevelExp( nowLv );
          if( addExp > nextLvExp ) {
            end      = 999f;
            addExp   -= nextLvExp;
            speed    = nowLv < GetMaxLevel() - 1 ? BattleResultGUIManager.gaugeSpeedFast : BattleResultGUIManager.gaugeSpeedLast;
          }else{
            end      = (float)addExp / (float)nextLvExp;
            addExp   = 0;
            speed    = BattleResultGUIManager.gaugeSpeedLast;
          }
          // Resets only the local position; the lines below write it back to the sprite.
          now = 0;
        }else{
          // An exact fill leaves no experience, so the new level is shown with an empty bar and
          // the animation ends.
          gauge.fillAmount = 0.0f;
          isEnd = true;
          return false;
        }
      }

      // While the screen is held, ProjectUpdate passes deltaTime 1.0, so each call then advances a
      // full second's worth of fill.
      now += deltaTime * speed;

      // Taking the minimum with end stops the bar at its target. With end at 999 the bar keeps
      // growing until the full-bar branch above runs on a later call.
      gauge.fillAmount = Mathf.Min( now, end );
      // Only a partial target can finish here. A target of 999 or 1.0 always returns true, so the
      // level-up is handled on the next call.
      if( end < 1.0f) {
        isEnd = now < end ? false : true;
        return !isEnd;
      }

      return true;
    }
	}

	// ユーザー経験値ゲーム
	private class UserExpGauge : ExpGauge
	{
		/// <summary>
		/// Cap and per-rank requirement come from UserUtil's user-rank data. The next override
		/// returns 0 at or past the cap, which ExpGauge.Init treats as a full, finished bar.
		/// </summary>
		public override int GetMaxLevel()
		{
  		return UserUtil.GetMaxUserRank();
		}

		public override int GetNextLevelExp(int inLv)
		{
			if( inLv >= GetMaxLevel() ) {
				return 0;
			}
  		return UserUtil.GetNextUserRankExp(inLv);
		}
	}

	// キャラの経験値ゲージ
	private class CharExpGauge : ExpGauge
	{
		/// <summary>
		/// Character whose rarity, type, limit-over count and level type decide the cap and
		/// requirements. It must be set before Init, because both overrides read it.
		/// </summary>
		public CharController chara;

		// 初期化
		new public void Init( CharController inChara )
		{
			// Declared with new, so it hides the base Init rather than overriding it. Code holding
			// an ExpGauge reference must cast to reach this version, as InitGUI does, or chara
			// stays unset.
			chara = inChara;
      Init();
		}

		public override int GetMaxLevel()
		{
  		return CharBaseData.MaxLv( chara.Rarelity, chara.CharType, chara.UserData.limitOverNum );
		}

		public override int GetNextLevelExp(int inLv)
		{
			if( inLv >= GetMaxLevel() ) {
				return 0;
			}
  		return CharUtil.GetNextLevelExp( chara.LevelType, inLv );
		}
	}

	// タワーの経験値ゲーム
	private class TowerExpGauge : ExpGauge
	{
		/// <summary>
		/// Replaces the user gauge in tower quests and reads guild level data through UserUtil.
		/// </summary>
		public override int GetMaxLevel()
		{
  		return UserUtil.GetMaxGuildLevel();
		}

		public override int GetNextLevelExp(int inLv)
		{
			if( inLv >= GetMaxLevel() ) {
				return 0;
			}
  		return UserUtil.GetNextGuildLevelExp(inLv);
		}
	}
    // 戦術経験値ゲーム
    private class TacticalFormExpGauge : ExpGauge
    {
        /// <summary>
        /// Gauge for the tactical form level shown next to the character bars. InitGUI stores it in
        /// charExp under key -1.
        /// </summary>
        public override int GetMaxLevel()
        {
            return UserUtil.GetMaxTacticalFormLevel();
        }

        public override int GetNextLevelExp( int inLv )
        {
            if( inLv >= GetMaxLevel() ) {
                return 0;
            }
            return UserUtil.GetNextTacticalFormLevelExp( inLv );
        }
    }

  // アイテム
  private class Item
	{
		/// <summary>
		/// One reward icon in the treasure box row. Play attaches it to a newly created icon object
		/// and starts its clip with autoPlay off. Update then advances the clip time by hand after
		/// a per-icon delay and returns true while the clip is still playing.
		/// </summary>
		protected int id;
		protected int num;
		protected AEAuth3.NGUIAEImage anim;
		/// <summary>
		/// Seconds left before this icon starts moving. StartTreasureBoxDisp gives each icon
		/// boxAnimDiff more delay than the one before it.
		/// </summary>
		protected float wait;
		/// <summary>
		/// Makes sure the pickup sound plays only once per icon.
		/// </summary>
		protected bool se;

		// コンストラクタ
		public Item( int inId, int inNum )
		{
			id = inId;
			num = inNum;
			anim = null;
			wait = 0;
			se = false;
		}

		// 表示開始
		public void Play( GameObject inObj, AEAuth3.SourceClip inClip, float inWaitOfst, int inDepthOfst )
		{
			// With autoPlay off, the clip moves only when Update advances playTime.
			anim = inObj.GetComponent<AEAuth3.NGUIAEImage>();
			anim.sourceClip = inClip;
			anim.autoPlay = false;
			NGUIAEImageExt.Play( anim );

			// panel depth 変更
			UIWidget widget = inObj.GetComponent<UIWidget>();
			// Raising depth by the caller's offset (the item index) draws later icons above
			// earlier ones.
			widget.depth += inDepthOfst;

			// アイコン設定
			Transform icon = ProjectUtil.findObj( inObj.transform, "icon_item" );
			ItemData n_data = new ItemData( id, 1 );
			ItemIcon.setItemIcon( icon, n_data.model );

			UILabel label = ProjectUtil.GetComponentFromObj<UILabel>( icon.transform, "num_stack" );
			UISprite base_sprite = ProjectUtil.GetComponentFromObj<UISprite>( icon.transform, "base" );

      // A count of 0 or 1 hides the stack number and clears its backing sprite; larger counts are
      // printed.
      if ( num <= 1 ) {
        label.text = string.Empty;
        base_sprite.spriteName = null;
      } else {
        label.text = num.ToString();
      }

			wait = inWaitOfst;
		}

		// 表示開始
		public void Play( GameObject inObj, float inWaitOfst, int inDepthOfst )
		{
			// Picks the clip from the item id and sourceClipPath through RewardTreasureBox, then
			// uses the overload above for the rest of the setup.
			AEAuth3.SourceClip clip = AssetUtil.GetAssetBundle( RewardTreasureBox.GetSourceClipRarelity(id, sourceClipPath) ) as AEAuth3.SourceClip;
			Play( inObj, clip, inWaitOfst, inDepthOfst);
		}

		// 表示待ち
		public virtual bool Update( float deltaTime )
		{
			// The delay counts down to 0 first; only then does clip time advance, capped at
			// playOutTime. For example, the third icon waits 0.6 s before it moves.
			wait = Mathf.Max( 0, wait - deltaTime );
			if( wait <= 0 ) {
				anim.playTime = Mathf.Min( anim.playOutTime, anim.playTime + deltaTime );
			}
      // The sound plays once the clip is just past its start, not when Play is called.
      if( ( anim.playTime > 0.1f ) && ( !se ) ) {
				SoundManager.Play("srb_se_result_get_item");
				se = true;
			}
			// The return value is what WaitTreasureBoxDisp and LEADER_WAIT poll.
			return NGUIAEImageExt.IsPlaying( anim );
		}
	}

	// リーダー報酬
	private class LeaderReward : Item
	{
		/// <summary>
		/// Leader reward cut-in made of a foreground clip and a Bg clip kept in step. IN plays the
		/// intro up to 1.5 s, LOOP repeats the 1.5 to 3.0 s span until Out is called, and OUT plays
		/// from 3.0 s to the end.
		/// </summary>
		public enum STAT {
			IN,
			LOOP,
			OUT,
		}
		protected AEAuth3.NGUIAEImage animBg;

		// コンストラクタ
		public LeaderReward( int inId, int inNum ) : base( inId, inNum )
		{
			Stat = STAT.IN;
		}

		// 状態
		public STAT Stat
		{
			get; set;
		}

		//　表示開始
		public void Play( GameObject inObj )
		{
			anim = inObj.GetComponent<AEAuth3.NGUIAEImage>();
			// The Bg clip is found under the same object and is driven from the foreground time in
			// Update.
			animBg = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>( inObj, "Bg" );
			NGUIAEImageExt.Play( anim );
			NGUIAEImageExt.Play( animBg );
			
			// アイコン設定
			Transform icon = ProjectUtil.findObj( inObj.transform, "ItemIcon" );
			ItemData n_data = new ItemData( id, 1 );
			ItemIcon.setItemIcon( icon, n_data.model );
			
			UILabel label = ProjectUtil.GetComponentFromObj<UILabel>( icon.transform, "num_stack" );
			UISprite base_sprite = ProjectUtil.GetComponentFromObj<UISprite>( icon.transform, "base" );
			if( num <= 1 ) {
				label.text = string.Empty;
				base_sprite.spriteName = null;
			}else{
				label.text = num.ToString();
			}

			// Play resets the phase, so replaying starts from the intro again.
			Stat = STAT.IN;
		}

		// アウト開始
		public void Out()
		{
			// Jumps both clips to the start of the outro. With autoPlay on, the default branch of
			// Update then runs them to playOutTime.
			Stat = STAT.OUT;
			anim.playTime = animBg.playTime = 3.0f;
			anim.autoPlay = animBg.autoPlay = true;
		}
		
		// 強制終了
		public void Stop()
		{
			NGUIAEImageExt.Stop( anim );
			NGUIAEImageExt.Stop( animBg );
		}
		
		// 表示待ち
		public override bool Update( float deltaTime )
		{
			switch( Stat ) {
			case STAT.IN:
				anim.playTime += deltaTime;
				// The intro ends at 1.5 s, which is also where the loop span starts.
				if( anim.playTime >= 1.5f ) {
					Stat = STAT.LOOP;
				}
				break;
			case STAT.LOOP:
				anim.playTime += deltaTime;
				if( anim.playTime > 3.0f ) {
					// The loop keeps any overshoot: for example, 3.1 s wraps to 1.6 s, so the
					// motion stays smooth.
					anim.playTime = 1.5f + (anim.playTime - 3.0f);
				}
				break;
			default:
				// OUT, the only other phase, advances clip time and stops at playOutTime.
				anim.playTime = Mathf.Min( anim.playOutTime, anim.playTime + deltaTime );
				break;
			}
			// The Bg clip copies the foreground time every call, so the two never drift apart.
			animBg.playTime = anim.playTime;
			// Both clips are stopped once the outro has finished.
			if( ( Stat == STAT.OUT ) && ( !NGUIAEImageExt.IsPlaying( anim ) ) ) {
				Stop();
			}
			return NGUIAEImageExt.IsPlaying( anim );
		}
	}

	// 数値表示
	private class IncreaseNum
	{
		/// <summary>
		/// Counts a label from a start value to start + diff, at a rate that would take the given
		/// seconds at normal frame times. Negative diffs count down.
		/// </summary>
		private int now;
		private int start;
		private int end;
		UILabel text;
		float diffPerSec;

		// コンストラクタ
		public IncreaseNum( int inBase, int inDiff, UILabel inText, float inSec )
		{
			now = start = inBase;
			end = inBase + inDiff;

			text = inText;
			if( text != null ) {
				text.text = now.ToString();
			}
			// Rate per second. A non-positive duration makes the rate the whole diff. For example,
			// 1000 gold over 1.0 s gives 1000 per second.
			diffPerSec = inSec > 0f ? inDiff / inSec : inDiff;
		}

		// 秒間当たりの増減値
		public float DiffPerSec
		{
			get { return diffPerSec; }
		}
		// 残り増減値
		public int Rest
		{
			// Amount still to count, for example 400 at the start for 400 damage. RAIDBOSS_WAIT
			// uses it to move the HP bar in step with the counter.
			get { return end - now; }
		}

		// 更新
		public void Update( float deltaTime )
		{
			// Each step is at least 1 in the direction of the rate and is truncated to int. At
			// 1000 per second and 0.016 s, a step is 16. A diff of 3 gives 0.048, raised to 1 per
			// call. With deltaTime 1.0 while held, the whole diff is added in one call.
			int add = (int)(Mathf.Max(1 , Mathf.Abs(diffPerSec) * deltaTime) * Mathf.Sign(diffPerSec));
			// Clamping between start and end, in whichever order they fall, stops an overshoot
			// exactly at end, so IsEnd becomes true.
			if( start > end ) {
				now = Mathf.Clamp( now + add, end, start );
			} else {
				now = Mathf.Clamp( now + add, start, end );
			}
			if( text != null ) {
				text.text = now.ToString();
			}
		}

		// 終了確認
		public bool IsEnd()
		{
			// A diff of 0 makes this true from the start, so such a counter finishes immediately.
			return now == end;
		}
	}

	// パラメータ
	private static readonly float	gaugeSpeedFast = 2.0f;
	/// <summary>
	/// Fill per second for the final bar. CHAR_LVUP_WAIT also uses this value as the minimum
	/// seconds before a tap can close the character level-up window.
	/// </summary>
	private static readonly float	gaugeSpeedLast = 0.75f;
	/// <summary>
	/// Delay in seconds between consecutive treasure box icons.
	/// </summary>
	private static readonly float	boxAnimDiff = 0.3f;
	/// <summary>
	/// Duration of the gold counters, also used for the PVP point counter.
	/// </summary>
	private static readonly float goldAnimTime = 1.0f;
	/// <summary>
	/// Duration of the raid damage and total damage counters.
	/// </summary>
	private static readonly float damageAnimTime = 2.0f;
	/// <summary>
	/// Seconds over which the red HP bar slides from its old fill to the new one.
	/// </summary>
	private static readonly float redAnimTime = 0.5f;

	// レアリティ別演出SourceClip設定用パス情報
	private static readonly string sourceClipPath = "BattleResult/GUI/SourceClip/CharBattleResult_TresureBox_Open";
	
	/// <summary>
	/// Current step of the result screen. It is changed only in ProjectUpdate, Load and Open.
	/// </summary>
	private Proc	proc;
	/// <summary>
	/// Root of the result GUI created by InitGUI; every other UI reference is looked up beneath it.
	/// </summary>
	private GameObject guiRoot;

	// ユーザー/キャラ経験値演出
	private Animation expRoot;
	/// <summary>
	/// A UserExpGauge, or a TowerExpGauge in tower quests.
	/// </summary>
	private ExpGauge userExp;
	/// <summary>
	/// Keyed by card slot index starting at 0, plus -1 for the tactical form gauge. Only slots that
	/// can hold a local character get an entry.
	/// </summary>
	private Dictionary<int,ExpGauge> charExp;

	// 宝箱演出
	private Animation itemRoot;
	private List<Item> itemList;
	private UIGrid itemGrid;
	/// <summary>
	/// Drives the cut-in, while leaderRewardItem is the matching icon in the box row;
	/// SetLeaderReward creates both together.
	/// </summary>
	private LeaderReward leaderReward;
	private Item leaderRewardItem;

	private AEAuth3.NGUIAEImage scoreAnim;

	// Gold演出
	private Animation goldRoot;
	private IncreaseNum goldGet;
	private IncreaseNum goldOwn;
	private AEAuth3.NGUIAEImage goldAnim;

	// RAIDダメージ演出
	private Animation raidBossRoot;
	private Animation raidPartyRoot;
	private Animation raidRankingRoot;
	private IncreaseNum damageNow;
	private IncreaseNum damageTotal;
	private AEAuth3.NGUIAEImage damageAnim;
	/// <summary>
	/// HP fraction before this battle, used as the starting point of the red bar.
	/// </summary>
	private float raidBossHpGaugeBase;
	private UISprite raidBossHpGauge;
	private UISprite raidBossHpGaugeRed;
	/// <summary>
	/// Seconds left in the red bar slide, counted down in RAIDPARTY_START.
	/// </summary>
	private float raidBossHpGaugeRedCount;
	private GameObject markDestroy;

	// PVP演出
	private IncreaseNum pvpPointOwn;
	private AEAuth3.NGUIAEImage pvpRankUpAnim;
	/// <summary>
	/// Regular rank icon still showing the old rank. PVPRANK_WAIT switches it to pvpAfterRank 2 s
	/// into the rank-up clip, then clears this field.
	/// </summary>
	private GameObject pvpRankIconChange;
	private QuestPvpUserData.Rank pvpAfterRank;

	// リーダーカード
	private Animation leaderCard;

	// ユーザーレベルアップ演出
	private AEAuth3.NGUIAEImage infoUserLvUp;

	// キャラレベルアップ演出
	private AEAuth3.NGUIAEImage infoCharaLvUp;
	private AEAuth3.NGUIAEImage infoCharaLvUpBack;
	private GameObject infoTouchNext;
	/// <summary>
	/// Next charExp key to check for a character level-up window.
	/// </summary>
	private int charLvUpIndex;

	/// <summary>
	/// Handle of the sound for the current counting step, stopped when that step finishes.
	/// </summary>
	private CriAtomExPlayback seHandle;

	// フレンド演出
	private BattleResultFriendWin friendWin;
	/// <summary>
	/// Friend windows to show, taken in order by the FRIEND step.
	/// </summary>
	private Queue<FriendUserData> friendList;

    private CharBattleUserData userData;
    private CharBattleQuestData questData;
    private GameManager gameManager;
    private FormationController formation;
    private CameraManager cameraManager;
    private CharAtlasManager charAtlasManager;

    //ボタン
    private BattleResultSns snsButton;

    /// <summary>
    /// シーンから指定されたら手動で終了出来る処理.
    /// </summary>
    private bool isClickEnd = false;

    //==============================基本処理==============================

    // 初期化
    public void Initialize( CharBattleUserData inUserData,
												CharBattleQuestData inQuestData,
												List<FriendUserData> inFriendDataList,
												GameManager inGameManager,
												TeamManager inTeamManager,
												CameraManager inCameraManager,
												CharAtlasManager inCharAtlasManager )
    {
        // Stores dependencies and resets all state. The GUI is built later, in InitGUI when
        // ProjectUpdate reaches OPEN, so rewards can still be added between these calls.
        userData		= inUserData;
        questData		= inQuestData;
        gameManager     = inGameManager;
        // All card and party data comes from the FRIEND team's current formation, and the enemy
        // team is reached through its BelongTeam.
        formation       = inTeamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation;
        cameraManager   = inCameraManager;
        charAtlasManager = inCharAtlasManager;

        proc			= Proc.NONE;
        guiRoot			= null;
        expRoot			= null;
        itemRoot		= null;
        goldRoot		= null;
        leaderCard		= null;
        raidBossRoot	= null;
        raidPartyRoot	= null;
        raidRankingRoot	= null;
        itemList		= new List<Item>();
        leaderReward	= null;
        leaderRewardItem= null;
        pvpPointOwn		= null;
        pvpRankUpAnim	= null;
        pvpRankIconChange	= null;
        goldGet			= null;
        goldOwn			= null;
        goldAnim		= null;
        scoreAnim       = null;
        damageAnim		= null;
        markDestroy		= null;
        friendWin		= null;
        // Copies the list into a queue, so the caller's list is left untouched as friends are
        // dequeued.
        friendList		= new Queue<FriendUserData>( inFriendDataList );
    }

    // GUIを作成
    private void InitGUI()
    {
        // GUIロード
        guiRoot = AssetUtil.InstantiateAssetBundle("GUI_CharBattleResult");

				// リーダーカード

        // マルチ協力戦の場合、画面左下のキャラがリーダーになる為、そこから取得する.
        CharController ldr = formation.GetLeader();
        // Builds every panel of the result screen once, after the bundles have loaded, and leaves
        // the panels hidden for the state machine to reveal. frd is the friend character, who is
        // left out of the normal card row below.
        CharController frd = formation.GetFriend();
        // In multi co-op, the leader becomes the first local player character flagged as leader,
        // or null if there is none.
        if( ( ( gameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP )
              && ( SceneCharBattle.SceneParam.isMulti == true ) ) ) {
          // ローカルのみリーダー
          ldr = null;
          foreach (CharController charController in formation.CharList) {
            if ( ( charController.PlayerType == CharController.PLAYER_TYPE.PLAYER )
                && ( charController.IsLeader ) ) {
              ldr = charController;
              break;
            }
          }
        }

        // NPCはリザルトに表示しない
        if( ldr == null ){
					// ここには来ない
        }else{

          string cardname = CharBattleGUIManager.CreateCardName( ldr.Id );
          UISprite character = ProjectUtil.GetComponentFromObj<UISprite>( guiRoot, "Card_Leader" );
          if( character != null ) {
            character.atlas = charAtlasManager.GetCharAtlas( ldr.Id );
            character.spriteName = cardname + "_big";
            // The card's Animation is kept so OPEN_WAIT can wait for it. It starts inactive, and
            // OPEN turns it on after InitGUI returns.
            leaderCard = character.gameObject.GetComponent<Animation>();
            //２回表示されるのを抑止
            leaderCard.gameObject.SetActive( false );
          }

        }

				// クエスト名
				Transform quest = guiRoot.transform.Find( "Questname" );
				if( quest == null ) {
					// ここには来ない
				}else{
					UILabel qName = ProjectUtil.GetComponentFromObj<UILabel>( quest, "txt_questname" );
					if( qName != null ) {
						qName.text = questData.name;
					}
          UILabel realtimestamp = ProjectUtil.GetComponentFromObj<UILabel>( quest, "num_cleartime" );
          if( realtimestamp != null )
          {
            // Score, raid and challenge quests hide the clear time; quests showing the clear rank
            // hide it too.
            if( ( gameManager.GameType == GameManager.GAME_TYPE.PROVE )
              ||( GameTypeExt.IsRaidType( gameManager.GameType ) )
              ||( gameManager.GameType == GameManager.GAME_TYPE.CHALLENGE ) )
            {
              // 修練場・レイド系ではクリアタイムを表示しない
              realtimestamp.gameObject.SetActive(false);
            }else if( questData.dispClearRank ) {
              // クリア状況を表示する場合はクリアタイムを表示しない
              realtimestamp.gameObject.SetActive(false);
            }else{
              // クリアタイムを分:秒で表示
              int totalSec = Mathf.FloorToInt( gameManager.PastPlayTime );
              // Minutes, then seconds padded to two digits: 125 s shows "2:05".
              realtimestamp.text = (totalSec / 60).ToString("D1") + ":" + (totalSec % 60).ToString("D2");
            }
          }
					Transform clearstar = quest.Find( "clearstar" );
					if( clearstar != null ) {
            if( ( gameManager.GameType == GameManager.GAME_TYPE.PROVE )
              ||( GameTypeExt.IsRaidType( gameManager.GameType ) )
              ||( gameManager.GameType == GameManager.GAME_TYPE.CHALLENGE ) )
            {
              // 修練場・レイド系ではクリア状況を表示しない
              clearstar.gameObject.SetActive(false);
            }else if( questData.dispClearRank ) {
              // Stars star01 to star03 are lit up to the clear rank: rank 2 lights star01 and
              // star02.
              for ( int i = 1; i <= 3; i++ )
              {
                Transform star = clearstar.Find( "star" + i.ToString( "D2" ) );
                if(star != null)
                {
                  star.gameObject.SetActive( i <= gameManager.ClearRank );
                }
              }
            }else{
							clearstar.gameObject.SetActive( false );
						}
					}
				}

				// 経験値ゲージ
        if( gameManager.GameType == GameManager.GAME_TYPE.TOWER ) {
          userExp	= new TowerExpGauge();
        }else{
					userExp	= new UserExpGauge();
				}
				charExp			= new Dictionary<int,ExpGauge>();

				Transform exp = guiRoot.transform.Find("Exp");
				if( exp == null ) {
					// ここには来ない
				}else{
					expRoot = exp.GetComponent<Animation>();

					userExp.nowExp = userData.exp;
					userExp.nowLv = userData.level;
					userExp.addExp = questData.userExp;
					Transform usergage = exp.Find("userexp_gage_gage");
          // Tower quests swap to the tower bar, hiding the user bar; the level label and its
          // effect are swapped further down.
          if( gameManager.GameType == GameManager.GAME_TYPE.TOWER ) {
						if( usergage != null ) {
							usergage.gameObject.SetActive( false );
						}
						usergage = exp.Find("towerexp_gage_gage");
						if( usergage != null ) {
							usergage.gameObject.SetActive( true );
						}
					}
					if( usergage != null ) {
						userExp.gauge = usergage.GetComponent<UISprite>();
						userExp.anime = usergage.GetComponent<Animation>();
						userExp.numExp = ProjectUtil.GetComponentFromObj<UILabel>( usergage, "num_userexp" );
						// The gain label is prepared hidden and shown by StartUserExpGaugeDisp.
						userExp.numExp.text = "＋" + questData.userExp.ToString();
						userExp.numExp.gameObject.SetActive(false);
					}
					userExp.numLv = ProjectUtil.GetComponentFromObj<UILabel>(exp, "num_userlv");
					userExp.lvUpAnime = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(exp, "Eff_rankup");

          if( gameManager.GameType == GameManager.GAME_TYPE.TOWER ) {
            userExp.numLv.gameObject.SetActive( false );
            userExp.numLv = ProjectUtil.GetComponentFromObj<UILabel>(exp, "num_towerlv");
            userExp.numLv.gameObject.SetActive( true );
            userExp.lvUpAnime2 = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(exp, "Eff_fnt_levelup");
          }

					userExp.numLv.text = userExp.nowLv.ToString();
					userExp.lvUpSe = "srb_se_result_player_lankup_font";
					// Init runs only after the level, label and sprite are set, because it reads
					// the level data and writes the starting fill.
					userExp.Init();

					Transform grid = exp.Find("Grid");
					if( grid == null ) {
						// ここには来ない
					}else{

            // 展開先はそれぞれ最大6人で固定
            GameObject[] goUndeveloped = new GameObject[3]; 

            // In multi co-op, three bases (left, center, right) each hold two card slots. All
            // three are shown with their "you" marks cleared before the loop fills them in.
            if( gameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP ) {           
              // マルチは真ん中にも表示できるようにしておき、表示したらShowを行う
              goUndeveloped[0] = exp.Find("Multi_jobbase_left").gameObject;
              goUndeveloped[1] = exp.Find("Multi_jobbase_center").gameObject;
              goUndeveloped[2] = exp.Find("Multi_jobbase_right").gameObject;

              goUndeveloped[0].SetActive(true);
              goUndeveloped[0].transform.Find("mark_you").gameObject.SetActive( false );

              goUndeveloped[1].SetActive(true);
              goUndeveloped[1].transform.Find("mark_you").gameObject.SetActive( false );

              goUndeveloped[2].SetActive(true);
              goUndeveloped[2].transform.Find("mark_you").gameObject.SetActive( false );
            }

            // プレイヤー + フレンド
            int cardmax = ( gameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP ) ? 6 : 5;
            int formationcount = formation.CharList.Count;
            if(GameTypeExt.IsRaidType(gameManager.GameType) || gameManager.GameType == GameManager.GAME_TYPE.CHALLENGE)
            {
              cardmax = 0;
            }
            // First pass: creates a card and an experience bar for each slot, named by slot number
            // so the second pass can find them.
            for( int i = 0; i < cardmax; i++ ) {
							// カード
							GameObject card = AssetUtil.InstantiateAssetBundle("Card_Icon");
							if(card != null) {
								ProjectUtil.destroyObj(card.transform, "fnt_get");
								ProjectUtil.destroyObj(card.transform, "gacha_info");

								// Turning off the collider makes the cards ignore taps on the
								// result screen.
								card.GetComponent<BoxCollider>().enabled = false;
								card.name = "Card_Icon" + (i + 1).ToString("D2");
								card.transform.SetParent(grid, false);

                // 経験値ゲージ
								GameObject gaugeObj = AssetUtil.InstantiateAssetBundle("exp_gage_gage");
								if( gaugeObj != null ) {
									gaugeObj.name = "exp_gage_gage" + (i + 1).ToString("D2");
									gaugeObj.transform.SetParent( card.transform, false );

                  // キャラ
							    bool isExp = (i < formationcount);

                  // マルチは左右反転する為、インデックスで計算出来ない
                  if ( ( gameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP )
                        && ( formation.CharList[ i ].PlayerType != CharController.PLAYER_TYPE.PLAYER ) ) {

                    // ローカル以外はデータがない為、デフォルト状態で使われる
                    isExp = false;
                  }

                  // Only slots that may hold a local character get a gauge. It starts finished, so
                  // it stays idle unless the second pass calls Init.
                  if( isExp ) {

                    CharExpGauge gauge = new CharExpGauge();
  									gauge.gauge = gaugeObj.GetComponent<UISprite>();
  									gauge.anime = gaugeObj.GetComponent<Animation>();
  									gauge.numExp = ProjectUtil.GetComponentFromObj<UILabel>( gaugeObj, "num_exp" );
  									gauge.numExp.text = "＋" + questData.charaExp.ToString();
  									gauge.numExp.gameObject.SetActive(false);
  									gauge.lvUpAnime = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(gaugeObj, "fnt_levelup");
  									// Speeds up the level-up label effect on each character bar.
  									gauge.lvUpAnime.playSpeed = BattleResultGUIManager.gaugeSpeedFast;
  									gauge.lvUpSe = "srb_se_result_hero_lvup_info";
  									gauge.isEnd = true;
  									charExp.Add( i, gauge );
                  } else {
                    gaugeObj.gameObject.SetActive(false);
                  }

								}
							}

                // マルチ専用処理
                if ( gameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP ) {
                  
                  // Slots 0-1 use the left base, 2-3 the center and 4-5 the right. The even slot
                  // sets the base sprite from its character's class and marks the local player.
                  GameObject multiUndeveloped = goUndeveloped[ i/2 ];

                  if ( i % 2 == 0 ) { // 偶数は背景なので一回のみ表示しておく

                    UISprite comp = multiUndeveloped.GetComponent<UISprite>();
                    comp.spriteName = MediumData.GetClassSprName( formation.CharList[ i ].MatchingClass,
                                                                  "result_multi_base" );

                    // プレイヤー
                    if ( formation.CharList[ i ].PlayerType == CharController.PLAYER_TYPE.PLAYER ) { 
                      multiUndeveloped.transform.Find( "mark_you" ).gameObject.SetActive( true );    
                    }



                  }

                }

						}

            // キャラ情報設定（マルチではグリッドの順番と表示順が異なるため、先に処理しておく）
            int formationIndex = 0;
            // Second pass: assigns characters to slots. In multi co-op, slot i takes formation
            // character i. Otherwise characters are taken in formation order with the friend
            // skipped, so slot and formation indices can differ.
            for( int i = 0; i < cardmax; i++ ) {
							GameObject card = grid.Find("Card_Icon" + (i + 1).ToString("D2")).gameObject;
							if(card != null) {
								// キャラ取得
								CharController chara = null;
                if( gameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP ) {
                  chara = ( i < formation.CharList.Count ) ? formation.CharList[ i ] : null;
                } else {
                  // formationIndex carries over between slots and moves past each chosen
                  // character. With the friend at index 1, slots 0, 1 and 2 take indices 0, 2 and
                  // 3.
                  for(; formationIndex < formation.CharList.Count; formationIndex++ ) {
                    if( formation.CharList[formationIndex] != frd ) {
                      chara = formation.CharList[ formationIndex++ ];
                      break;
                    }
                  }
                }

								// A slot with no character hides its card.
								if( chara != null ) {
									UILabel numLv = ProjectUtil.GetComponentFromObj<UILabel>(card, "num_lv");
									if( charExp.ContainsKey(i) ) {
										charExp[i].nowExp = chara.UserData.exp;
										charExp[i].nowLv = chara.UserData.level;
										charExp[i].addExp = questData.charaExp;
										charExp[i].numLv = numLv;
										// The cast reaches CharExpGauge.Init, which sets the
										// character before the level data is read.
										if( charExp[i] is CharExpGauge ) {
											((CharExpGauge)charExp[i]).Init(chara);
										}else{
											charExp[i].Init();
										}
									}

									// カードアイコン作成
									UserCharaData userData = new UserCharaData( chara.UserData );
									// The copy has the city parameter additions subtracted, and
									// the same mCityParam is then passed to CharData to build the
									// card.
									userData.soulArtsLevel -= DataManager.mCityParam.addSoulArtsLevel;
									userData.actionSkillLevel -= DataManager.mCityParam.addActionSkillLevel;
									userData.autoAttackLevel -= DataManager.mCityParam.addAutoAttackLevel;
									var charData = new CharData( ItemUtil.GetItemModel(chara.Id) as CharBaseData, userData, DataManager.mCityParam );
									ProjectUtil.findObj(card.transform, "Card").gameObject.AddComponent<CharCardIcon>().info = charData;
								}else{
									card.gameObject.SetActive(false);
								}
							}
            }

						// 戦術
            if(1<=userData.tacticalForm && 1<=userData.tacticalFormLevel && 1<=questData.tacticalFormExp)
            {
              // The tactical form bar appears only when a form is set, its level is at least 1,
              // and the quest grants tactical experience.
              TacticalFormData.TacticalFormParam param = TacticalForm.GetTacticalFormParam( userData.tacticalForm );

              Transform tacticalForm = exp.Find("TacticalForm");
              if(tacticalForm != null)
              {
                tacticalForm.gameObject.SetActive(true);
                ProjectUtil.GetComponentFromObj<UILabel>(tacticalForm, "txt_name").text = param.formName;

                Transform gaugeRoot = tacticalForm.Find("gaugeRoot");
                Transform formgage = gaugeRoot.Find("exp_gage_gage");
                if( formgage != null ) {
                  TacticalFormExpGauge gaugeClass = new TacticalFormExpGauge();
                  gaugeClass.gauge = formgage.GetComponent<UISprite>();
                  gaugeClass.anime = formgage.GetComponent<Animation>();
                  gaugeClass.numExp = ProjectUtil.GetComponentFromObj<UILabel>( formgage, "num_exp" );
                  gaugeClass.numExp.text = "＋" + questData.tacticalFormExp.ToString();
                  gaugeClass.numExp.gameObject.SetActive(false);
                  gaugeClass.lvUpAnime = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(formgage, "fnt_levelup");
                  gaugeClass.lvUpAnime.playSpeed = BattleResultGUIManager.gaugeSpeedFast;
                  gaugeClass.lvUpSe = "srb_se_result_hero_lvup_info";
                  gaugeClass.isEnd = true;
                  gaugeClass.nowExp = userData.tacticalFormExp;
                  gaugeClass.nowLv = userData.tacticalFormLevel;
                  gaugeClass.addExp = questData.tacticalFormExp;
                  gaugeClass.numLv = ProjectUtil.GetComponentFromObj<UILabel>(tacticalForm, "num_lv");
                  gaugeClass.numLv.text = gaugeClass.nowLv.ToString();
                  gaugeClass.Init();

                  // Key -1 keeps this gauge out of the slot scan in CHAR_LVUP_START, while the
                  // CHAR_START and CHAR_WAIT loops still animate it.
                  charExp.Add( -1, gaugeClass );
                }

                // Grid（キャラ）位置調整
                grid.localScale = gaugeRoot.localScale;
              }
            }

          }

				}

        // 宝箱
        itemRoot = ProjectUtil.GetComponentFromObj<Animation>(guiRoot, "Tresurebox");
        // The box grid is where StartTreasureBoxDisp places its icons.
        itemGrid = ProjectUtil.GetComponentFromObj<UIGrid>(itemRoot.transform, "Grid_Tresurebox");
        if( gameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP ) {
          // 今の仕様ではホストがチャレンジした物で報酬抽選をしている為、どちらのフラグか分からない
        }else{
          // Outside multi co-op this discards any reward set earlier with SetLeaderReward.
          // leaderRewardItem is kept, but StartTreasureBoxDisp only shows the leader icon when
          // both are set.
          leaderReward = null;
        }

				// ゴールド
      goldRoot = ProjectUtil.GetComponentFromObj<Animation>(guiRoot, "Gold");
      // Gold gained counts up from 0 to the reward.
      goldGet = new IncreaseNum(0, questData.rewardCurrency, ProjectUtil.GetComponentFromObj<UILabel>(goldRoot.transform, "num_gold"), BattleResultGUIManager.goldAnimTime);
      int dispraz = questData.rewardCurrency;
      int maxRaz = ItemUtil.GetItemModel( 20001 ).GetStackMax();
      // 所持数が最大値まで行くことがあるのでクリップする
      dispraz = Mathf.Min(userData.reward + questData.rewardCurrency, maxRaz) - userData.reward;

      // レイドボス情報
      raidBossRoot = ProjectUtil.GetComponentFromObj<Animation>(guiRoot, "RaidBoss");
      // レイドパーティー情報
      raidPartyRoot = ProjectUtil.GetComponentFromObj<Animation>(guiRoot, "RaidParty");
      // レイドランキング
      raidRankingRoot = ProjectUtil.GetComponentFromObj<Animation>(guiRoot, "RaidRanking");

        // 獲得スコア
        if( gameManager.GameType == GameManager.GAME_TYPE.PROVE ) {
            
            // Score quests reuse the box panel for the score and the gold panel for another item,
            // hiding the box grid.
            ProjectUtil.GetComponentFromObj<UILabel>(itemRoot.transform, "txt_tresurebox01").text = "獲得スコア";
            ProjectUtil.GetComponentFromObj<UILabel>(goldRoot.transform, "txt_gold01").text = "獲得アイテム";

            itemGrid.gameObject.SetActive( false );

            Transform prove = guiRoot.transform.Find("Prove");
            if( prove != null ) {
                // Moving the score panel under itemRoot makes it appear with the box panel's
                // animation.
                prove.SetParent( itemRoot.transform, true );
                prove.gameObject.SetActive( true );
                ProjectUtil.GetComponentFromObj<UILabel>( prove.Find( "score" ), "num_score" ).text = gameManager.GetScore().ToString();
                ProjectUtil.GetComponentFromObj<UILabel>( prove.Find( "highscore" ), "num_highscore" ).text = questData.bestScore.ToString();
                
                //今回のスコアがハイスコアを上回った場合に点灯
                if( gameManager.GetScore() > questData.bestScore ) {
                    scoreAnim = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>( prove, "Auth_Prove" );
                }

            }

            // 獲得アイテム表示
            UILabel goldLabel = ProjectUtil.GetComponentFromObj<UILabel>(goldRoot.transform, "num_gold");
            goldLabel.gradientTop = ProjectUtil.GetColorFromInt( 255, 213, 233, 255 );
            goldLabel.gradientBottom = ProjectUtil.GetColorFromInt( 255, 52, 150, 255 );
            ProjectUtil.GetComponentFromObj<UISprite>(goldLabel.transform, "icon_gold").spriteName = "icon_relicscoin";
            ProjectUtil.GetComponentFromObj<UISprite>(goldRoot.transform.Find("num_gold_own"), "icon_gold").spriteName = "icon_relicscoin";
            // Here the owned counter runs from userData.reward to the owned count of item 20009,
            // if the user has that item.
            dispraz = questData.rewardCurrency;
            ItemData ownItem = DataManager.GetUserItem( 20009 );
            if( ownItem != null ) {
              dispraz = ownItem.num - userData.reward;
            }

        }
        // イベントボーナス
        else if (questData.eventType == EventData.Type.INVASION) {
          // A ratio of 100 shows no mark. The ratio is in hundredths: 150 shows "1.5倍", 125 shows
          // "1.25倍", 105 shows "1.05倍" and 200 shows "2倍".
          if (questData.eventBonusRatio != 100) {
            Transform eventbonus = itemRoot.transform.Find("mark_eventbonus");
            if ( eventbonus != null ) {
              eventbonus.gameObject.SetActive(true);
              UILabel bonusText = ProjectUtil.GetComponentFromObj<UILabel>(eventbonus, "num_bonus");
              bonusText.text = (questData.eventBonusRatio / 100).ToString("D");
              int remainRatio = (questData.eventBonusRatio % 100);
              if (remainRatio > 0) {
                bonusText.text += ".";
                // A remainder that is a multiple of 10 prints one decimal digit; any other prints
                // two.
                if (remainRatio % 10 == 0) {
                  // 小数点第一位のみ
                  bonusText.text += (remainRatio / 10).ToString("D");
                }
                else {
                  bonusText.text += remainRatio.ToString("D2");
                }
              }
              bonusText.text += "倍";
            }
          }
        } else if(GameTypeExt.IsRaidType(gameManager.GameType) || gameManager.GameType == GameManager.GAME_TYPE.CHALLENGE) {
          // 獲得ダメージ

          // レイドボス情報
          CharController boss = formation.BelongTeam.EnemyTeam.CurrentFormation.CharList[0];

          // 現在のダメージ
          int damageCurrent = questData.bossNowHp - boss.Hp;
          // トータルダメージ
          int damageTotal = GameTypeExt.IsRaidType(gameManager.GameType) ? questData.raidPrevTotalDamage : (boss.Mhp - questData.bossNowHp);
          // 合計したプレイヤーのスコア
          int totalplayerscore = damageTotal + damageCurrent;

          // レイドボス情報
          Transform baseObj = raidBossRoot.transform.Find("base");
          // This battle's damage is bossNowHp minus the boss's current Hp: with max 1000,
          // bossNowHp 600 and Hp 200, that is 400. The total starts from the previous raid total,
          // or, for challenge, from max HP minus bossNowHp.
          if( baseObj != null ) {
            UILabel bossLv = ProjectUtil.GetComponentFromObj<UILabel>( baseObj, "num_bosslv" );
            bossLv.text = questData.raidLevel.ToString();
            // Guild raids relabel the level as a raid rank, and challenge shows the attack count
            // instead.
            if( gameManager.GameType == GameManager.GAME_TYPE.RAID_GUILD ) {
              ProjectUtil.GetComponentFromObj<UILabel>( bossLv.transform, "txt_lv" ).text = "Raid Rank";
            } else if( gameManager.GameType == GameManager.GAME_TYPE.CHALLENGE ) {
              bossLv.text = questData.challengeBattleCount.ToString();
              ProjectUtil.GetComponentFromObj<UILabel>( bossLv.transform, "txt_lv" ).text = "累計攻撃回数";
            }
            ProjectUtil.GetComponentFromObj<UILabel>( baseObj, "txt_bossname" ).text = boss.CharName;
            damageNow = new IncreaseNum(0, damageCurrent, ProjectUtil.GetComponentFromObj<UILabel>( baseObj, "num_score" ), BattleResultGUIManager.damageAnimTime);
            // this is needed because a local named damageTotal hides the field. The total counter
            // starts from the previous total and adds this battle's damage.
            this.damageTotal = new IncreaseNum(damageTotal, damageCurrent, ProjectUtil.GetComponentFromObj<UILabel>( baseObj, "num_totalscore" ), BattleResultGUIManager.damageAnimTime);
            damageAnim = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>( baseObj, "Auth_gageanim" );
            if( damageAnim != null ) {
              // The gauge clip stays stopped until RAIDBOSS_START plays it.
              NGUIAEImageExt.Stop( damageAnim );
            }
            // A max HP of 0 gives an empty bar instead of dividing by zero.
            raidBossHpGaugeBase = (boss.Mhp == 0) ? 0f :
              Mathf.Clamp01( ( float )questData.bossNowHp / ( float )boss.Mhp );
            raidBossHpGauge = ProjectUtil.GetComponentFromObj<UISprite>( baseObj, "gage_gage" );
            raidBossHpGauge.fillAmount = raidBossHpGaugeBase;
            raidBossHpGaugeRed = ProjectUtil.GetComponentFromObj<UISprite>( raidBossHpGauge.transform, "gage_red" );
            // The red bar starts at the same fill and follows the main bar later, in
            // RAIDPARTY_START.
            raidBossHpGaugeRed.fillAmount = raidBossHpGaugeBase;
            raidBossHpGaugeRedCount = BattleResultGUIManager.redAnimTime;
            markDestroy = baseObj.Find("mark_gekiha").gameObject;
            markDestroy.SetActive(false);
          }

          // レイドパーティー情報
          Transform grid = ProjectUtil.findObj( raidPartyRoot.transform, "Grid" );
          if(grid != null ) {
            for( int i = 0; i < formation.CharList.Count; i++ ) {
              CharController chara = formation.CharList[ i ];
              // Friend characters are left out of the party panel.
              if(chara.IsFriend == false) {
                // カード
                GameObject card = AssetUtil.InstantiateAssetBundle( "Card_Icon" );
                if( card != null ) {
                  ProjectUtil.destroyObj( card.transform, "fnt_get" );
                  ProjectUtil.destroyObj( card.transform, "gacha_info" );

                  card.GetComponent<BoxCollider>().enabled = false;
                  card.name = "Card_Icon" + ( i + 1 ).ToString( "D2" );
                  card.transform.SetParent( grid, false );

                  // カードアイコン作成
                  UserCharaData userData = new UserCharaData( chara.UserData );
                  userData.soulArtsLevel -= DataManager.mCityParam.addSoulArtsLevel;
                  userData.actionSkillLevel -= DataManager.mCityParam.addActionSkillLevel;
                  userData.autoAttackLevel -= DataManager.mCityParam.addAutoAttackLevel;
                  var charData = new CharData( ItemUtil.GetItemModel( chara.Id ) as CharBaseData, userData, DataManager.mCityParam );
                  ProjectUtil.findObj( card.transform, "Card" ).gameObject.AddComponent<CharCardIcon>().info = charData;
                }
              }
            }

          }

          // ランキング
          baseObj = raidRankingRoot.transform.Find("base");
          List<CharBattleQuestData.RaidUserRanking> userPalameter =
            new List<CharBattleQuestData.RaidUserRanking>(questData.raidUserRankingList);
          // Finds the local user's entry. If there is none, one is added; otherwise it is read,
          // given the current name and score, and stored back at the same index.
          int myninindex = userPalameter.FindIndex( item =>{ bool ret = true; return item.isMine == ret; } );

          // 自身をあてはめる
          if( myninindex < 0 ) {
            userPalameter.Add( new CharBattleQuestData.RaidUserRanking(
                                DataManager.GetUserData().name ,
                                totalplayerscore, true ));
          }else{
            CharBattleQuestData.RaidUserRanking tempdata = userPalameter[ myninindex ];
            tempdata.name = DataManager.GetUserData().name;
            tempdata.score = totalplayerscore;
            userPalameter[ myninindex ] = tempdata;
          }
            // 得点順のソート
            userPalameter.Sort( (a, b) => b.score - a.score);
          // After sorting by descending score, the top three entries fill member01 to member03,
          // and unused rows are hidden.
          for( int i = 0; i < 3; i++ ) {
            Transform persontran = ProjectUtil.findObj( baseObj, "member" + ( i + 1 ).ToString( "D2" ) );
            if( i < userPalameter.Count) {
              ProjectUtil.GetComponentFromObj<UILabel>(persontran, "txt_membername").text = userPalameter[i].name;
              UILabel score = ProjectUtil.GetComponentFromObj<UILabel>(persontran, "num_memberscore");
              score.text = userPalameter[i].score.ToString();
              persontran.Find("mark_you").gameObject.SetActive( userPalameter[i].isMine );

            }else{
              persontran.gameObject.SetActive(false);
            }
          }
        } else if( gameManager.GameType == GameManager.GAME_TYPE.PVP ) {
            // Win or loss decides which after-score and after-rank values from the quest data are
            // used.
            bool isWin = ( gameManager.WinState == GameManager.WIN_STATE.FRIEND_WIN );

            // PVP専用演出
            ProjectUtil.GetComponentFromObj<UILabel>(expRoot.transform, "txt_exp01").text = "戦闘結果";
            ProjectUtil.GetComponentFromObj<UILabel>(itemRoot.transform, "txt_tresurebox01").text = "勝利ポイント";
            // PVP hides the user and character bars and the box grid, and puts its own result and
            // point panels under the exp and box roots.
            userExp.gauge.gameObject.SetActive( false ); 
            userExp.numLv.gameObject.SetActive( false ); 
            foreach ( var charexp in charExp )
            {
                charexp.Value.gauge.gameObject.SetActive( false ); 
            }
            itemGrid.gameObject.SetActive( false );

            Transform result = guiRoot.transform.Find("PvPResult");
            if( result != null ) {
                Transform expres = result.Find("Result");
                expres.SetParent( expRoot.transform, true );
                expres.Find("fnt_win").gameObject.SetActive( isWin );
                expres.Find("fnt_lose").gameObject.SetActive( !isWin );
                Transform point = result.Find("Point");
                point.SetParent( itemRoot.transform, true );
                // ポイント表記
                int before = (int)gameManager.QuestData.pvpBeforeScore;
                int after = (int)(isWin ? gameManager.QuestData.pvpAfterScoreByWin : gameManager.QuestData.pvpAfterScoreByLose);
                int pointchange = after - before;
                // Points count from the score before to the score after the win or loss: 1200 to
                // 1180 counts down by 20.
                pvpPointOwn = new IncreaseNum(before, pointchange, ProjectUtil.GetComponentFromObj<UILabel>(point, "num_score"), goldAnimTime);
                // 差分者記
                UILabel diff = ProjectUtil.GetComponentFromObj<UILabel>(point, "num_change");
                // The change is shown as, for example, "(＋15)", "(±0)" or "(－20)". A change of 0
                // or less gets the blue colouring.
                diff.text = "(";
                if(pointchange > 0) {
                    diff.text += "＋";
                }else if(pointchange == 0) {
                    diff.text += "±";
                }else{
                    diff.text += "－";
                }
                diff.text += Mathf.Abs(pointchange).ToString();
                diff.text += ")";
                // 増減で色変更
                if(pointchange <= 0)
                {
                    // 白から青
                    diff.gradientTop = ProjectUtil.GetColorFromInt( 255, 255, 255, 255 );
                    diff.gradientBottom = ProjectUtil.GetColorFromInt( 133, 179, 255, 255 );
                    diff.effectColor = ProjectUtil.GetColorFromInt( 28, 42, 65, 255 );
                }else{
          // ピンクから黄色
                    diff.gradientTop = ProjectUtil.GetColorFromInt( 255, 255, 255, 255 );
                    diff.gradientBottom = ProjectUtil.GetColorFromInt( 255, 184, 133, 255 );
                    diff.effectColor = ProjectUtil.GetColorFromInt( 65, 44, 28, 255 );
                }


                // ランク表示
                QuestPvpUserData.Rank before_rank = gameManager.QuestData.pvpBeforeRank;
                pvpAfterRank = (isWin ? gameManager.QuestData.pvpAfterRankByWin : gameManager.QuestData.pvpAfterRankByLose);
                GameObject pvpRank = point.Find("Icon_Rank").gameObject;
                // Ranks are compared by enum value, so a larger value after the battle counts as a
                // rank-up.
                if(pvpAfterRank > before_rank) {
                    pvpRankUpAnim = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(result, "Auth_PvPRankup");
                    pvpRankUpAnim.playLoop = false;
                    pvpRankUpAnim.autoPlay = true;
                    NGUIAEImageExt.Stop( pvpRankUpAnim );
                    // 演出をResultルート直下に出す
                    pvpRankUpAnim.transform.SetParent( guiRoot.transform, true );
                    // RankUType演出用
                    SetPvpRankIcon(pvpRankUpAnim.transform.Find("Icon_Rank_before").gameObject, before_rank);
                    SetPvpRankIcon(pvpRankUpAnim.transform.Find("Icon_Rank_after").gameObject, pvpAfterRank);
                    // 通常演出用
                    SetPvpRankIcon(pvpRank, before_rank);
                    // The regular icon shows the old rank until the rank-up clip reaches 2 s.
                    pvpRankIconChange = pvpRank;
                }else{
                    // Without a rank-up, the regular icon shows the new rank right away.
                    SetPvpRankIcon(pvpRank, pvpAfterRank);
                }

            }



        }

      // Created after the game-type branches because the score branch replaces dispraz.
      goldOwn = new IncreaseNum(userData.reward, dispraz, ProjectUtil.GetComponentFromObj<UILabel>(goldRoot.transform, "num_gold_own"), BattleResultGUIManager.goldAnimTime);
      goldAnim              = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(goldRoot.transform, "Eff_goldget");

      // RankUpインフォ
      infoUserLvUp = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>( guiRoot, "Auth_rankup" );
      if( infoUserLvUp != null ) {
        infoUserLvUp.playLoop = false;
        infoUserLvUp.gameObject.SetActive( false );
      }

			// CharLvUpインフォ
			infoCharaLvUp = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>( guiRoot, "Auth_levelup" );
			if( infoCharaLvUp != null ) {
				infoCharaLvUp.playLoop = false;
				infoCharaLvUp.gameObject.SetActive( false );
				// The Back clip is driven in step with the character window by the CHAR_LVUP
				// steps.
				infoCharaLvUpBack = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>( infoCharaLvUp.transform, "Back" );
				if( infoCharaLvUpBack != null ) {
					infoCharaLvUpBack.playLoop = false;
					infoCharaLvUpBack.gameObject.SetActive( false );
				}
			}
			charLvUpIndex = 0;

			// タッチ表示
			infoTouchNext = guiRoot.transform.Find("txt_touchnext").gameObject;
      infoTouchNext.SetActive(false);

			//フレンド情報表示
			GameObject friendWindowObj = guiRoot.transform.Find( "Cmn_Window_Friend" ).gameObject;
			friendWin = friendWindowObj.AddComponent<BattleResultFriendWin>();
			friendWin.gameObject.SetActive(false);

			//ボタン
			GameObject snsObj = guiRoot.transform.Find("Btn_sns").gameObject;
			if( snsObj != null ) {
        snsButton = snsObj.AddComponent<BattleResultSns>();
        // The button is told whether this is a score quest and given the score, then kept hidden
        // until the FRIEND step decides.
        snsButton.Initialize( ( gameManager.GameType == GameManager.GAME_TYPE.PROVE ),
                              gameManager.GetScore() );
        snsButton.gameObject.SetActive( false );
      }

			// 画面全体タッチ
			UIEventTrigger eventTrigger = guiRoot.transform.Find("TouchCollision").gameObject.AddComponent<UIEventTrigger>();
			if( eventTrigger != null ) {
        // A press anywhere sets isClickEnd, which only the WAIT step reads.
        EventDelegate.Add( eventTrigger.onPress, this.ClickEnd );
			}

      // SE
      SoundManager.LoadCueSheet("se_br");
      // The sound handle starts as a placeholder playback, so any early Stop call has a value to
      // work with.
      seHandle = new CriAtomExPlayback( 0 );

	// 最初は非表示
        expRoot.gameObject.SetActive(false);
        // All panels start hidden; each step shows its panel when it begins.
        itemRoot.gameObject.SetActive(false);
        goldRoot.gameObject.SetActive(false);
        raidBossRoot.gameObject.SetActive(false);
        raidPartyRoot.gameObject.SetActive(false);
        raidRankingRoot.gameObject.SetActive(false);
    }

		// ユーザー経験値ゲーム開始
		private void StartUserExpGaugeDisp()
		{
			// Plays the bar's entry animation and shows the "＋" gain label. The fill itself moves
			// in WaitUserExpGaugeDisp.
			userExp.anime.Play();
			userExp.numExp.gameObject.SetActive(true);
		}

		// ユーザー経験値ゲーム待ち
		private bool WaitUserExpGaugeDisp( float deltaTime )
		{
			// True once the user bar has finished.
			return !userExp.Update( deltaTime );
		}

		// キャラ経験値ゲーム開始
		private void StartCharaExpGaugeDisp()
		{
			// This also starts the tactical form gauge stored under key -1.
			foreach( KeyValuePair<int,ExpGauge> item in charExp ) {
				item.Value.anime.Play();
				item.Value.numExp.gameObject.SetActive(true);
			}
		}

		// キャラ経験値ゲーム待ち
		private bool WaitCharaExpGaugeDisp( float deltaTime )
		{
			// True only when every gauge, including idle ones that start finished, reports no more
			// work.
			bool ret = true;
			//フレンド経験値ゲージ
			foreach( KeyValuePair<int,ExpGauge> item in charExp ) {
				if( item.Value.Update(deltaTime) ) {
					ret = false;
				}
			}

			return ret;
		}

		// ユーザーレベルアップ表示
		private void StartUserLvUpDisp( QuestEndData inQuestEndData, StaminaInfo inStaminaInfo )
		{
			// Shows the user level before and after, plus a message built from the level-up flags.
			// The clip is played by hand, with USER_LVUP advancing playTime.
			GameObject infoBox = infoUserLvUp.gameObject.transform.Find("window_upinfo").gameObject;
			UILabel old = ProjectUtil.GetComponentFromObj<UILabel>( infoBox, "num_lv_before" );
			UILabel now = ProjectUtil.GetComponentFromObj<UILabel>( infoBox, "num_lv_after" );

			old.text = userExp.initialLv.ToString();
			now.text = userExp.nowLv.ToString();

			// 説明文
			UILabel info= ProjectUtil.GetComponentFromObj<UILabel>(infoBox, "txt_upinfo");
			info.text = string.Empty;
			// The message stays empty if either argument is null. A result with isLevelUp false
			// only logs a warning.
			if(inQuestEndData != null && inStaminaInfo != null)
			{
				if(inQuestEndData.levelUpResult.isLevelUp == false)
				{
					// APIの戻りがおかしい
					Debug.LogWarning("レベルアップ情報が不正です(BattleResultGUIManager.cs)");
				}
				else
				{
					if(inQuestEndData.levelUpResult.isStaminaFull == true)
					{
						info.text += "スタミナが全回復しました\n";
					}
					if(inQuestEndData.levelUpResult.isStaminaMaxUp == true)
					{
						info.text += "スタミナ上限が";
						info.text += inStaminaInfo.max.ToString();
						info.text += "になりました\n";
					}
					if(inQuestEndData.levelUpResult.isLevelUpFacility == true)
					{
						info.text += "施設の最大レベルがアップしました";
					}
				}
			}
			
			
			// autoPlay off means the clip moves only as USER_LVUP advances it.
			infoUserLvUp.playOutTime = 1.0f;
			infoUserLvUp.autoPlay = false;
			NGUIAEImageExt.Play( infoUserLvUp );

      SoundManager.Play("srb_se_result_player_lankup");
		}

		// キャラレベルアップ表示
		private void StartCharaLvUpDisp( CharExpGauge inGauge )
		{
			// Fills the character level-up window: card image, new level over the cap, and each
			// stat with its gain. Stats at the stored level are compared with stats at the level
			// the gauge reached.
			string cardName = CharBattleGUIManager.CreateCardName( inGauge.chara.Id );
			UISprite cardSprite = ProjectUtil.GetComponentFromObj<UISprite>(infoCharaLvUp.gameObject, "Card");
			cardSprite.atlas = charAtlasManager.GetCharAtlas( inGauge.chara.Id );
			cardSprite.spriteName = cardName + "_big";

			// 情報
			GameObject infoBox = infoCharaLvUp.gameObject.transform.Find("window_upinfo").gameObject;
			UILabel num = ProjectUtil.GetComponentFromObj<UILabel>( infoBox, "num_lv_current" );
			num.text = inGauge.nowLv.ToString();
			num = ProjectUtil.GetComponentFromObj<UILabel>( infoBox, "num_lv_max" );
			num.text = "/" + inGauge.GetMaxLevel().ToString();

			UserCharaData userData = new UserCharaData( inGauge.chara.UserData );
			// Only the copy gets the new level, so beforeCharData is built from the unchanged
			// stored data.
			userData.level = inGauge.nowLv;
			CharBaseData baseData = ItemUtil.GetItemModel( inGauge.chara.Id ) as CharBaseData;
			CharData beforeCharData = new CharData( baseData, inGauge.chara.UserData, DataManager.mCityParam );
			CharData afterCharData = new CharData( baseData, userData, DataManager.mCityParam );
			CharParam beforeParam = beforeCharData.totalCharParam;
			CharParam afterParam = afterCharData.totalCharParam;

			num = ProjectUtil.GetComponentFromObj<UILabel>( infoBox, "num_hp_current" );
			num.text = afterParam.hp.ToString();
			num = ProjectUtil.GetComponentFromObj<UILabel>( infoBox, "num_hp_up" );
			num.text = "(＋" + ( afterParam.hp - beforeParam.hp ).ToString() + ")";
			num = ProjectUtil.GetComponentFromObj<UILabel>( infoBox, "num_atk_current" );
			// Attack and defence values are floored before subtracting: going from 120.7 to 130.2
			// shows 130 and (＋10).
			num.text = Mathf.FloorToInt( afterParam.physicsAttack ).ToString();
			num = ProjectUtil.GetComponentFromObj<UILabel>( infoBox, "num_atk_max" );
			num.text = "(＋" + ( Mathf.FloorToInt(afterParam.physicsAttack) - Mathf.FloorToInt( beforeParam.physicsAttack ) ).ToString() + ")";
			num = ProjectUtil.GetComponentFromObj<UILabel>( infoBox, "num_m_atk_current" );
			num.text = Mathf.FloorToInt( afterParam.magicAttack ).ToString();
			num = ProjectUtil.GetComponentFromObj<UILabel>( infoBox, "num_m_atk_max" );
			num.text = "(＋" + ( Mathf.FloorToInt(afterParam.magicAttack) - Mathf.FloorToInt( beforeParam.magicAttack ) ).ToString() + ")";
			num = ProjectUtil.GetComponentFromObj<UILabel>( infoBox, "num_guard_current" );
			num.text = Mathf.FloorToInt( afterParam.physicsDefence ).ToString();
			num = ProjectUtil.GetComponentFromObj<UILabel>( infoBox, "num_guard_max" );
			num.text = "(＋" + ( Mathf.FloorToInt(afterParam.physicsDefence) - Mathf.FloorToInt( beforeParam.physicsDefence ) ).ToString() + ")";
			num = ProjectUtil.GetComponentFromObj<UILabel>( infoBox, "num_m_guard_current" );
			num.text = Mathf.FloorToInt( afterParam.magicDefence ).ToString();
			num = ProjectUtil.GetComponentFromObj<UILabel>( infoBox, "num_m_guard_max" );
			num.text = "(＋" + ( Mathf.FloorToInt(afterParam.magicDefence) - Mathf.FloorToInt( beforeParam.magicDefence ) ).ToString() + ")";
			num = ProjectUtil.GetComponentFromObj<UILabel>( infoBox, "num_total" );
			num.text = afterCharData.totalPoint.ToString();
			num = ProjectUtil.GetComponentFromObj<UILabel>( infoBox, "num_total_up" );
			num.text = "(＋" + ( afterCharData.totalPoint - beforeCharData.totalPoint ).ToString() + ")";

			// Both clips are advanced by hand in CHAR_LVUP_WAIT and CHAR_LVUP_END.
			infoCharaLvUp.autoPlay = false;
			NGUIAEImageExt.Play( infoCharaLvUp );

			infoCharaLvUpBack.autoPlay = false;
			NGUIAEImageExt.Play( infoCharaLvUpBack );

			inGauge.chara.PlayVoice( VOICE_TYPE.LEVELE_UP01 );
      SoundManager.Play("srb_se_result_hero_lvup");
		}

		// 宝箱表示開始
		private void StartTreasureBoxDisp()
		{
			// Each icon waits boxAnimDiff longer than the previous one (0, 0.3, 0.6 s and so on)
			// and gets depth offset i.
			float wait = 0.0f;
			for( int i = 0; i < itemList.Count; i++ ) {
				Item item = itemList[i];
				GameObject icon = AssetUtil.InstantiateAssetBundle( "Icon_Tresurebox_result" );
				icon.transform.SetParent( itemGrid.gameObject.transform, false );
				item.Play( icon, wait, i );
				wait += BattleResultGUIManager.boxAnimDiff;
			}
			// The leader icon comes last, with no delay and depth offset itemList.Count.
			// WaitTreasureBoxDisp does not poll it; LEADER_WAIT does.
			if( (leaderReward != null) && (leaderRewardItem != null) ) {
				GameObject icon = AssetUtil.InstantiateAssetBundle( "Icon_Tresurebox_result" );
				icon.transform.SetParent( itemGrid.gameObject.transform, false );
				AEAuth3.SourceClip clip = AssetUtil.GetAssetBundle( BattleResultGUIManager.sourceClipPath + "_leader" ) as AEAuth3.SourceClip;
				leaderRewardItem.Play( icon, clip, 0.0f, itemList.Count );
			}
		}

		// 宝箱表示待ち
		private bool WaitTreasureBoxDisp( float deltaTime )
		{
			// True once every normal icon's clip has stopped; an empty list is done at once.
			bool ret = true;
			foreach( Item item in itemList ) {
				if( item.Update(deltaTime) ) {
					ret = false;
				}
			}
			return ret;
		}

		private void SetPvpRankIcon(GameObject inObj, QuestPvpUserData.Rank inRank)
		{
			// Maps a PVP rank to a trophy sprite and a 3, 2 or 1 number. Each letter group shares
			// one trophy, and any rank not listed falls back to bronze with 3.
			UISprite rankIcon = inObj.GetComponent<UISprite>();
			UISprite rankNum = ProjectUtil.GetComponentFromObj<UISprite>(inObj, "fnt_num");

			if(rankIcon != null) {
				switch(inRank) {
				case QuestPvpUserData.Rank.D3:
				case QuestPvpUserData.Rank.D2:
				case QuestPvpUserData.Rank.D1:
				default:
					rankIcon.spriteName = "Icon_trophy_bronze";
					break;
				case QuestPvpUserData.Rank.C3:
				case QuestPvpUserData.Rank.C2:
				case QuestPvpUserData.Rank.C1:
					rankIcon.spriteName = "Icon_trophy_silver";
					break;
				case QuestPvpUserData.Rank.B3:
				case QuestPvpUserData.Rank.B2:
				case QuestPvpUserData.Rank.B1:
					rankIcon.spriteName = "Icon_trophy_gold";
					break;
				case QuestPvpUserData.Rank.A3:
				case QuestPvpUserData.Rank.A2:
				case QuestPvpUserData.Rank.A1:
					rankIcon.spriteName = "Icon_trophy_platinum";
					break;
				case QuestPvpUserData.Rank.S3:
				case QuestPvpUserData.Rank.S2:
				case QuestPvpUserData.Rank.S1:
					rankIcon.spriteName = "Icon_trophy_legend";
					break;
				}
			}

			if(rankNum != null) {
				switch(inRank) {
				case QuestPvpUserData.Rank.D3:
				default:
					rankNum.spriteName = "trophy_num_03";
					break;
				case QuestPvpUserData.Rank.D2:
				case QuestPvpUserData.Rank.C2:
				case QuestPvpUserData.Rank.B2:
				case QuestPvpUserData.Rank.A2:
				case QuestPvpUserData.Rank.S2:
					rankNum.spriteName = "trophy_num_02";
					break;
				case QuestPvpUserData.Rank.D1:
				case QuestPvpUserData.Rank.C1:
				case QuestPvpUserData.Rank.B1:
				case QuestPvpUserData.Rank.A1:
				case QuestPvpUserData.Rank.S1:
					rankNum.spriteName = "trophy_num_01";
					break;
				}
			}
		}

    private void ClickEnd()
    {
      // Hooked to the full-screen touch collider in InitGUI.
      isClickEnd = true;
    }

		// 更新
		public void ProjectUpdate( float deltaTime )
		{
			// inputAuth is a new tap or back press this frame; inputKeepTouched means a touch is
			// being held.
			bool inputAuth = InputManager.GetAnyTouchDown() || InputManager.GetBackButtonDown();
			bool inputKeepTouched = InputManager.GetAnyTouch();
			if( inputKeepTouched ) {
				// Holding the screen forces deltaTime to 1.0, and with the do-while loops below
				// this runs a counting step to its end within one frame. Steps timed by
				// Time.deltaTime, such as the level-up windows and the leader cut-in, are not sped
				// up.
				deltaTime = 1.0f;
			}

			switch( proc ) {
			case Proc.LOAD:
				// With the result cut-in, the enemy formation is released after a win and the
				// player's own formation otherwise.
				if( gameManager.IsPlayResultAuth ) {
          if(gameManager.IsPlayWinAuth) {
            formation.BelongTeam.EnemyTeam.CurrentFormation.Dest();
            formation.BelongTeam.EnemyTeam.CurrentFormation.Unload();
          } else {
				    formation.Dest();
				    formation.Unload(); // キャラのAnimationを破棄したり、メモリ使用量を軽くするための処理
          }
				}
				// Atlases of boss-type enemies used in battle are deleted.
				foreach( CharController charController in formation.BelongTeam.EnemyTeam.CurrentFormation.CharList){
           if(charController.CharType.IsBossType()){
            //バトルで使用したアトラスを破棄
            charAtlasManager.DeleteCharAtlas(charController.Id);
          }
        }
				// Bundles are loaded against the current scene's type, which OPEN also uses to
				// check whether loading is finished.
				Type type = SceneManager.GetInstance().Scene.GetType();
				AssetUtil.LoadAssetBundleAll( "BattleResult/GUI", type, 10 );
				AssetUtil.LoadAssetBundle( "CardAll/Card_Icon", type, 10 );
				AssetUtil.LoadAssetBundle( "Common/GUI/UserTitle", type, 10);
				AssetUtil.LoadSound( "se_br", type, 10 );

				// Moves on without waiting; OPEN is where loading is checked.
				proc = Proc.LOAD_WAIT;
				break;

			case Proc.OPEN:
				// ロード待ち
				if( AssetUtil.IsLoadingAssetBundle( SceneManager.GetInstance().Scene.GetType() ) ) {
					break;
				}

        //リザルトの作成及び表示に伴う、ここまでにアンロードされなかった未使用アセットを解放しておく
        Resources.UnloadUnusedAssets();
        GC.Collect();

				InitGUI();

				// Showing the leader card starts its animation, and OPEN_WAIT waits for it to
				// finish.
				if(leaderCard != null) {
					leaderCard.gameObject.SetActive( true );
				}

        //品質レベル0以外では予めアセットの読み込みを開始.
        if(  ( QualitySettings.GetQualityLevel() != 0   )
          && ( gameManager.IsTutorial == false          ) // チュートリアル中は行わない
          && ( SceneCharBattle.SceneParam.isRestartBattle == false ) ) {
          // Preloads the battle selector assets, except at quality level 0, in the tutorial, or
          // when the battle is being restarted.
          SceneBattleSelector.LoadAssetsInternal( AssetManager.OWNER.BattleSelectorPreload, BsConstans.JUMP_STATE.FROM_RESULT,99);
        }

				proc = Proc.OPEN_WAIT;
				break;

			case Proc.OPEN_WAIT:
				// リーダーカード
				if( ( leaderCard != null ) && ( leaderCard.isPlaying ) ) {
					break;
				}

        // ブラー開始
        var authcamera = AuthManager.GetAuthCamera().cam;
        // The blur goes on the cut-in camera if that is active, otherwise on the main camera.
        if ( authcamera.gameObject.activeInHierarchy ) {
          authcamera.GetComponent<UnityStandardAssets.ImageEffects.Blur>().enabled = true;
        } else {
          cameraManager.MainCamera.GetComponent<UnityStandardAssets.ImageEffects.Blur>().enabled = true;
        }

				// ユーザー経験値
        if( GameTypeExt.IsRaidType(gameManager.GameType) || gameManager.GameType == GameManager.GAME_TYPE.CHALLENGE) {
					// Raid and challenge take the damage path, PVP the result path, and all other
					// types the experience path.
					proc = Proc.RAIDBOSS_START;
        } else if( gameManager.GameType == GameManager.GAME_TYPE.PVP ) {
          proc = Proc.PVPRESULT_START;
        } else {
					proc = Proc.USER_START;
        }
				break;

			case Proc.USER_START:
				expRoot.gameObject.SetActive(true);
				StartUserExpGaugeDisp();
				// The handle is kept so USER_WAIT can stop the loop when the bar finishes.
				seHandle = SoundManager.Play("srb_se_result_userexp");
				proc = Proc.USER_WAIT;
				break;
			case Proc.USER_WAIT:
				// While held, the loop repeats the update until the bar finishes in this frame.
				// The inner break leaves the do-while, and the outer break leaves the switch.
				do
				{
					if( WaitUserExpGaugeDisp(deltaTime) ) {
						SoundManager.Stop( seHandle );
						// Tower quests skip the user level-up window.
						if( gameManager.GameType == GameManager.GAME_TYPE.TOWER ) {
							proc = Proc.CHAR_START;
						}else{
							// ユーザーレベルが上がったかどうか
							if( userExp.nowLv > userExp.initialLv ) {
								QuestEndData questEndData = DataManager.GetQuestEndData();
								UserData userData = DataManager.GetUserData();
								StartUserLvUpDisp( questEndData, userData.getStaminaInfo() );
								proc = Proc.USER_LVUP;
							}else{
								proc = Proc.CHAR_START;
							}
						}
						break;
					}
				}while( inputKeepTouched );
				break;
			case Proc.USER_LVUP:
				{
					// 演出時間はインで1秒、待機1秒、アウトがタップしてから1秒でアウト再生終了まで3秒
					infoUserLvUp.playTime += Time.deltaTime;
					// After 2 s the clip loops between 2 and 3 s, keeping overshoot (3.2 wraps to
					// 2.2). A tap is accepted only after 2 s, and it stops the clip.
					if( infoUserLvUp.playTime >= 2.0f ) {
						if( infoUserLvUp.playTime > 3.0f ) {
							float add = infoUserLvUp.playTime - 3.0f;
							infoUserLvUp.playTime = 2.0f + add;
						}

						if( inputAuth ) {
							NGUIAEImageExt.Stop( infoUserLvUp );
							proc = Proc.CHAR_START;
						}
					}
				}
				break;

			case Proc.CHAR_START:
				StartCharaExpGaugeDisp();
				seHandle = SoundManager.Play("srb_se_result_heroexp");
				proc = Proc.CHAR_WAIT;
				break;
			case Proc.CHAR_WAIT:
				do
				{
					// Waits for every character gauge and the tactical gauge before any level-up
					// window is shown.
					if( WaitCharaExpGaugeDisp(deltaTime) ) {
						SoundManager.Stop( seHandle );
						proc = Proc.CHAR_LVUP_START;
						break;
					}
				}while( inputKeepTouched );
				break;

			case Proc.CHAR_LVUP_START:
				// 上がったキャラを探す
				while( true ) {
					// 終了
					if( charLvUpIndex >= formation.CharList.Count ) {
						// Scans slots from charLvUpIndex up to the formation size. The first
						// character gauge whose level rose opens a window, and the scan resumes
						// after it when CHAR_LVUP_END comes back here.
						proc = Proc.BOX_START;
						break;
					}
					if( charExp.ContainsKey(charLvUpIndex) ) {
						// Post-increment, so the next scan starts at the following slot.
						ExpGauge gauge = charExp[charLvUpIndex++];
						if( ( gauge is CharExpGauge ) && ( gauge.nowLv > gauge.initialLv ) ) {
							StartCharaLvUpDisp( (CharExpGauge)gauge );
							proc = Proc.CHAR_LVUP_WAIT;
							break;
						}
					}else{
						charLvUpIndex++;
					}
				}
				break;
			case Proc.CHAR_LVUP_WAIT:
				{
					// Same 2 to 3 s hold loop as the user window, driven by real frame time.
					infoCharaLvUp.playTime += Time.deltaTime;
					if( infoCharaLvUp.playTime >= 2.0f ) {
						if( infoCharaLvUp.playTime > 3.0f ) {
							float add = infoCharaLvUp.playTime - 3.0f;
							infoCharaLvUp.playTime = 2.0f + add;
						}
					}
					// A tap closes the window once at least gaugeSpeedLast seconds have played. It
					// jumps to 3 s so CHAR_LVUP_END plays the outro.
					if( inputAuth && ( infoCharaLvUp.playTime >= BattleResultGUIManager.gaugeSpeedLast ) ) {
						infoCharaLvUp.playTime = 3.0f;
						proc = Proc.CHAR_LVUP_END;
					}
					infoCharaLvUpBack.playTime = infoCharaLvUp.playTime;
				}
				break;
			case Proc.CHAR_LVUP_END:
				// The outro runs to playOutTime with the Back clip following, then both are
				// stopped and the scan continues.
				if( NGUIAEImageExt.IsPlaying( infoCharaLvUp ) ) {
					infoCharaLvUp.playTime = Mathf.Min( infoCharaLvUp.playOutTime, infoCharaLvUp.playTime + Time.deltaTime );
					infoCharaLvUpBack.playTime = infoCharaLvUp.playTime;
				}else{
					NGUIAEImageExt.Stop( infoCharaLvUp );
					NGUIAEImageExt.Stop( infoCharaLvUpBack );
					proc = Proc.CHAR_LVUP_START;
				}
				break;

      case Proc.BOX_START:
				// Waits for the experience panel's animation to end.
				if( expRoot.isPlaying ) {
					break;
				}
				itemRoot.gameObject.SetActive(true);
				// Score quests show the score and skip the treasure boxes.
				if( gameManager.GameType == GameManager.GAME_TYPE.PROVE ) {
          proc = Proc.SCORE_START;
        }else{
  				StartTreasureBoxDisp();
  				proc = Proc.BOX_WAIT;
  				break;
				}
				break;

			case Proc.BOX_WAIT:
				do
				{
					// Only the itemList icons are polled here.
					if( WaitTreasureBoxDisp(deltaTime) ){
						if( leaderReward != null ) {
							leaderReward.Play( guiRoot.transform.Find("Auth_get_Leader").gameObject );
							proc = Proc.LEADER_WAIT;
						}else{
							proc = Proc.GOLD_START;
						}
						break;
					}
				}while( inputKeepTouched );
				break;

			case Proc.LEADER_WAIT:
				if( leaderReward != null ) {
					// Both the row icon and the cut-in advance. The cut-in moves on only from LOOP
					// with a tap, after Out starts its outro.
					leaderRewardItem.Update( Time.deltaTime );
					leaderReward.Update( Time.deltaTime );
					if( ( leaderReward.Stat == LeaderReward.STAT.LOOP ) && ( inputAuth ) ) {
						leaderReward.Out();
						proc = Proc.GOLD_START;
					}
				}else{
					proc = Proc.GOLD_START;
				}
				break;

            case Proc.SCORE_START:
                // Waits for the box panel, which holds the score panel, to finish appearing.
                if ( itemRoot.isPlaying ) {
                    break;
                }
                if ( scoreAnim != null ) {
                    // With autoPlay on, the cut-in plays up to 1 s.
                    scoreAnim.playOutTime = 1.0f;
                    scoreAnim.autoPlay = true;

                    //SE再生
                    SoundManager.Play("srb_se_ui_result_highscore_cutin");
                }
                proc = Proc.SCORE_WAIT;
                break;

            case Proc.SCORE_WAIT:
                if ( scoreAnim != null ) {
                    // アニメ破棄
                    if ( NGUIAEImageExt.IsPlaying( scoreAnim ) ) {
                      break;
                    }
                    // After the cut-in stops, its clip settings are changed to a looping 1 to 2 s
                    // span.
                    scoreAnim.playOutTime = 2.0f;
                    scoreAnim.playInTime = 1.0f;
                    scoreAnim.playLoop = true;
                }
                proc = Proc.GOLD_START;
                break;

            case Proc.GOLD_START:
				// Waits for the leader cut-in outro and the box panel animation before showing
				// gold.
				if( (leaderReward != null) && ( leaderReward.Update(Time.deltaTime) ) ) {
					break;
				}
                if ( itemRoot.isPlaying ) {
                    break;
                }
				// Tower quests skip the gold panel.
				if( gameManager.GameType == GameManager.GAME_TYPE.TOWER ) {
					infoTouchNext.SetActive(false);
					proc = Proc.FRIEND;
				}else{
					goldRoot.gameObject.SetActive(true);
					infoTouchNext.SetActive(true);
					seHandle = SoundManager.Play("srb_se_result_gold");
					NGUIAEImageExt.Play( goldAnim );
					proc = Proc.GOLD_WAIT;
					break;
				}
				break;
			case Proc.GOLD_WAIT:
				do
				{
					// Both counters must finish before moving on, so the longer one sets the pace.
					goldGet.Update(deltaTime);
					goldOwn.Update(deltaTime);
					if( goldGet.IsEnd() && goldOwn.IsEnd() ) {
						SoundManager.Stop( seHandle );
						NGUIAEImageExt.Stop( goldAnim );
						infoTouchNext.SetActive(false);
						proc = Proc.FRIEND;
						break;
					}
				}while( inputKeepTouched );
				break;

			case Proc.RAIDBOSS_START:
				raidBossRoot.gameObject.SetActive(true);
        seHandle = SoundManager.Play("srb_se_ui_raidboss_hp_decrease");
				NGUIAEImageExt.Play( damageAnim );
				proc = Proc.RAIDBOSS_WAIT;
				break;
			case Proc.RAIDBOSS_WAIT:
				CharController boss = formation.BelongTeam.EnemyTeam.CurrentFormation.CharList[0];
				do
				{
					damageNow.Update(deltaTime);
					damageTotal.Update(deltaTime);
					// The bar shows boss.Hp plus the damage not yet counted, so it moves with the
					// counter. In the example above it goes from 0.6 to 0.2.
					raidBossHpGauge.fillAmount = (boss.Mhp == 0) ? 0f :
						Mathf.Clamp01( ( float )(boss.Hp + damageNow.Rest) / ( float )boss.Mhp );
					if( damageNow.IsEnd() && damageTotal.IsEnd() ) {
            SoundManager.Stop(seHandle);
						NGUIAEImageExt.Stop( damageAnim );
            // The destroy mark and its sound appear only if the boss's HP is at zero.
            if(boss.IsHpZero()) {
              markDestroy.SetActive(true);
              SoundManager.Play("srb_se_ui_raid_crushing");
            }
            proc = Proc.RAIDPARTY_START;
						break;
					}
				}while( inputKeepTouched );
				break;

			case Proc.RAIDPARTY_START:
				// The red bar slides from the old fill to the new one over redAnimTime. With 0.25
				// s left, between 0.6 and 0.2, it sits at 0.4.
				if( raidBossHpGaugeRedCount > 0.0f ) {
					raidBossHpGaugeRedCount = Mathf.Max( 0, raidBossHpGaugeRedCount - deltaTime );
					raidBossHpGaugeRed.fillAmount = Mathf.Lerp( raidBossHpGauge.fillAmount, raidBossHpGaugeBase,
						Mathf.Clamp01( raidBossHpGaugeRedCount / BattleResultGUIManager.redAnimTime ) );
				}else{
					// After the slide, waits for the boss panel animation before showing the
					// party.
					if( raidBossRoot.isPlaying ) {
						break;
					}
					raidPartyRoot.gameObject.SetActive(true);
					proc = Proc.RAIDPARTY_WAIT;
				}
				break;

			case Proc.RAIDPARTY_WAIT:
				if( raidPartyRoot.isPlaying ) {
					break;
				}
				// Only guild raids show the ranking.
				proc = ( gameManager.GameType == GameManager.GAME_TYPE.RAID_GUILD ) ?
					Proc.RAIDRANKING_START : Proc.FRIEND;
				break;

			case Proc.RAIDRANKING_START:
				raidRankingRoot.gameObject.SetActive(true);
				proc = Proc.RAIDRANKING_WAIT;
				break;
			case Proc.RAIDRANKING_WAIT:
				if( raidRankingRoot.isPlaying ) {
					break;
				}
				proc = Proc.FRIEND;
				break;

			case Proc.PVPRESULT_START:
				expRoot.gameObject.SetActive(true);
				proc = Proc.PVPRESULT_WAIT;
				break;
			case Proc.PVPRESULT_WAIT:
				if( expRoot.isPlaying ) {
					break;
				}
				itemRoot.gameObject.SetActive(true);
				infoTouchNext.SetActive(true);
				proc = Proc.PVPSCORE_START;
				break;

			case Proc.PVPSCORE_START:
				if( itemRoot.isPlaying ) {
					break;
				}
        // No sound plays when the points do not change. A positive rate plays the win sound, a
        // negative one the lose sound.
        if ( pvpPointOwn.DiffPerSec != 0f ) {
          seHandle = SoundManager.Play( ( pvpPointOwn.DiffPerSec > 0f ) ? "srb_se_ui_pvp_win_point" : "srb_se_ui_pvp_lose_point" );
        }
				proc = Proc.PVPSCORE_WAIT;
				break;
			case Proc.PVPSCORE_WAIT:
				do
				{
					pvpPointOwn.Update(deltaTime);
					if( pvpPointOwn.IsEnd() ) {
						SoundManager.Stop( seHandle );
						infoTouchNext.SetActive(false);
						// The rank-up clip and its sound start only after the point counter
						// finishes.
						if( pvpRankUpAnim != null ) {
							NGUIAEImageExt.Play( pvpRankUpAnim );
              SoundManager.Play("srb_se_ui_pvp_promotion");
            }
						proc = Proc.PVPRANK_WAIT;
						break;
					}
				}while( inputKeepTouched );
				break;

			case Proc.PVPRANK_WAIT:
				// Without a rank-up this step goes straight to FRIEND. While the clip plays, the
				// regular icon is switched after 2 s. Once the clip ends, a tap is needed before
				// it is stopped.
				if( pvpRankUpAnim != null ) {
					if( NGUIAEImageExt.IsPlaying( pvpRankUpAnim ) ){
						if( pvpRankIconChange != null ) {
							if( pvpRankUpAnim.playTime > 2.0f ) {
								SetPvpRankIcon( pvpRankIconChange, pvpAfterRank );
								pvpRankIconChange = null;
							}
						}
						break;
					}else{
						if( !inputAuth ) {
							break;
						}
						NGUIAEImageExt.Stop( pvpRankUpAnim );
					}
				}
				proc = Proc.FRIEND;
				break;

			case Proc.FRIEND:
				// With the queue empty, the tap prompt appears and the SNS button is shown unless
				// the app config disables it.
				if(friendList.Count <= 0) {
					infoTouchNext.SetActive(true);
					if( DataManager.GetAppConfig() != null ){
						snsButton.gameObject.SetActive( DataManager.GetAppConfig().twitterEnableType != AppConfig.TwitterEnableType.DISABLE );
					}
					proc = Proc.WAIT;
				}else{
					// A friend whose window fails to open is still dequeued, so the next frame
					// tries the next friend.
					friendWin.Initialize(friendList.Dequeue(), gameManager);
					if(friendWin.Open()){
						proc = Proc.FRIEND_WAIT;
					}
				}
				break;
			case Proc.FRIEND_WAIT:
				// The friend window receives the possibly held-touch deltaTime.
				friendWin.ProjectUpdate(deltaTime);
				if(friendWin.IsEnd()) {
					proc = Proc.FRIEND;
				}
				break;

			case Proc.WAIT:
				// Ending is blocked while the SNS button is busy. isClickEnd is cleared at the end
				// of every update, so only a press since the previous update can end the screen.
				if( snsButton.InProcess ) {
					// ツイート中は操作不可
        } else if ( isClickEnd || InputManager.GetBackButtonDown() ) {
					snsButton.gameObject.SetActive(false);
					proc = Proc.END;
				}
				break;

			default:
				break;
			}

      // ここが食われるのを解消.
      isClickEnd = false;
		}

		// 宝箱追加
		public void AddTreasureBox( int inItem, int inNum )
		{
			// Invalid ids are ignored, and the row holds at most 10 items; further calls are
			// dropped. Items must be added before BOX_START builds the row.
			if(inItem == ItemData.ITEM_ID_INVALID) {
				return;
			}
			if( itemList.Count >= 10 ) {
				return;
			}
			itemList.Add( new Item(inItem, inNum) );
		}

		// リーダー報酬
		public void SetLeaderReward( int inItem, int inNum )
		{
			if(inItem == ItemData.ITEM_ID_INVALID) {
				return;
			}
			// Calling again replaces the previous reward.
			leaderReward = new LeaderReward( inItem, inNum );
			leaderRewardItem = new Item( inItem, inNum );
		}

		// ロード
		public void Load()
		{
      // With the result disabled, Load does nothing and Open jumps to END.
      if( gameManager.QuestData.disableResult ) {
        // 無効演出
        return;
      }

			// Only the first call starts loading.
			if( proc == Proc.NONE ) {
				proc = Proc.LOAD;
			}
		}
		// 表示開始
		public bool Open(bool isWin = true)
		{
      // 無効演出
      if ( gameManager.QuestData.disableResult ) {
        // Returns true so the caller stops retrying.
        proc = Proc.END;
        return true;
      }

      if ( isWin ) {
        // Returns false until the LOAD step has run, so the caller keeps calling Open. A loss
        // skips the screen and ends at once.
        if( proc == Proc.LOAD_WAIT ) {
          proc = Proc.OPEN;
          return true;
        }
        return false;
      } else {
        proc = Proc.END;
        return true;
      }
		}
		// 表示終了
		public bool IsEnd()
		{
			// True after the WAIT step ends, or at once after a loss or a disabled result.
			return ( proc == Proc.END );
		}
}
