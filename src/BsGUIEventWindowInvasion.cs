/*
 * Drives the invasion event's popup windows (boss change, boss info, cannon, win) and a per-frame
 * animation sequence for shots, boss entries and cut-ins. The owner calls the four-argument
 * Initialize with three callbacks and sets InvasionManager. It fills windows through the SetData
 * methods, opens them with SetActiveWindow, and calls ProjectUpdate every frame. ProjectUpdate
 * finishes close animations, applies late-loaded textures, turns a pending cannon request into a
 * shot animation once DataManager is idle, and steps AnimeSeq. The cannon window keeps owned and
 * chosen bullet counts per type, and UpdateCannon recomputes predicted damage after each change.
 * CheckBackKey routes the back key through the same state.
 */
using UnityEngine;
using System.Collections.Generic;
using AEAuth3;


/// <summary>
/// Owns every popup window and animation under this object. All window state lives in arrays
/// indexed by WINDOW_INVASION, and nothing works until the four-argument Initialize has run.
/// </summary>
public class BsGUIEventWindowInvasion : ProjectBehaviour
{
    /// <summary>
    /// Values double as indexes into windowTrf, anim and isOutAnim. Other methods also index
    /// windowTrf by the literal numbers 0 to 3, so the member order must match those uses.
    /// </summary>
    public enum WINDOW_INVASION
    {
		BOSS_RELOAD = 0,
        BOSS_INFO,
        CANNON,
        BOSS_WIN,
		ANIMATION,
    }

    /// <summary>
    /// Kinds of sequence StartAnime can begin: a shot sets READY, an entry sets ENTRY and a cut-in
    /// sets CUTIN.
    /// </summary>
    public enum ANIME_RQUEST_TYPE
    {
        SHOT = 0,
        ENTRY = 1,
        CUTIN = 2,
    }

    /// <summary>
    /// Steps of the AnimeSeq state machine. NONE means idle. READY and ENTRY wait for asset bundles
    /// first; DAMAGE, OUT, DEATH and the two WAIT steps wait for the current clip pair to end
    /// before moving on.
    /// </summary>
    public enum ANIME_STATE
    {
        NONE = 0,
        READY,
        DAMAGE,
        OUT,
        DEATH,
        ENTRY,
        ENTRY_WAIT,
        CUTIN,
        CUTIN_WAIT,
    }

	private BsPhaseManager				phaseManager;

    /// <summary>
    /// Source of boss data (bossInfo), shot results (shotCannonResult), master data and cannon
    /// info. It is set through the InvasionManager property, and nearly every data or animation
    /// method dereferences it.
    /// </summary>
    private EventInvasionManager        invasionManager;

    /// <summary>
    /// Root transform of each window, indexed by WINDOW_INVASION and filled once in Initialize.
    /// </summary>
    private Transform[]                windowTrf;
	/// <summary>
	/// Open and close Animation per window. The ANIMATION slot is null, so ProjectUpdate's
	/// close-after-animation check and IsAnimation skip it.
	/// </summary>
	private Animation[]                anim;
	/// <summary>
	/// True from the start of an animated close until ProjectUpdate sees the close clip finish and
	/// hides the object. While it is true, isWindowActive treats the window as not open.
	/// </summary>
	private bool[]                     isOutAnim;
	/// <summary>
	/// Count of WINDOW_INVASION members; sizes the three arrays above and bounds the per-window
	/// loops.
	/// </summary>
	private int                        windowNum;

	/// <summary>
	/// Signature of the three owner callbacks passed to Initialize.
	/// </summary>
	public delegate void Callback();
	/// <summary>
	/// Called after a boss reload request, and after the win window is dismissed by OK or by the
	/// back key.
	/// </summary>
	private Callback                   bossCall;
	/// <summary>
	/// Called in ProjectUpdate once a requested shot has gone through, just before the shot
	/// animation starts.
	/// </summary>
	private Callback                   updatePageDisp;
	/// <summary>
	/// Called in the DAMAGE step when the boss survives the shot, while the shot clip is starting.
	/// </summary>
	private Callback                   updateBossDisp;

    // ボス変更に石を使うか
    private bool                             isReloadStone;

    // 砲撃リクエスト中
    private bool                             isRequestCannon;

    // ボスの現在HP
    private int                              cannonNowHp;
    // ボスの最大HP
    private int                              cannonMaxHp;
    // 砲撃の威力
    private EventInvasionManager.ShotType   cannonType;
    // 所持弾種数
    private List<int>                       itemBaseNum;
    // 使用弾種数
    private List<int>                       itemUseNum;
    // 砲撃ボタン
    private List<UIButton>                  cannonMin;
    /// <summary>
    /// Each button list is parallel to MasterData.BulletItemID: entry j belongs to bullet type j.
    /// Its button also carries a BsGUIButtonCommonParam with id j, so click handlers can recover
    /// the index.
    /// </summary>
    private List<UIButton>                  cannonMinus10;
    private List<UIButton>                  cannonMinus;
    private List<UIButton>                  cannonPlus;
    private List<UIButton>                  cannonPlus10;
    private List<UIButton>                  cannonMax;
    /// <summary>
    /// Labels that show the chosen count per bullet type, rewritten by UpdateCannon.
    /// </summary>
    private List<UILabel>                  dispItemNum;

    // ボス変わる前後のデータ
    private string						 beforeBossName;
    /// <summary>
    /// Set in SetDataCannon. The shot animation and the win window show this boss, while the entry
    /// step reads the current boss from bossInfo.
    /// </summary>
    private string						 beforeBossImage;

	// 演出
	private ANIME_STATE					animeStep;
	/// <summary>
	/// Set by ClickAuthReady and consumed by the next waiting step of AnimeSeq, which jumps the
	/// playing clips to their out time. Each step clears it after use, and StartAnime clears it
	/// too.
	/// </summary>
	private bool						skipAnime;
    /// <summary>
    /// Boss image in the info window; its child img_attribute holds the attribute icon.
    /// </summary>
    private UITexture					bossInfoTex;
    /// <summary>
    /// Asset bundle name of the boss image last given to SetDataBossInfo.
    /// </summary>
    private string						bossInfoTexPath;
    /// <summary>
    /// While true and the info window is open, ProjectUpdate polls for bossInfoTexPath to finish
    /// loading and then applies it.
    /// </summary>
    private bool						isReqBossInfoTex;

    /// <summary>
    /// Root of the pre-shot sequence with the character and the targeted boss; activated in the
    /// READY step.
    /// </summary>
    private Transform      authReadyTrf;
    private NGUIAEImage    authReady;
    private NGUIAEImage    authReadyBack;
    /// <summary>
    /// Bundle name of the character image drawn by lottery in StartAnime for a shot. READY applies
    /// it to both character textures once loading is done.
    /// </summary>
    private string         readyCharImage;
    /// <summary>
    /// Both character textures get their own material in Initialize and are filled through
    /// CharUtil.setTex.
    /// </summary>
    private UITexture      charTex;
    private UITexture      charAddTex;

    /// <summary>
    /// Shot clip pair for a normal opponent. The SourceClip it plays is chosen per shot from
    /// clipShot and clipShotBack.
    /// </summary>
    private NGUIAEImage    authShot;
    private NGUIAEImage    authShotBack;
    /// <summary>
    /// Index 0 is used when the boss survives the shot, and index 1 when shotCannonResult reports
    /// it DEAD.
    /// </summary>
    private SourceClip[]    clipShot;
    private SourceClip[]    clipShotBack;

    /// <summary>
    /// Shot clip pair used when isBoss is set; only its front layer takes a clip from clipBossShot.
    /// </summary>
    private NGUIAEImage    authBossShot;
    private NGUIAEImage    authBossShotBack;
    private SourceClip[]    clipBossShot;

    /// <summary>
    /// Playback of the rarity star sound started in the ENTRY step, stopped when ENTRY_WAIT ends.
    /// </summary>
    private CriAtomExPlayback    authSe;

    /// <summary>
    /// Entry clip pairs for a normal and a boss opponent. authEntryRarity is a child of authEntry
    /// that plays a star clip picked by rarity.
    /// </summary>
    private NGUIAEImage    authEntry;
    private NGUIAEImage    authEntryBack;
    private NGUIAEImage    authBossEntry;
    private NGUIAEImage    authBossEntryBack;
    private NGUIAEImage    authEntryRarity;

    /// <summary>
    /// Cut-in pair. StartAnime sets its clips, out time and sound name (authCutInSe) from the
    /// escape-boss status.
    /// </summary>
    private NGUIAEImage    authCutIn;
    private NGUIAEImage    authCutInBack;
    /// <summary>
    /// Indexes 0 to 3 match the SIGN_ZERO, SIGN_SMALL, SIGN_MIDDLE and SIGN_LARGE statuses in
    /// StartAnime.
    /// </summary>
    private SourceClip[]    clipCutIn;
    private SourceClip[]    clipCutInBack;
    private string         authCutInSe;

    /// <summary>
    /// Set by the owner through IsWaitBackKey and cleared by StartAnime. While set, CheckBackKey
    /// consumes the back key without acting.
    /// </summary>
    private bool isWaitBackKey;
    /// <summary>
    /// Selects the boss variants of the shot and entry sequences, the escaping-boss dialogue and
    /// the OK caution. After a boss shot, the OUT step resets it from the new boss's rarity.
    /// </summary>
    private bool isBoss;

    /// <summary>
    /// Write-only link to the manager that supplies boss, shot and master data.
    /// </summary>
    public EventInvasionManager InvasionManager
    {
        set	{ this.invasionManager = value; }
    }

    public bool IsWaitBackKey
    {
        set	{ this.isWaitBackKey = value; }
    }

    public bool IsBoss
    {
        get { return isBoss; }
		set { isBoss = value; }
    }

    /// <summary>
    /// Recomputes the cannon window after bullet type idx changes. It clamps every chosen count to
    /// what is owned and sums damage from the other types. It then caps type idx at the number of
    /// shots needed to bring the boss to 0 HP, and redraws the HP text, gauge, buttons, OK state
    /// and dialogue. Only idx is capped, so the type the player just touched is the one that gives
    /// way.
    /// </summary>
    private void UpdateCannon(int idx)
    {
        // Predicted total damage of the selection. baseItem totals owned bullets of every type and
        // drives the empty-stock dialogue and caution.
        int dispDamage = 0;
        int baseItem = 0;
        for (int i = 0; i < itemUseNum.Count; i++)
        {
            // 範囲外の値を0-maxへ補正する
            itemUseNum[i] = Mathf.Clamp(itemUseNum[i], 0, itemBaseNum[i]);

            // 合計の持っている弾数を保持する
            baseItem += itemBaseNum[i];
            // 書き換えになる予定以外の弾数を計算する
            if (i == idx)
            {
                // Type idx is added after the loop, so it can be capped against what the other
                // types already deal.
                continue;
            }

            // 弾を使用していなければ計算しない
            if (itemUseNum[i] <= 0)
            {
                continue;
            }

            // Damage of one bullet of type i under the current shot type; this loop multiplies it
            // by the chosen count.
            int singleDamage = invasionManager.bossInfo.calcCannonDamage(i, cannonType);

            dispDamage += singleDamage * itemUseNum[i];
        }

        // 弾を使用していなければ状態補正をかけない
        if (itemUseNum[idx] > 0)
        {
            int singleDamage = invasionManager.bossInfo.calcCannonDamage(idx, cannonType);
            // Caps idx at the smallest count that reaches 0 HP, a rounded-up (nowHp - others) /
            // single. Example: nowHp 100, others 30, single 20 gives 69 / 20 + 1 = 4, since 3
            // shots would leave 10 HP. If the others already deal 120, -21 / 20 + 1 = 0 (C#
            // truncates toward zero), so idx drops to 0. The clamp keeps the player's count when
            // it is lower.
            if (singleDamage > 0)
            {
                // hpわりに使う弾数を補正する
	            itemUseNum[idx] = Mathf.Clamp((cannonNowHp - dispDamage - 1) / singleDamage + 1, 0, itemUseNum[idx]);
            }

            // When singleDamage is 0, the count stays as chosen and adds no damage.
            dispDamage += singleDamage * itemUseNum[idx];
        }

        // ボスの残りHP表示を更新する
        int surplusHp = cannonNowHp;
        string surplusHpText = string.Empty;
        // With damage selected, the remaining HP is floored at 0 and wrapped in an NGUI color tag;
        // otherwise the current HP is shown plain. Example: nowHp 100, damage 80, max 300 shows a
        // colored 20 followed by /300.
        if (dispDamage > 0)
        {
            surplusHpText = "[E6FF00FF]";

            surplusHp -= dispDamage;
            surplusHp = Mathf.Clamp(surplusHp, 0, cannonNowHp);
            surplusHpText += surplusHp.ToString();

            surplusHpText += "[-]";
        }
        else
        {
            surplusHpText = surplusHp.ToString();
        }
        surplusHpText = surplusHpText + "/" + cannonMaxHp.ToString();

        ProjectUtil.findObj(windowTrf[2], "num_enemyhp").GetComponent<UILabel>().text = surplusHpText;
        UISprite gage = ProjectUtil.findObj(windowTrf[2], "gage_damage").GetComponent<UISprite>();
        // The damage gauge shows the predicted remainder over max HP, while gage_normal, set in
        // SetDataCannon, keeps the HP before the shot.
        gage.fillAmount = (float)surplusHp / cannonMaxHp;

        // 増減ボタンの表示
        for (int i = 0; i < EventInvasionManager.MasterData.BulletItemID.Count; i++)
        {
            // 弾を使っている場合のみ減らせる
            bool isClear = (itemUseNum[i] > 0);
            // Min, -10 and -1 are enabled only when this type has bullets chosen. The click
            // handlers read this same enabled flag and ignore presses on disabled buttons.
            cannonMin[i].enabled = isClear;
            cannonMinus10[i].enabled = isClear;
            cannonMinus[i].enabled = isClear;

            // ボスを倒しきれてなくて、所持弾数が0でない場合
            bool isPlus = (itemUseNum[i] < itemBaseNum[i] &&
                           dispDamage < cannonNowHp);
            // Plus, +10 and Max need spare owned bullets and a selection that does not yet reach
            // the boss's HP. Once the selection reaches it, the add buttons of every type switch
            // off.
            cannonPlus[i].enabled = isPlus;
            cannonPlus10[i].enabled = isPlus;
            cannonMax[i].enabled = isPlus;

            dispItemNum[i].text = itemUseNum[i].ToString();
        }

        // 砲撃ボタンのOKは威力が０以上あるかどうか
        ProjectUtil.GetComponentFromObj<UIButton>(windowTrf[2], "Btn_yes").isEnabled = (dispDamage > 0);

        // ボスとメイドのセリフを更新する
        // ボスを倒しきるダメージなら敵のセリフ
        string serifText = string.Empty;
        string charImage = string.Empty;

        // The dialogue and heroine image come from the first matching case: a kill, then damage
        // against an escaping boss, then any damage, then bullets owned but none chosen, then no
        // bullets at all.
        if (surplusHp <= 0)
        {
            serifText = "これなら倒せそうです！　いきましょう！";
            charImage = "shinken";
        }
        // 逃げるボスで、かつダメージが１以上与えられる場合
        else if (isBoss && dispDamage > 0)
        {
            serifText = "逃げる前にたくさんダメージを与えましょう！";
            charImage = "shinken";
        }
        // ダメージが１以上与えられる場合はニコ
        else if (dispDamage > 0)
        {
            serifText = "このくらいのダメージが与えられそうですね";
            charImage = "egao";
        }
        // ダメージが０でも残り弾が１以上の場合は普通
        else if (baseItem > 0)
        {
            serifText = "弾を装填して攻撃しましょう！";
            charImage = "normal";
        }
        // 弾が何も無い場合は残念
        else
        {
            serifText = "イベントクエストで弾を入手してきましょう";
            charImage = "komari";
        }

        ProjectUtil.GetComponentFromObj<UILabel>(windowTrf[2], "txt_serif").text = serifText;
        ProjectUtil.GetComponentFromObj<CharCardScenario>(windowTrf[2], "CharImage").tex = "heroine/heroine_" + charImage;

        // The caution text appears only when the player owns no bullets of any type.
        ProjectUtil.findObj(windowTrf[2], "txt_caution").gameObject.SetActive(baseItem <= 0);

    }

    /// <summary>
    /// Advances the shot, entry and cut-in sequences by at most one step per call. ProjectUpdate
    /// calls it every frame while the ANIMATION root is active. Each waiting step first honours
    /// skipAnime by jumping its clips to their out time, then returns until neither clip of its
    /// pair is playing.
    /// </summary>
    private void AnimeSeq()
    {
        switch (animeStep)
        {
        case ANIME_STATE.NONE:
			// NONE hides the animation root directly. That also stops ProjectUpdate from calling
			// this method until StartAnime opens the root again.
			SetActiveWindow(WINDOW_INVASION.ANIMATION, false, true);
            skipAnime = false;
            break;

        case ANIME_STATE.READY:
            // 画像ロード待ち
            if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.SceneBattleSelector))
            {
                // READY waits while any bundle owned by SceneBattleSelector is loading, and
                // StartAnime requests the character image under that owner.
                break;
            }

            // The drawn character image goes to both character textures, and the targeted boss's
            // image (beforeBossImage) goes to both enemy layers.
            var taRdTex = AssetUtil.GetAssetBundle(readyCharImage);
            CharUtil.setTex(charTex, taRdTex);
            CharUtil.setTex(charAddTex, taRdTex);

            var taBoTex = AssetUtil.GetAssetBundle(beforeBossImage);
            ProjectUtil.findObj(authReadyTrf, "img_enemy").GetComponent<UITexture>().mainTexture = (Texture)taBoTex;
            ProjectUtil.findObj(authReadyTrf, "img_enemy_add").GetComponent<UITexture>().mainTexture = (Texture)taBoTex;

            authReadyTrf.gameObject.SetActive(true);
            // Both ready layers play once from the start; DAMAGE waits for them to stop.
            authReady.playTime = authReadyBack.playTime = 0;
            authReady.playLoop = authReadyBack.playLoop = false;
            authReady.Play();
            authReadyBack.Play();

            SoundManager.Play("srb_se_event_attack_cutin", false);

            animeStep = ANIME_STATE.DAMAGE;
            skipAnime = false;
            break;

        case ANIME_STATE.DAMAGE:
            // DAMAGE waits for the ready clips, then starts the shot pair that matches isBoss with
            // the targeted boss's image, and picks the next step from the shot result.
            NGUIAEImage damAuth = null;
            NGUIAEImage damAuthBack = null;
            if (isBoss)
            {
                 damAuth = authBossShot;
                 damAuthBack = authBossShotBack;
            }
            else
            {
                 damAuth = authShot;
                 damAuthBack = authShotBack;
            }

            // A skip here only shortens the ready clips; the shot clips that follow still start
            // from 0.
            if (skipAnime)
            {
                authReady.playTime = authReady.playOutTime;
                authReadyBack.playTime = authReadyBack.playOutTime;

                skipAnime = false;
            }

            if (authReady.IsPlaying() || authReadyBack.IsPlaying())
            {
                break;
            }

            damAuth.transform.gameObject.SetActive(true);
            var damTex = AssetUtil.GetAssetBundle(beforeBossImage);
            ProjectUtil.findObj(damAuth.transform, "Img_Enemy").GetComponent<UITexture>().mainTexture = (Texture)damTex;
            ProjectUtil.findObj(damAuth.transform, "Img_Enemy_add01").GetComponent<UITexture>().mainTexture = (Texture)damTex;
            if (isBoss)
            {
                ProjectUtil.findObj(damAuth.transform, "Img_Enemy_add02").GetComponent<UITexture>().mainTexture = (Texture)damTex;
            }

            // Out time is fixed at 1.0 for every shot, so a skip in OUT or DEATH jumps both layers
            // to 1.0.
            damAuth.playInTime = damAuthBack.playInTime = 0;
            damAuth.playOutTime = damAuthBack.playOutTime = 1.0f;
            damAuth.playTime = damAuthBack.playTime = 0;

            damAuth.Play();
            damAuthBack.Play();

            // 遷移先を振り分ける
            if (invasionManager.shotCannonResult.bossStatus == EventInvasionManager.ShotCannonResult.BossStatus.DEAD)
            {
                // A dead boss moves to DEATH and the win window. A survivor moves to OUT, with the
                // escape sound for a boss and an updateBossDisp call made while the shot clip
                // plays.
                SoundManager.Play("srb_se_event_boss_crushing", false);
                animeStep = ANIME_STATE.DEATH;
            }
            else
            {
                if (isBoss)
                {
                    SoundManager.Play("srb_se_event_boss_escape", false);
                }
                animeStep = ANIME_STATE.OUT;
                updateBossDisp();
            }

            break;

        // OUT waits on the same shot pair that DAMAGE started.
        case ANIME_STATE.OUT:
            NGUIAEImage outAuth = null;
            NGUIAEImage outAuthBack = null;
            if (isBoss)
            {
                 outAuth = authBossShot;
                 outAuthBack = authBossShotBack;
            }
            else
            {
                 outAuth = authShot;
                 outAuthBack = authShotBack;
            }

            if (skipAnime)
            {
                outAuth.playTime = outAuth.playOutTime;
                outAuthBack.playTime = outAuthBack.playOutTime;

                skipAnime = false;
            }

            if (outAuth.IsPlaying() || outAuthBack.IsPlaying())
            {
                break;
            }

            // After a boss survives a shot, IsBoss is recomputed from the current bossInfo (true
            // only for rarity 4) and the entry for that boss starts. For a normal opponent the
            // sequence simply ends.
            if (isBoss)
            {
                IsBoss = (invasionManager.bossInfo.rarity == 4);
                StartAnime(ANIME_RQUEST_TYPE.ENTRY);
            }
            else
            {
                animeStep = ANIME_STATE.NONE;
            }
            break;

        // DEATH waits for the shot clips, then fills and opens the win window with the rewards
        // from shotCannonResult.
        case ANIME_STATE.DEATH:
            NGUIAEImage oldAuth = null;
            NGUIAEImage oldAuthBack = null;
            if (isBoss)
            {
                 oldAuth = authBossShot;
                 oldAuthBack = authBossShotBack;
            }
            else
            {
                 oldAuth = authShot;
                 oldAuthBack = authShotBack;
            }

            if (skipAnime)
            {
                oldAuth.playTime = oldAuth.playOutTime;
                oldAuthBack.playTime = oldAuthBack.playOutTime;

                skipAnime = false;
            }

            if (oldAuth.IsPlaying() || oldAuthBack.IsPlaying())
            {
                break;
            }

            UpdateDataWin();
            SetActiveWindow(WINDOW_INVASION.BOSS_WIN, true, true);
            animeStep = ANIME_STATE.NONE;
            break;


        // ENTRY uses the same SceneBattleSelector loading check, then shows the entry for the boss
        // now in bossInfo.
        case ANIME_STATE.ENTRY:
            // 画像ロード待ち
            if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.SceneBattleSelector))
            {
                break;
            }

            if (isBoss)
            {
                authBossEntry.transform.gameObject.SetActive(true);

                var bossImage = AssetUtil.GetAssetBundle(invasionManager.bossInfo.imageName);
                ProjectUtil.findObj(authBossEntry.transform, "img_enemy").GetComponent<UITexture>().mainTexture = (Texture)bossImage;
                ProjectUtil.findObj(authBossEntry.transform, "img_enemy02").GetComponent<UITexture>().mainTexture = (Texture)bossImage;
                ProjectUtil.findObj(authBossEntry.transform, "img_enemy03").GetComponent<UITexture>().mainTexture = (Texture)bossImage;

                // Only the front layer of the boss entry is started here; ENTRY_WAIT still polls
                // both layers.
                authBossEntry.playTime = authBossEntryBack.playTime = 0;
                authBossEntry.playLoop = authBossEntryBack.playLoop = false;
                authBossEntry.Play();

                SoundManager.Play("srb_se_event_boss_appearance", false);

                animeStep = ANIME_STATE.ENTRY_WAIT;
            }
            else
            {
                authEntry.transform.gameObject.SetActive(true);

                var Image = AssetUtil.GetAssetBundle(invasionManager.bossInfo.imageName);
                ProjectUtil.findObj(authEntry.transform, "img_enemy").GetComponent<UITexture>().mainTexture = (Texture)Image;

                authEntry.playTime = authEntryBack.playTime = 0;
                authEntry.playLoop = authEntryBack.playLoop = false;
                authEntry.Play();

                SoundManager.Play("srb_se_event_boss_cutin", false);

                animeStep = ANIME_STATE.ENTRY_WAIT;

                // The star clip name ends in the rarity number, so rarity 2 picks the asset ending
                // in next_star2; a fresh instance of the bundle asset is assigned.
                var starSource = "BattleSelector_EventInvasion_next_star" + invasionManager.bossInfo.rarity.ToString();
                authEntryRarity.sourceClip = Instantiate(AssetUtil.GetAssetBundle(starSource)) as SourceClip;
                authEntryRarity.Play();

                // The star sound goes by rarity: 3 or more, then 2, then anything lower. Its
                // playback is kept so ENTRY_WAIT can stop it.
                if (invasionManager.bossInfo.rarity >= 3)
                {
                    starSource = "srb_se_event_boss_star_three";
                }
                else if (invasionManager.bossInfo.rarity >= 2)
                {
                    starSource = "srb_se_event_boss_star_two";
                }
                else
                {
                    starSource = "srb_se_event_boss_star_one";
                }
                authSe = SoundManager.Play(starSource, false);
            }
            
            // A skip pressed while loading is dropped, so the entry clips play from their start.
            skipAnime = false;
            break;

        case ANIME_STATE.ENTRY_WAIT:
            NGUIAEImage entAuth = null;
            NGUIAEImage entAuthBack = null;
            if (isBoss)
            {
                 entAuth = authBossEntry;
                 entAuthBack = authBossEntryBack;
            }
            else
            {
                 entAuth = authEntry;
                 entAuthBack = authEntryBack;
            }

            if (skipAnime)
            {
                entAuth.playTime = entAuth.playOutTime;
                entAuthBack.playTime = entAuthBack.playOutTime;

                skipAnime = false;
            }

            if (entAuth.IsPlaying() || entAuthBack.IsPlaying())
            {
                break;
            }

            // Stops the star sound held in authSe before the sequence goes idle.
            SoundManager.Stop(authSe);
            animeStep = ANIME_STATE.NONE;
            break;

        // CUTIN shows the cut-in parent, plays both layers once with the sound name StartAnime
        // chose, and moves straight to CUTIN_WAIT.
        case ANIME_STATE.CUTIN:
            authCutIn.transform.parent.gameObject.SetActive(true);

            authCutIn.playTime = authCutInBack.playTime = 0;
            authCutIn.playLoop = authCutInBack.playLoop = false;
            authCutIn.Play();
            authCutInBack.Play();

            SoundManager.Play(authCutInSe, false);

            skipAnime = false;

            animeStep = ANIME_STATE.CUTIN_WAIT;
            break;

        case ANIME_STATE.CUTIN_WAIT:
            // A skip jumps to the out time StartAnime set for the status: 3.0 for SIGN_ZERO, 2.0
            // otherwise.
            if (skipAnime)
            {
                authCutIn.playTime = authCutIn.playOutTime;
                authCutInBack.playTime = authCutInBack.playOutTime;

                skipAnime = false;
            }

            if (authCutIn.IsPlaying() || authCutInBack.IsPlaying())
            {
                break;
            }

            animeStep = ANIME_STATE.NONE;
            break;
        }
    }

    /// <summary>
    /// Fills the win window from beforeBossName and the rewards in shotCannonResult. The title word
    /// depends on whether a collaboration period is active at TimeManager.Now.
    /// </summary>
    private void UpdateDataWin()
    {
        bool isCollab = DataManager.isEnableCollabByTime(TimeManager.Now);
        string beatText = isCollab ? "撃退" : "撃破";
        ProjectUtil.findObj(windowTrf[3], "txt_title").GetComponent<UILabel>().text = (beatText + "！");

        // 撃破情報
        UILabel text = ProjectUtil.findObj(windowTrf[3], "txt_info01").GetComponent<UILabel>();
        text.text = beforeBossName + "を" + beatText + "！";

        // 報酬
        ProjectUtil.findObj(windowTrf[3], "txt_itemname").GetComponent<UILabel>().text = string.Empty;

        // The general item label was emptied above and is appended to here, so each call rebuilds
        // it. The first reward matching TicketItemID goes to the ticket label, and any later
        // ticket entries join the general list as lines of mark, name, × and count.
        List<ItemData> reward = invasionManager.shotCannonResult.rewardItemList;
        bool isAppearTicket = false;
        for (int i = 0; i < reward.Count; i++)
        {
            ItemData itemData = reward[i];
            string setItemName = itemData.model.GetItemName() + "×" + itemData.num.ToString();

            if (!isAppearTicket &&
                itemData.itemId == EventInvasionManager.MasterData.TicketItemID)
            {
                ProjectUtil.findObj(windowTrf[3], "txt_itemname_ticket").GetComponent<UILabel>().text = setItemName;
                isAppearTicket = true;
            }
            else
            {
                string itemNameArray = ProjectUtil.findObj(windowTrf[3], "txt_itemname").GetComponent<UILabel>().text;
                itemNameArray = itemNameArray + "・" + setItemName + "\n";
                ProjectUtil.findObj(windowTrf[3], "txt_itemname").GetComponent<UILabel>().text = itemNameArray;
            }
        }
    }

    /// <summary>
    /// The parameterless override does nothing; setup needs the four-argument overload.
    /// </summary>
    public override void Initialize()
    {
    }

    /// <summary>
    /// Sets up every window once. It stores the callbacks, finds each window by child name, hides
    /// it and wires its buttons; for ANIMATION it collects the clip images and instantiates the
    /// clip assets. It ends with all flags cleared and this object hidden, so the owner must call
    /// SetActive(true) and open windows itself.
    /// </summary>
    public void Initialize(BsPhaseManager inPhaseManager, Callback inCallback, Callback inCallback02, Callback inCallback03)
    {
		phaseManager = inPhaseManager;

        bossCall = inCallback;
        updatePageDisp = inCallback02;
        updateBossDisp = inCallback03;

        // Five enum members give arrays of length 5. Each slot is filled by the switch case of the
        // same enum value.
        windowNum = System.Enum.GetNames(typeof(WINDOW_INVASION)).Length;
        windowTrf = new Transform[windowNum];
        anim = new Animation[windowNum];
        isOutAnim = new bool[windowNum];
        

        // Collaboration state is read once for the logos and win clips chosen in this method;
        // other methods read it again when they run.
        bool isCollab = DataManager.isEnableCollabByTime(TimeManager.Now);

        for (int i = 0; i < windowNum; i++)
        {
            switch ((WINDOW_INVASION)i)
            {
            case WINDOW_INVASION.BOSS_RELOAD:
				windowTrf[i] = transform.Find("Window_ChangeEnemy");
				anim[i] = windowTrf[i].GetComponent<Animation>();
                windowTrf[i].gameObject.SetActive(false);

                EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_no").GetComponent<UIButton>().onClick, new EventDelegate.Callback(CloseBossReload));
                EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_yes").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickBossReload));
                break;

            case WINDOW_INVASION.BOSS_INFO:
				windowTrf[i] = transform.Find("Window_EnemyInfo");
				anim[i] = windowTrf[i].GetComponent<Animation>();
                windowTrf[i].gameObject.SetActive(false);

                bossInfoTexPath = string.Empty;
				// BOSS_INFO is index 1, so windowTrf[1] is the window found just above.
				bossInfoTex = ProjectUtil.findObj(windowTrf[1], "Img_Enemy").GetComponent<UITexture>();
                isReqBossInfoTex = false;
                ProjectUtil.findObj(windowTrf[i], "boss_rogo").GetComponent<UISprite>().spriteName = (isCollab ? "boss_rogo_corabo" : "boss_rogo");

                EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_close").GetComponent<UIButton>().onClick, new EventDelegate.Callback(CloseBossInfo));
                break;

            // Builds six buttons and a count label per bullet type, taken from the itemuse_red,
            // itemuse_green or itemuse_blue group that matches the type's attribute.
            case WINDOW_INVASION.CANNON:
				windowTrf[i] = transform.Find("Window_Cannon");
				anim[i] = windowTrf[i].GetComponent<Animation>();
                windowTrf[i].gameObject.SetActive(false);

				cannonMin = new List<UIButton>();
				cannonMinus10 = new List<UIButton>();
				cannonMinus = new List<UIButton>();
				cannonPlus = new List<UIButton>();
				cannonPlus10 = new List<UIButton>();
				cannonMax = new List<UIButton>();
				dispItemNum = new List<UILabel>();
				cannonType = EventInvasionManager.ShotType.INVALID;
                for (int j = 0; j < EventInvasionManager.MasterData.BulletItemID.Count; j++)
                {
                    Transform parent = null;
                    switch(EventInvasionManager.MasterData.BulletAttribute[j])
                    {
                    case CharController.ATTRIBUTE.RED:
                        parent = ProjectUtil.findObj(windowTrf[2], "itemuse_red");
                        break;
                    case CharController.ATTRIBUTE.GREEN:
                        parent = ProjectUtil.findObj(windowTrf[2], "itemuse_green");
                        break;
                    case CharController.ATTRIBUTE.BLUE:
                        parent = ProjectUtil.findObj(windowTrf[2], "itemuse_blue");
                        break;
                    default:
                        break;
                    }

                    // addIdx equals j, because each iteration adds exactly one entry to every list
                    // and keeps them parallel to BulletItemID.
                    int addIdx = cannonMin.Count;
                    cannonMin.Add(parent.Find("btn_min").GetComponent<UIButton>());
                    // Each button gets an NGUIOnClick that forwards to its handler, plus a param
                    // whose id tells the handler which bullet type was pressed.
                    cannonMin[addIdx].gameObject.AddComponent<NGUIOnClick>().add(ClickCannonMin);
                    var param = cannonMin[addIdx].gameObject.AddComponent<BsGUIButtonCommonParam>();
                    param.id = j;

                    cannonMinus10.Add(parent.Find("btn_minus10").GetComponent<UIButton>());
                    cannonMinus10[addIdx].gameObject.AddComponent<NGUIOnClick>().add(ClickCannonMinus10);
                    param = cannonMinus10[addIdx].gameObject.AddComponent<BsGUIButtonCommonParam>();
                    param.id = j;

                    cannonMinus.Add(parent.Find("btn_minus").GetComponent<UIButton>());
                    cannonMinus[addIdx].gameObject.AddComponent<NGUIOnClick>().add(ClickCannonMinus);
                    param = cannonMinus[addIdx].gameObject.AddComponent<BsGUIButtonCommonParam>();
                    param.id = j;

                    cannonPlus.Add(parent.Find("btn_plus").GetComponent<UIButton>());
                    cannonPlus[addIdx].gameObject.AddComponent<NGUIOnClick>().add(ClickCannonPlus);
                    param = cannonPlus[addIdx].gameObject.AddComponent<BsGUIButtonCommonParam>();
                    param.id = j;

                    cannonPlus10.Add(parent.Find("btn_plus10").GetComponent<UIButton>());
                    cannonPlus10[addIdx].gameObject.AddComponent<NGUIOnClick>().add(ClickCannonPlus10);
                    param = cannonPlus10[addIdx].gameObject.AddComponent<BsGUIButtonCommonParam>();
                    param.id = j;

                    cannonMax.Add(parent.Find("btn_max").GetComponent<UIButton>());
                    cannonMax[addIdx].gameObject.AddComponent<NGUIOnClick>().add(ClickCannonMax);
                    param = cannonMax[addIdx].gameObject.AddComponent<BsGUIButtonCommonParam>();
                    param.id = j;

                    dispItemNum.Add(parent.Find("num_use").GetComponent<UILabel>());
                }

                EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_no").GetComponent<UIButton>().onClick, new EventDelegate.Callback(CloseCannon));
                EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_yes").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickCannon));

                // UpdateCannon later sets this component's tex to choose the heroine image.
                ProjectUtil.findObj(windowTrf[i], "CharImage").gameObject.AddComponent<CharCardScenario>();
                break;

			case WINDOW_INVASION.BOSS_WIN:
				windowTrf[i] = transform.Find("Window_Win");
				anim[i] = windowTrf[i].GetComponent<Animation>();
                windowTrf[i].gameObject.SetActive(false);
				
                EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_ok").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickWinOk));
				break;
				
			// Collects the front and back clip images for ready, shot, boss shot, entry, boss
			// entry and cut-in. The back layers are looked up under each parent, so the normal and
			// boss variants have separate back layers.
			case WINDOW_INVASION.ANIMATION:
				windowTrf[i] = transform.Find("Auth");
                
				// 参照をセット
				authReadyTrf			= ProjectUtil.findObj(windowTrf[i], "Auth_Top");
				authReady				= ProjectUtil.findObj(authReadyTrf, "Auth_Top_front").GetComponent<NGUIAEImage>();
				authReadyBack			= ProjectUtil.findObj(authReadyTrf, "Auth_Top_back").GetComponent<NGUIAEImage>();
				authShot				= windowTrf[i].Find("Auth_Atk").GetComponent<NGUIAEImage>();
				authShotBack			= authShot.transform.Find("Auth_Atk_back").GetComponent<NGUIAEImage>();
				authBossShot			= windowTrf[i].Find("Auth_Boss_Atk").GetComponent<NGUIAEImage>();
				authBossShotBack		= authBossShot.transform.Find("Auth_Atk_back").GetComponent<NGUIAEImage>();
				authEntry				= windowTrf[i].Find("Auth_Next").GetComponent<NGUIAEImage>();
				authEntryBack			= authEntry.transform.Find("Auth_Next_Back").GetComponent<NGUIAEImage>();
                authEntryRarity         = authEntry.transform.Find("Auth_rarity").GetComponent<NGUIAEImage>();
				authBossEntry			= windowTrf[i].Find("Auth_Next_Boss").GetComponent<NGUIAEImage>();
				authBossEntryBack		= authBossEntry.transform.Find("Auth_Next_Back").GetComponent<NGUIAEImage>();

                authCutIn = ProjectUtil.findObj(windowTrf[i], "Indication_CutIn_front").GetComponent<NGUIAEImage>();
                authCutInBack = ProjectUtil.findObj(windowTrf[i], "Indication_CutIn_back").GetComponent<NGUIAEImage>();

                if (isCollab)
                {
                    ProjectUtil.findObj(authBossEntry.transform, "boss_rogo").GetComponent<UISprite>().spriteName = "boss_rogo_corabo";
                }

                // 初期状態は全て非表示
                authReadyBack.transform.parent.gameObject.SetActive(false);
				authShot.transform.gameObject.SetActive(false);
				authBossShot.transform.gameObject.SetActive(false);
				authEntry.transform.gameObject.SetActive(false);
				authBossEntry.transform.gameObject.SetActive(false);

                // A UIButton is added to each black_over overlay, so a tap anywhere on it calls
                // ClickAuthReady and requests a skip.
                EventDelegate.Add(ProjectUtil.findObj(authReadyTrf, "black_over").gameObject.AddComponent<UIButton>().onClick, ClickAuthReady);
                EventDelegate.Add(ProjectUtil.findObj(authShot.transform, "black_over").gameObject.AddComponent<UIButton>().onClick, ClickAuthReady);
                EventDelegate.Add(ProjectUtil.findObj(authBossShot.transform, "black_over").gameObject.AddComponent<UIButton>().onClick, ClickAuthReady);
				EventDelegate.Add(ProjectUtil.findObj(authEntry.transform, "black_over").gameObject.AddComponent<UIButton>().onClick, ClickAuthReady);
                EventDelegate.Add(ProjectUtil.findObj(authBossEntry.transform, "black_over").gameObject.AddComponent<UIButton>().onClick, ClickAuthReady);


                // Index 0 of each shot clip array is the survive variant and index 1 the kill
                // variant; StartAnime assigns them per shot. The kill front clips have a
                // collaboration variant; the kill back clip does not.
                clipShot = new SourceClip[2];
                clipShotBack = new SourceClip[2];

				// アセットを参照に渡して上書きする
                // 攻撃時
                clipShot[0] = Instantiate(AssetUtil.GetAssetBundle("BattleSelector_EventInvasion_atk_normal_front")) as SourceClip;
                string saToDeaSource = isCollab ? "BattleSelector_EventInvasion_atk_corabowin_front" :"BattleSelector_EventInvasion_atk_win_front";
                clipShot[1] = Instantiate(AssetUtil.GetAssetBundle(saToDeaSource)) as SourceClip;
                clipShotBack[0] = Instantiate(AssetUtil.GetAssetBundle("BattleSelector_EventInvasion_atk_normal_back")) as SourceClip;
                clipShotBack[1] = Instantiate(AssetUtil.GetAssetBundle("BattleSelector_EventInvasion_atk_win_back")) as SourceClip;

                clipBossShot = new SourceClip[2];
                clipBossShot[0] = Instantiate(AssetUtil.GetAssetBundle("BattleSelector_EventInvasion_bossatk_normal_front")) as SourceClip;
                saToDeaSource = isCollab ? "BattleSelector_EventInvasion_bossatk_corabowin_front" : "BattleSelector_EventInvasion_bossatk_win_front";
                clipBossShot[1] = Instantiate(AssetUtil.GetAssetBundle(saToDeaSource)) as SourceClip;

                // Cut-in clips for the four escape-boss statuses, in the order StartAnime maps
                // them.
                clipCutIn = new SourceClip[4];
                clipCutInBack = new SourceClip[4];
                clipCutIn[0] = Instantiate(AssetUtil.GetAssetBundle("BattleSelector_EventInvasion_cutin_info0_front")) as SourceClip;
                clipCutIn[1] = Instantiate(AssetUtil.GetAssetBundle("BattleSelector_EventInvasion_cutin_info1_front")) as SourceClip;
                clipCutIn[2] = Instantiate(AssetUtil.GetAssetBundle("BattleSelector_EventInvasion_cutin_info2_front")) as SourceClip;
                clipCutIn[3] = Instantiate(AssetUtil.GetAssetBundle("BattleSelector_EventInvasion_cutin_info3_front")) as SourceClip;
                clipCutInBack[0] = Instantiate(AssetUtil.GetAssetBundle("BattleSelector_EventInvasion_cutin_info0_back")) as SourceClip;
                clipCutInBack[1] = Instantiate(AssetUtil.GetAssetBundle("BattleSelector_EventInvasion_cutin_info1_back")) as SourceClip;
                clipCutInBack[2] = Instantiate(AssetUtil.GetAssetBundle("BattleSelector_EventInvasion_cutin_info2_back")) as SourceClip;
                clipCutInBack[3] = Instantiate(AssetUtil.GetAssetBundle("BattleSelector_EventInvasion_cutin_info3_back")) as SourceClip;

                // Both character textures start empty with a new material from the SRB/CardKira
                // shader; READY fills them later.
                charTex = ProjectUtil.findObj(authReadyTrf, "img_char").GetComponent<UITexture>();
                charTex.mainTexture = null;
                charTex.material = new Material(Shader.Find("SRB/CardKira"));
                CharUtil.setTex(charTex, null);

                charAddTex = ProjectUtil.findObj(authReadyTrf, "img_char_add").GetComponent<UITexture>();
                charAddTex.mainTexture = null;
                charAddTex.material = new Material(Shader.Find("SRB/CardKira"));
                CharUtil.setTex(charAddTex, null);

                // No window Animation for this root, so it never enters the close-after-animation
                // path.
                anim[i] = null;
				break;
            // Any value without a case gets null entries.
            default:
				windowTrf[i] = null;
				anim[i] = null;
                break;
			}
			isOutAnim[i] = false;
        }

		// isReloadStone stays false until SetDataBossReload runs, and the whole object is hidden
		// last.
		isReloadStone   = false;
		isRequestCannon = false;
		animeStep = ANIME_STATE.NONE;
		skipAnime = false;
        isWaitBackKey = false;
		SetActive(false);
    }

    /// <summary>
    /// Per-frame driver the owner must call. For each window it first completes a finished close
    /// animation, then runs that window's polling if it is open: the late boss image for BOSS_INFO,
    /// the pending shot for CANNON, and AnimeSeq for ANIMATION.
    /// </summary>
    public void ProjectUpdate()
    {
		for (int i = 0; i < windowNum; i++)
		{
			// ウインドウのアニメがが終わったらウインドウが閉じる処理
			if (isOutAnim[i] && anim[i] != null && !anim[i].isPlaying)
			{
				// Hides the window without animation, which also resets isOutAnim inside
				// SetActiveWindow.
				SetActiveWindow((WINDOW_INVASION)i, false, false);

				isOutAnim[i] = false;
			}
			
			// 開いているウインドウの制御
			if (windowTrf[i] != null && windowTrf[i].gameObject.activeInHierarchy)
			{
				switch ((WINDOW_INVASION)i)
				{
                case WINDOW_INVASION.BOSS_INFO:
                    if (isReqBossInfoTex && AssetUtil.CheckAssetBundleLoaded(bossInfoTexPath))
                    {
						// The image is applied only while the info window is open. A load that
						// finishes while it is closed is picked up after SetActiveWindow reopens
						// it and sets the request again.
						var taTex = AssetUtil.GetAssetBundle(bossInfoTexPath);
						bossInfoTex.mainTexture = (Texture)taTex;
                        isReqBossInfoTex = false;
                    }
                    break;

                case WINDOW_INVASION.CANNON:
                    // After ClickCannon sends a shot, this waits each frame until DataManager
                    // stops updating. It then closes the cannon window, calls updatePageDisp and
                    // starts the shot animation, marked strong when cannonType is STRONG. The flag
                    // clears only then, so CheckBackKey consumes the back key until this point.
                    if (isRequestCannon)
                    {
                        if (DataManager.IsUpdating())
                        {
                            break;
                        }

			            SetActiveWindow(WINDOW_INVASION.CANNON, false, true);
						updatePageDisp();
                        StartAnime(ANIME_RQUEST_TYPE.SHOT, cannonType == EventInvasionManager.ShotType.STRONG);

                        isRequestCannon = false;
                    }
                    break;
                case WINDOW_INVASION.ANIMATION:
                    AnimeSeq();
                    break;
				default:
					break;
				}			
			}
		}
    }

    // ウィンドウが表示中
    private bool isWindowActive(WINDOW_INVASION typ)
    {
        // Open means active in the hierarchy and not already closing. Every click handler checks
        // this, so taps during a close animation do nothing.
        return windowTrf[(int)typ].gameObject.activeInHierarchy && !isOutAnim[(int)typ];
    }


    /// <summary>
    /// Cancel button of the boss change window; closes it with animation.
    /// </summary>
    public void CloseBossReload()
    {
        if (!isWindowActive(WINDOW_INVASION.BOSS_RELOAD))
        {
            return;
        }
		
        SetActiveWindow(WINDOW_INVASION.BOSS_RELOAD, false, true);

        SoundManager.Play("srb_se_click", false);
    }

    /// <summary>
    /// Close button of the boss info window; closing it also drops any pending image request in
    /// SetActiveWindow.
    /// </summary>
    public void CloseBossInfo()
    {
        if (!isWindowActive(WINDOW_INVASION.BOSS_INFO))
        {
            return;
        }
		
        SetActiveWindow(WINDOW_INVASION.BOSS_INFO, false, true);

        SoundManager.Play("srb_se_click", false);
    }

    public void CloseCannon()
    {
        // Ignored while DataManager reports an update in progress.
        if (DataManager.IsUpdating())
        {
            return;
        }

		
        if (!isWindowActive(WINDOW_INVASION.CANNON))
        {
            return;
        }
		
		
        SetActiveWindow(WINDOW_INVASION.CANNON, false, true);

        SoundManager.Play("srb_se_click", false);
    }


    /// <summary>
    /// Confirms the boss change. It sends the reload request with the stone flag from
    /// SetDataBossReload, calls bossCall, then closes the window.
    /// </summary>
    public void ClickBossReload()
    {
        if (!isWindowActive(WINDOW_INVASION.BOSS_RELOAD))
        {
            return;
        }

        invasionManager.RequestReloadBoss(isReloadStone);
        bossCall();
        SetActiveWindow(WINDOW_INVASION.BOSS_RELOAD, false, true);

        SoundManager.Play("srb_se_click", false);
    }

	/// <summary>
	/// Only sets the flag, and the current waiting step of AnimeSeq acts on it. NONE, READY, ENTRY
	/// and CUTIN clear it when they run; READY and ENTRY do so only once loading is done.
	/// </summary>
	public void ClickAuthReady()
    {
		// 演出をスキップする
		skipAnime = true;
    }

    /// <summary>
    /// All six count handlers share the same guards: they ignore presses during a DataManager
    /// update, when the cannon window is not open, or on a disabled button. The id from
    /// BsGUIButtonCommonParam selects the bullet type, and UpdateCannon then clamps and caps the
    /// new count.
    /// </summary>
    public void ClickCannonMin(GameObject obj)
    {
		if (DataManager.IsUpdating())
		{
			return;
		}

		
		if (!isWindowActive(WINDOW_INVASION.CANNON))
		{
			return;
		}

        if (obj.GetComponent<UIButton>().enabled == false)
        {
            return;
        }

        int idx = obj.GetComponent<BsGUIButtonCommonParam>().id;

        // Min sets the count to 0 directly.
        itemUseNum[idx] = 0;
        UpdateCannon(idx);

        SoundManager.Play("srb_se_click", false);
    }

    public void ClickCannonMinus10(GameObject obj)
    {
		if (DataManager.IsUpdating())
		{
			return;
		}

		
		if (!isWindowActive(WINDOW_INVASION.CANNON))
		{
			return;
		}

        if (obj.GetComponent<UIButton>().enabled == false)
        {
            return;
        }

        int idx = obj.GetComponent<BsGUIButtonCommonParam>().id;
        // May go negative; for example 3 - 10 = -7, which UpdateCannon clamps back to 0.
        itemUseNum[idx] -= 10;
        UpdateCannon(idx);

        SoundManager.Play("srb_se_click", false);
    }

    public void ClickCannonMinus(GameObject obj)
    {
		if (DataManager.IsUpdating())
		{
			return;
		}

		
		if (!isWindowActive(WINDOW_INVASION.CANNON))
		{
			return;
		}

        if (obj.GetComponent<UIButton>().enabled == false)
        {
            return;
        }

        int idx = obj.GetComponent<BsGUIButtonCommonParam>().id;
        itemUseNum[idx]--;
        UpdateCannon(idx);

        SoundManager.Play("srb_se_click", false);
    }

    public void ClickCannonPlus(GameObject obj)
    {
		if (DataManager.IsUpdating())
		{
			return;
		}

		
		if (!isWindowActive(WINDOW_INVASION.CANNON))
		{
			return;
		}

        if (obj.GetComponent<UIButton>().enabled == false)
        {
            return;
        }

        int idx = obj.GetComponent<BsGUIButtonCommonParam>().id;
        // May pass the owned count for a moment; UpdateCannon clamps it and may lower it further
        // to the HP cap.
        itemUseNum[idx]++;
        UpdateCannon(idx);

        SoundManager.Play("srb_se_click", false);
    }

    public void ClickCannonPlus10(GameObject obj)
    {
		if (DataManager.IsUpdating())
		{
			return;
		}

		
		if (!isWindowActive(WINDOW_INVASION.CANNON))
		{
			return;
		}

        if (obj.GetComponent<UIButton>().enabled == false)
        {
            return;
        }
        int idx = obj.GetComponent<BsGUIButtonCommonParam>().id;
        // Example: owning 5 with 0 chosen gives 10, clamped to 5 and then capped to the shots the
        // remaining HP needs.
        itemUseNum[idx] += 10;
        UpdateCannon(idx);

        SoundManager.Play("srb_se_click", false);
    }

    public void ClickCannonMax(GameObject obj)
    {
		if (DataManager.IsUpdating())
		{
			return;
		}

		
		if (!isWindowActive(WINDOW_INVASION.CANNON))
		{
			return;
		}

        if (obj.GetComponent<UIButton>().enabled == false)
        {
            return;
        }

        int idx = obj.GetComponent<BsGUIButtonCommonParam>().id;
        // Max asks for every owned bullet; the HP cap in UpdateCannon trims it to what the kill
        // needs.
        itemUseNum[idx] = itemBaseNum[idx];
        UpdateCannon(idx);

        SoundManager.Play("srb_se_click", false);
    }

    /// <summary>
    /// Sends the chosen counts and leaves the window open; ProjectUpdate completes the shot once
    /// DataManager is idle.
    /// </summary>
    public void ClickCannon()
    {
        if (DataManager.IsUpdating())
        {
            return;
        }

        
		if (!isWindowActive(WINDOW_INVASION.CANNON))
		{
			return;
		}

        // Passes the counts of bullet types 0, 1 and 2 in that order, plus the shot type chosen in
        // SetDataCannon.
        invasionManager.RequestShotCannon(itemUseNum[0], itemUseNum[1], itemUseNum[2], cannonType);

        isRequestCannon = true;

        SoundManager.Play("srb_se_decide", false);
    }

    /// <summary>
    /// Closes the win window with animation and hands control back through bossCall.
    /// </summary>
    public void ClickWinOk()
    {
        if (!isWindowActive(WINDOW_INVASION.BOSS_WIN))
        {
            return;
        }
		
        SetActiveWindow(WINDOW_INVASION.BOSS_WIN, false, true);
        bossCall();

        SoundManager.Play("srb_se_click", false);
    }



    /// <summary>
    /// Shows or hides this whole object, separate from the state of each window.
    /// </summary>
    public void SetActive( bool isActive )
    {
	    this.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Opens or closes one window. An animated open plays the shared open clip and sound. An
    /// animated close plays the close clip and sets isOutAnim, leaving the object active until
    /// ProjectUpdate hides it. Without animation the object is switched directly.
    /// </summary>
    public virtual void SetActiveWindow(WINDOW_INVASION inType, bool isActive, bool isAnim = true)
    {
        if (inType == WINDOW_INVASION.ANIMATION)
        {
            // 演出はウインドウアニメを使わない
            isAnim = false;
        }

        int idx = (int)inType;

        // Cleared first, so reopening a window that is still closing cancels the pending hide in
        // ProjectUpdate.
        isOutAnim[idx] = false;

		if (isAnim)
        {
            if (isActive)
            {
                // The object is activated before its open clip is played.
                windowTrf[idx].gameObject.SetActive(true);

                switch (inType)
                {
                case WINDOW_INVASION.BOSS_RELOAD:
                case WINDOW_INVASION.BOSS_INFO:
                case WINDOW_INVASION.CANNON:
                case WINDOW_INVASION.BOSS_WIN:
					anim[idx].Play("cmn_window_open_black");
                    SoundManager.Play("srb_se_dialog_disp", false);
				    break;
                default:
					break;
				}

                // 砲撃だけは画像つき
                if (inType == WINDOW_INVASION.CANNON)
                {
                    // The cannon window's character image has its own in and out clips on top of
                    // the window clip.
                    ProjectUtil.GetComponentFromObj<Animation>(windowTrf[idx], "CharImage").Play("CharIn");
                }
            }
            else
            {
                switch (inType)
                {
                case WINDOW_INVASION.BOSS_RELOAD:
                case WINDOW_INVASION.BOSS_INFO:
                case WINDOW_INVASION.CANNON:
                case WINDOW_INVASION.BOSS_WIN:
					anim[idx].Play("cmn_window_close_black");
                    SoundManager.Play("srb_se_dialog_close", false);
                    isOutAnim[idx] = true;
                    break;
				default:
                    break;
                }

                isOutAnim[idx] = true;

                // 砲撃だけは画像つき
                if (inType == WINDOW_INVASION.CANNON)
                {
                    ProjectUtil.GetComponentFromObj<Animation>(windowTrf[idx], "CharImage").Play("CharOut");
                }
            }
        }
        else
        {
            if (windowTrf[idx] != null)
            {
		        windowTrf[idx].gameObject.SetActive(isActive);
	    	}
        }

        // Closing BOSS_INFO clears the boss-info texture request set by SetDataBossInfo; opening
        // it asks again for an image not yet applied. Other windows leave the request alone.
        if (inType == WINDOW_INVASION.BOSS_INFO)
        {
            isReqBossInfoTex = isActive && !string.IsNullOrEmpty(bossInfoTexPath) && (bossInfoTex.mainTexture == null);
        }
    }

    /// <summary>
    /// Stores whether the change costs stones, for ClickBossReload, and writes num into the label
    /// as a stone cost or as a count of remaining changes.
    /// </summary>
    public void SetDataBossReload(bool isStone, int num)
    {
        isReloadStone = isStone;

        UILabel text = ProjectUtil.findObj(windowTrf[0], "num_count").GetComponent<UILabel>();
        if (isReloadStone)
        {
            text.text = "英霊石　" + num.ToString() + "個で変更";
        }
        else
        {
            text.text = "あと" + num.ToString() + "回";
        }
    }

    /// <summary>
    /// Fills the boss info window. The image is applied at once if its bundle is loaded; otherwise
    /// the texture is cleared and isReqBossInfoTex asks ProjectUpdate to apply it later.
    /// </summary>
    public void SetDataBossInfo(int mhp, string name, CharController.ATTRIBUTE attr, int rarity, string image, int ticketMin, int ticketMax, List<ItemData> itemList)
    {
        UILabel text = ProjectUtil.findObj(windowTrf[1], "num_enemyhp").GetComponent<UILabel>();
        text.text = mhp.ToString();

        text = ProjectUtil.findObj(windowTrf[1], "txt_enemyname").GetComponent<UILabel>();
        text.text = name;

        bossInfoTexPath = image;
        if (AssetUtil.CheckAssetBundleLoaded(bossInfoTexPath))
        {
			var taTex = AssetUtil.GetAssetBundle(bossInfoTexPath);
            bossInfoTex.mainTexture = (Texture)taTex;
            isReqBossInfoTex = false;

        }
        else
        {
			bossInfoTex.mainTexture = null;
            isReqBossInfoTex = true;
        }

        // Attributes other than red, green and blue leave the previous icon in place.
        switch (attr)
        {
        case CharController.ATTRIBUTE.RED:
            bossInfoTex.transform.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_r";
            break;
        case CharController.ATTRIBUTE.GREEN:
			bossInfoTex.transform.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_g";
            break;
        case CharController.ATTRIBUTE.BLUE:
			bossInfoTex.transform.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_b";
            break;
        }

        /// レアリティ
        Transform rarityParent = ProjectUtil.findObj(windowTrf[1], "Rarity");
        // Rarity 1 to 3 shows all three star frames and lights that many stars; rarity 2 lights
        // star_01 and star_02. Rarity 4 or more hides the frames and shows the boss logo instead.
        Transform starParent = ProjectUtil.findObj(rarityParent, "star_base1");
        starParent.gameObject.SetActive(rarity < 4);
        starParent.Find("star_01").gameObject.SetActive(rarity >= 1);

        starParent = ProjectUtil.findObj(rarityParent, "star_base2");
        starParent.gameObject.SetActive(rarity < 4);
        starParent.Find("star_02").gameObject.SetActive(rarity >= 2);

        starParent = ProjectUtil.findObj(rarityParent, "star_base3");
        starParent.gameObject.SetActive(rarity < 4);
        starParent.Find("star_03").gameObject.SetActive(rarity >= 3);

        ProjectUtil.findObj(rarityParent, "boss_rogo").gameObject.SetActive(rarity >= 4);


        // 獲得チケット数
        text = ProjectUtil.findObj(windowTrf[1], "txt_itemname_ticket").GetComponent<UILabel>();
        string ticketText = "イベントチケット×";
        // Equal bounds show one number, such as 3; otherwise a range, so min 2 and max 5 gives
        // 2～5.
        if (ticketMax == ticketMin)
        {
            ticketText += ticketMin.ToString();
        }
        else
        {
            ticketText = ticketText + ticketMin.ToString() + "～" + ticketMax.ToString();
        }
        text.text = ticketText;

        // 報酬
        text = ProjectUtil.findObj(windowTrf[1], "txt_itemname").GetComponent<UILabel>();
        string itemNames = string.Empty;
        // One line per reward item; an empty list leaves the label empty.
        foreach (var itemData in itemList)
        {
            itemNames += "・";
            itemNames += itemData.model.GetItemName();
            itemNames += "×";
            itemNames += itemData.num.ToString();
            itemNames += "\n";
        }
		text.text = itemNames;
    }

    /// <summary>
    /// Prepares the cannon window before it opens. It stores HP and the targeted boss, picks the
    /// shot type and redraws the header for it, rebuilds owned and chosen counts, and places the
    /// weak-point mark. It then writes both multipliers and ends with UpdateCannon to draw the
    /// predicted result.
    /// </summary>
    public void SetDataCannon(int nowHp, int maxHp, ItemData hiItem, string name, string image, bool isCharge = false)
    {
		cannonNowHp = nowHp;
		cannonMaxHp = maxHp;

        beforeBossName = name;
        beforeBossImage = image;


        // A strong-shot item takes precedence over isCharge. Only without it does isCharge pick
        // CHARGE, and NORMAL is the fallback.
        if (hiItem != null)
        {
            cannonType = EventInvasionManager.ShotType.STRONG;
        }
        else if (isCharge)
        {
            cannonType = EventInvasionManager.ShotType.CHARGE;
        }
        else
        {
            cannonType = EventInvasionManager.ShotType.NORMAL;
        }

        UISprite gage = ProjectUtil.findObj(windowTrf[2], "gage_normal").GetComponent<UISprite>();
		gage.fillAmount = (float)cannonNowHp / cannonMaxHp;

        // 砲撃種類ごとの表示
        UILabel windowTitleLabel = ProjectUtil.findObj(windowTrf[2], "txt_title").GetComponent<UILabel>();
        switch (cannonType)
        {
        case EventInvasionManager.ShotType.STRONG:
            windowTitleLabel.text = "強化砲撃";

			// The title gradient and outline colors are parsed from fixed hex strings for each
			// shot type.
			Color titleGradient;
			ColorUtility.TryParseHtmlString("#CA70FFFF", out titleGradient);
			windowTitleLabel.gradientBottom = titleGradient;
			ColorUtility.TryParseHtmlString("#370058FF", out titleGradient);
            windowTitleLabel.effectColor = titleGradient;

            ProjectUtil.findObj(windowTrf[2], "itemuse").gameObject.SetActive(true);
            ProjectUtil.findObj(windowTrf[2], "ItemIcon").gameObject.SetActive(true);
            ProjectUtil.findObj(windowTrf[2], "txt_charge").gameObject.SetActive(false);
            // Shows the item count now and after this shot, for example 4 then 3.
            ProjectUtil.findObj(windowTrf[2], "itemuse").Find("num_before").GetComponent<UILabel>().text = hiItem.num.ToString();
            ProjectUtil.findObj(windowTrf[2], "itemuse").Find("num_after").GetComponent<UILabel>().text = (hiItem.num - 1).ToString();
            ItemIcon.setItemIcon(ProjectUtil.findObj(windowTrf[2], "ItemIcon"), hiItem.model);

            break;

        case EventInvasionManager.ShotType.CHARGE:
            windowTitleLabel.text = "チャージ砲撃";
			
			Color chGradient;
			ColorUtility.TryParseHtmlString("#FFD16FFF", out chGradient);
			windowTitleLabel.gradientBottom = chGradient;
			ColorUtility.TryParseHtmlString("#572900FF", out chGradient);
            windowTitleLabel.effectColor = chGradient;

            ProjectUtil.findObj(windowTrf[2], "itemuse").gameObject.SetActive(true);
            ProjectUtil.findObj(windowTrf[2], "ItemIcon").gameObject.SetActive(false);
            ProjectUtil.findObj(windowTrf[2], "txt_charge").gameObject.SetActive(true);
            // Charge shots show the stock reported for TimeManager.Now and one less.
            int stackNum = invasionManager.cannonInfo.GetChargeShotInfo(TimeManager.Now).stackNum;
            ProjectUtil.findObj(windowTrf[2], "itemuse").Find("num_before").GetComponent<UILabel>().text = stackNum.ToString();
            ProjectUtil.findObj(windowTrf[2], "itemuse").Find("num_after").GetComponent<UILabel>().text = (stackNum - 1).ToString();
            break;

        case EventInvasionManager.ShotType.NORMAL:
            windowTitleLabel.text = "砲撃";
			
			Color norGradient;
			ColorUtility.TryParseHtmlString("#B2B2B2FF", out norGradient);
			windowTitleLabel.gradientBottom = norGradient;
			ColorUtility.TryParseHtmlString("#003049FF", out norGradient);
            windowTitleLabel.effectColor = norGradient;

            ProjectUtil.findObj(windowTrf[2], "itemuse").gameObject.SetActive(false);
            ProjectUtil.findObj(windowTrf[2], "txt_charge").gameObject.SetActive(false);
            break;
        }

        // Both lists are rebuilt on every call, so chosen counts start at 0 each time the window
        // is prepared; owned counts are 0 for items the user does not hold.
        itemBaseNum = new List<int>();
        itemUseNum = new List<int>();
        for (int i = 0; i < EventInvasionManager.MasterData.BulletItemID.Count; i++)
        {
            itemUseNum.Add(0);

            ItemData userItem = DataManager.GetUserItem(EventInvasionManager.MasterData.BulletItemID[i]);
            int stackNum = 0;
            string itemName = string.Empty;
            if (userItem != null)
            {
                stackNum = userItem.num;
                itemName = userItem.model.GetItemName();
            }
            else
            {
                stackNum = 0;
                // Without a user item, the name still comes from the item model so the row is
                // labeled.
                itemName = ItemUtil.GetItemModel(EventInvasionManager.MasterData.BulletItemID[i]).GetItemName();
            }
            itemBaseNum.Add(stackNum);

            Transform parent = null;
            switch (EventInvasionManager.MasterData.BulletAttribute[i])
            {
            case CharController.ATTRIBUTE.RED:
                parent = ProjectUtil.findObj(windowTrf[2], "itemuse_red");
                break;
            case CharController.ATTRIBUTE.GREEN:
                parent = ProjectUtil.findObj(windowTrf[2], "itemuse_green");
                break;
            case CharController.ATTRIBUTE.BLUE:
                parent = ProjectUtil.findObj(windowTrf[2], "itemuse_blue");
                break;
            default:
                break;
            }

            // Types whose attribute is not red, green or blue get no row text here.
            if (parent != null)
            {
                parent.Find("txt_itemname").GetComponent<UILabel>().text = itemName;
                parent.Find("num_own").GetComponent<UILabel>().text = "×" + stackNum.ToString();
            }
        }

        // 弱点
        Transform winParent = ProjectUtil.findObj(windowTrf[2], "mark_damageup");
        winParent.gameObject.SetActive(true);
        Vector3 markPos = winParent.localPosition;

        // The weak-point mark moves to a fixed height for each boss attribute; any other attribute
        // keeps its current position.
        if (invasionManager.bossInfo.attribute == CharController.ATTRIBUTE.RED)
        {
            markPos.y = 70.0f;
        }
        else if (invasionManager.bossInfo.attribute == CharController.ATTRIBUTE.GREEN)
        {
            markPos.y = 240.0f;
        }
        else if (invasionManager.bossInfo.attribute == CharController.ATTRIBUTE.BLUE)
        {
            markPos.y = 155.0f;
        }
        winParent.localPosition = markPos;

        // The damage rate is a percentage bonus written as a multiplier. Rate 50 gives 1.5 (a
        // multiple of 10 drops the trailing zero), rate 125 gives 2.25, rate 5 gives 1.05 through
        // the D2 format, and rate 0 gives 1 with no decimal part.
        string markText = (1 + (invasionManager.bossInfo.shotDamageRate / 100)).ToString("D");
        int markInt = (invasionManager.bossInfo.shotDamageRate % 100);
        if (markInt > 0)
        {
            markText += ".";
            if (markInt % 10 == 0)
            {
                markText += (markInt / 10).ToString("D");
            }
            else
            {
                markText += markInt.ToString("D2");
            }
        }
        markText += "倍";
        ProjectUtil.GetComponentFromObj<UILabel>(winParent, "num_damage").text = markText;

        // 砲撃種類補正
        winParent = ProjectUtil.findObj(windowTrf[2], "info_damageup");
        switch (cannonType)
        {
        case EventInvasionManager.ShotType.STRONG:
            winParent.gameObject.SetActive(true);
            winParent.Find("fnt_damage").GetComponent<UISprite>().spriteName = "fnt_damageuptotal";
            break;
        case EventInvasionManager.ShotType.CHARGE:
            winParent.gameObject.SetActive(true);
            winParent.Find("fnt_damage").GetComponent<UISprite>().spriteName = "fnt_charge";
            break;
        default:
            winParent.gameObject.SetActive(false);
            break;
        }
        // The shot-type ratio is cast to int before display, so a ratio of 2.5 shows as 2; the
        // label is written even when its parent is hidden for NORMAL.
        markText = ((int)invasionManager.masterData.GetShotRatio(cannonType)).ToString();
        markText += "倍";
        ProjectUtil.GetComponentFromObj<UILabel>(winParent, "num_damage").text = markText;


        // クールタイム表示
        ProjectUtil.findObj(windowTrf[2], "txt_cooltime").gameObject.SetActive(false);
        // The cooldown text is hidden, and the caution under the OK button shows only when isBoss
        // is set.
        ProjectUtil.findObj(windowTrf[2], "Btn_yes").Find("info_Caution").gameObject.SetActive(isBoss);
        
        // Every chosen count is 0 here, so UpdateCannon only redraws; index 0 requires at least
        // one bullet type.
        UpdateCannon(0);
    }

    /// 演出開始
    public void StartAnime(ANIME_RQUEST_TYPE type, bool isHi = false, EventInvasionManager.BossInfo.EscBossStatus status = 0)
    {
        // Starting any sequence ends a back-key wait, opens the animation root without window
        // animation and hides every clip group. Only the group chosen below is shown later by its
        // AnimeSeq step.
        if (isWaitBackKey)
        {
			isWaitBackKey = false;
        }
		
		SetActiveWindow(WINDOW_INVASION.ANIMATION, true);

        // 初期状態は全て非表示
        authReadyBack.transform.parent.gameObject.SetActive(false);
        authShot.transform.gameObject.SetActive(false);
        authBossShot.transform.gameObject.SetActive(false);
        authEntry.transform.gameObject.SetActive(false);
        authBossEntry.transform.gameObject.SetActive(false);
        authCutIn.transform.parent.gameObject.SetActive(false);

        switch (type)
        {
        case ANIME_RQUEST_TYPE.SHOT:
            // A shot draws a random effect for the character image and dialogue. The image bundle
            // is requested if it is neither loaded nor loading, and READY waits for it.
            var effect = invasionManager.masterData.lotteryShotEffect();
            readyCharImage = effect.imageName;
            if (!AssetUtil.CheckAssetBundleLoaded(readyCharImage) &&
                !AssetUtil.IsLoadingAssetBundle(readyCharImage))
            {
                AssetUtil.LoadAssetBundle(readyCharImage, AssetManager.OWNER.SceneBattleSelector, 3);
            }

            UILabel serifLabel = ProjectUtil.findObj(authReadyTrf, "txt_serif").GetComponent<UILabel>();
            // isHi picks the strong dialogue; ProjectUpdate passes true for STRONG shots.
            serifLabel.text = isHi ? effect.strongText : effect.normalText;

            // The clip variant comes from shotCannonResult, so this must run after the shot result
            // is known; ProjectUpdate waits for DataManager before calling it.
            if (isBoss)
            {
                if (invasionManager.shotCannonResult.bossStatus != EventInvasionManager.ShotCannonResult.BossStatus.DEAD)
                {
					authBossShot.sourceClip = clipBossShot[0];
                }
                else
                {
					authBossShot.sourceClip = clipBossShot[1];
                }
            }
            else
            {
                if (invasionManager.shotCannonResult.bossStatus != EventInvasionManager.ShotCannonResult.BossStatus.DEAD)
                {
                    authShot.sourceClip = clipShot[0];
                    authShotBack.sourceClip = clipShotBack[0];
                }
                else
                {
                    authShot.sourceClip = clipShot[1];
                    authShotBack.sourceClip = clipShotBack[1];
                }
            }

            animeStep = ANIME_STATE.READY;
            break;

        // Entry labels show the new boss's name and current HP, and the gauge shows its HP share;
        // 300 of 1200 fills a quarter.
        case ANIME_RQUEST_TYPE.ENTRY:
            if (isBoss)
            {
                UILabel text = ProjectUtil.findObj(authBossEntry.transform, "txt_bossname").GetComponent<UILabel>();
                text.text = invasionManager.bossInfo.bossName;

                text = ProjectUtil.findObj(authBossEntry.transform, "num_hp").GetComponent<UILabel>();
                text.text = "HP:" + invasionManager.bossInfo.nowHp.ToString();

                UISprite gage = ProjectUtil.findObj(authBossEntry.transform, "Enemyhp_gage").GetComponent<UISprite>();
                gage.fillAmount = (float)invasionManager.bossInfo.nowHp / invasionManager.bossInfo.maxHp;
            }
            else
            {
                UILabel text = ProjectUtil.findObj(authEntry.transform, "txt_name").GetComponent<UILabel>();
                text.text = invasionManager.bossInfo.bossName;

				text = ProjectUtil.findObj(authEntry.transform, "txt_hp").GetComponent<UILabel>();
                text.text = "HP:" + invasionManager.bossInfo.nowHp.ToString();

				UISprite gage = ProjectUtil.findObj(authBossEntry.transform, "Enemyhp_gage").GetComponent<UISprite>();
                gage.fillAmount = (float)invasionManager.bossInfo.nowHp / invasionManager.bossInfo.maxHp;
            }
            
            animeStep = ANIME_STATE.ENTRY;
            break;

        // A cut-in chooses clip index, out time and sound by escape status. SIGN_ZERO uses a 3.0
        // out time, its own sound and a text without the boss word. The other three use 2.0 and
        // prefix the boss word, which depends on the collaboration period.
        case ANIME_RQUEST_TYPE.CUTIN:
            bool isCollab = DataManager.isEnableCollabByTime(TimeManager.Now);
            string setText = string.Empty;
            string bossText = isCollab ? "使徒" : "ボス";

            if (status == EventInvasionManager.BossInfo.EscBossStatus.SIGN_ZERO)
            {
                authCutIn.sourceClip = clipCutIn[0];
                authCutInBack.sourceClip = clipCutInBack[0];
                authCutInBack.playOutTime = authCutIn.playOutTime = 3.0f;
                authCutInSe = "srb_se_event_boss_cutin_b";

                setText += "遠くに禍々しい気を感じます";
            }
            else if (status == EventInvasionManager.BossInfo.EscBossStatus.SIGN_SMALL)
            {
                authCutIn.sourceClip = clipCutIn[1];
                authCutInBack.sourceClip = clipCutInBack[1];
                authCutInBack.playOutTime = authCutIn.playOutTime = 2.0f;
                authCutInSe = "srb_se_event_boss_cutin_c";

                setText = bossText;
                setText += "が近づいてきました";
            }
            else if (status == EventInvasionManager.BossInfo.EscBossStatus.SIGN_MIDDLE)
            {
                authCutIn.sourceClip = clipCutIn[2];
                authCutInBack.sourceClip = clipCutInBack[2];
                authCutInBack.playOutTime = authCutIn.playOutTime = 2.0f;
                authCutInSe = "srb_se_event_boss_cutin_c";

                setText = bossText;
                setText += "、さらに接近！";
            }
            else if (status == EventInvasionManager.BossInfo.EscBossStatus.SIGN_LARGE)
            {
                authCutIn.sourceClip = clipCutIn[3];
                authCutInBack.sourceClip = clipCutInBack[3];
                authCutInBack.playOutTime = authCutIn.playOutTime = 2.0f;
                authCutInSe = "srb_se_event_boss_cutin_c";

                setText = bossText;
                setText += "、目前です！";
            }
            else
            {
                // Any other status returns before animeStep, the text or skipAnime are touched.
                return;
            }

            ProjectUtil.findObj(authCutIn.transform.parent, "txt_chara").GetComponent<UILabel>().text = setText;
            animeStep = ANIME_STATE.CUTIN;
            break;
        }

        // Clears any skip requested before this sequence began.
        skipAnime = false;
    }

	/// <summary>
	/// Handles the back key for the owner and returns true when it was consumed. Order matters: a
	/// pending shot or a back-key wait only consumes it, and a running animation is skipped.
	/// Otherwise the first open window among win, info, reload and cannon is closed, and the win
	/// window also calls bossCall like its OK button.
	/// </summary>
	public bool CheckBackKey()
	{
		bool isBackKey = false;

        if (isRequestCannon)
        {
			isBackKey = true;
        }
        else if (isWaitBackKey)
        {
			isBackKey = true;
        }
		else if (IsAnimation())
		{
			isBackKey = true;
			ClickAuthReady();
		}
		else if (isWindowActive(WINDOW_INVASION.BOSS_WIN))
		{
			isBackKey = true;
			SetActiveWindow(WINDOW_INVASION.BOSS_WIN, false, true);
			bossCall();
		}
		else if (isWindowActive(WINDOW_INVASION.BOSS_INFO))
		{
			isBackKey = true;
			SetActiveWindow(WINDOW_INVASION.BOSS_INFO, false, true);
		}
		else if (isWindowActive(WINDOW_INVASION.BOSS_RELOAD))
		{
			isBackKey = true;
			SetActiveWindow(WINDOW_INVASION.BOSS_RELOAD, false, true);
		}
		else if (isWindowActive(WINDOW_INVASION.CANNON))
		{
			isBackKey = true;
			SetActiveWindow(WINDOW_INVASION.CANNON, false, true);
		}
		
		return isBackKey;
	}

	/// <summary>
	/// True while any window open or close clip is playing or AnimeSeq is not idle. The ANIMATION
	/// slot has no Animation, so animeStep covers it.
	/// </summary>
	public bool IsAnimation()
	{
		bool ret = false;
		
		for (int i = 0; i < windowNum; i++)
		{
			if (anim[i] == null)
			{
				continue;
			}
			
			ret |= anim[i].isPlaying;
		}

        ret |= !(animeStep == ANIME_STATE.NONE);
		return ret;
	}
}
