/*
 * Runs the gacha reveal sequences as step-by-step state machines and rebuilds the gacha banner
 * list. GoldGachaProductionManager walks the hero, miko-card and item stages in order. Each stage
 * is delegated to a manager that advances the shared mAuthPhase counter by one step per call and
 * returns true when its sequence ends. GoldGachaResult then walks the matching result screens. The
 * managers share the mAuth instance, the mFront/mBack animation handles, gachaCount and
 * mSkipGachaMovie. SetSelectGachaKindButtons fills gachaDataList_show, which
 * ItemGachaProductionManager later reads at mSelectGachaOrder.
 */
using UnityEngine;


using System;

using Ionic.Zlib;
using UnityEngine.Rendering;
using UnityEngine;
using UnityEngine.UI;


public partial class SceneGacha : AbstractScene
{
    /// <summary>
    /// Advances the miko-card reveal by one phase per call and returns true only when phase 12 sees
    /// the fade finish or the default branch cleans up. Phase 1 waits, 2 loads and picks an intro,
    /// and 3 waits for the intro to load. Phases 4 to 10 reveal one card. Phase 13 resets the
    /// animations and jumps back to 4 for the next card, so every card in mikoList passes through 4
    /// to 10 once before 11 and 12 close the sequence.
    /// </summary>
    private bool GachaMikoCardProductionManager()
    {
        // Stays false on every intermediate step, so the caller keeps calling until a closing
        // branch sets it.
        bool ret = false;

        switch (mAuthPhase)
        {
            case 1:

                // Loading begins only once the menu title is hidden, no common window is in use
                // and no scene fade is running.
                if (false == CmnMenu.GetInstance().getMenuTitle().activeSelf &&
                    false == CmnWindow.GetInstance().isCmnWindowUseActive() &&
                    false == SceneManager.GetInstance().Fade)
                {
                    ++mAuthPhase;
                }
                break;

            //--------------------
            //	読み込み
            //--------------------
            case 2:
                // The reveal prefab is parented under mScene, and every later lookup of skip
                // buttons, fades and rebirth objects searches beneath this instance.
                mAuth = AssetUtil.InstantiateAssetBundle("Gacha_Auth", mScene.transform);
                mAuth.name = "Gacha_Auth";
                mAuth.transform.localScale = new Vector3(1f, 1f, 1f);

                // Cached because phase 4 plays this fade for the first card only and phase 6 moves
                // its out time to the end.
                mAuthFade = ProjectUtil.findObj(mAuth.transform, "CmnFadeIn").GetComponent<AEAuth3.NGUIAEImage>();

                // スキップボタンにＣＬＩＣＫイベントを追加
                EventDelegate.Add(ProjectUtil.findObj(mAuth.transform, "Btn_Skip").gameObject.GetComponent<UIButton>().onClick, ClickSkip);

                //----------------------
                // カード
                //----------------------
                mMikoCardRich = AssetUtil.InstantiateAssetBundle("MikoCard_Rich", mScene.transform);
                // The card prefab is created once per run and then shown and hidden for each card
                // rather than rebuilt.
                mMikoCardRich.name = "MikoCard_Rich";
                mMikoCardRich.transform.localScale = new Vector3(1f, 1f, 1f);
                // The card view starts with no info, so nothing card-specific is shown until a
                // card is chosen later in the sequence.
                mTexMikoRichCard = ProjectUtil.findObj(mMikoCardRich.transform, "Card").gameObject.AddComponent<MikoCardRich>();
                mTexMikoRichCard.info = null;

                // Runs only after both mAuth and the card instance exist.
                mAuthDefaultSettings();

                // Hidden until a card is revealed, and moved onto mAuth's layer so both render
                // with the same layer settings.
                mMikoCardRich.SetActive(false);
                ProjectUtil.SetLayer(mMikoCardRich, mAuth.layer);

                // With the FEW amount the skip button is hidden, so ClickSkip cannot fire. Any
                // other amount shows it.
                if (mSelectGachaAmount == SELECT_AMOUNT.FEW)
                {
                    ProjectUtil.findObj(mAuth.transform, "Btn_Skip").gameObject.SetActive(false);
                }
                else
                {
                    ProjectUtil.findObj(mAuth.transform, "Btn_Skip").gameObject.SetActive(true);
                }
                //----------------------
                // キャラ
                //----------------------
                AuthCharaData[] charaDatas = new AuthCharaData[2]{
					new AuthCharaData("CharBattle/Char/ch_9999_a",1,"A"),
					new AuthCharaData("CharBattle/Char/ch_9998_a",2,"A"),
				};
                // Slots 0 to 2 count R, SR and SSR cards (the bronze, silver and gold tiers), and
                // slot 3 counts every lower card.
                int[] rareCount = new int[4] { 0, 0, 0, 0 };
                // These two counters always equal rareCount[2] and rareCount[1], because both
                // switches read the same rarity. The branches below use whichever form they need.
                int rarelitySCount = 0, rarelitySSCount = 0;
                // Tallies the rarity of every drawn miko card so the intro can be chosen from the
                // best tier present.
                foreach (var result in mikoList)
                {
                    UserPvpMediumData pData = null;
                    pData = DataManager.GetPvpMediumManager().GetDataByDbid(result.pvpCardDbid);

                    // First pass: only SSR and SR are counted. Every other rarity falls through.
                    switch (pData.GetPvpMediumData().rarelity)
                    {
                        case CharController.RARELITY.SSR:
                            rarelitySSCount++;
                            break;

                        case CharController.RARELITY.SR:
                            rarelitySCount++;
                            break;

                        default:
                            break;
                    }
                    // Second pass: fills the four rareCount slots. Any rarity other than R, SR or
                    // SSR goes to slot 3.
                    switch (pData.GetPvpMediumData().rarelity)
                    {
                        case CharController.RARELITY.R:
                            rareCount[0]++;
                            break;
                        case CharController.RARELITY.SR:
                            rareCount[1]++;
                            break;
                        case CharController.RARELITY.SSR:
                            rareCount[2]++;
                            break;
                        default:
                            rareCount[3]++;
                            break;
                    }
                }
                // The intro is chosen by currency first and best rarity second. For example, a
                // draw of one SSR and two R cards paid in soul coin takes the first branch,
                // because the SSR check comes before the SR and R checks.
                AuthData authData = null;
                // Hero stone union and soul coin share one set of rarity-weighted intro choices
                // from AuthName.
                if (mPriceItemId == ItemDef.ITEM_ID_HERO_STONE_UNION || mPriceItemId == ItemDef.ITEM_ID_SOUL_COIN)
                {
                    if (rareCount[2] > 0)
                    {
                        authData = new AuthData(AuthName[GetRandomIndex(20, 40, 20, 20, 0, 0, 0)], charaDatas, null, null);
                    }
                    else if (rareCount[1] > 0)
                    {
                        authData = new AuthData(AuthName[GetRandomIndex(20, 30, 20, 30, 0, 0, 0)], charaDatas, null, null);
                    }
                    else if (rareCount[0] > 0)
                    {
                        authData = new AuthData(AuthName[GetRandomIndex(35, 35, 20, 10, 0, 0, 0)], charaDatas, null, null);
                    }
                    else
                    {
                        // Reached when every card is below R, so all counts sit in rareCount[3].
                        authData = new AuthData(AuthName[GetRandomIndex(100, 0, 0, 0, 0, 0, 0)], charaDatas, null, null);
                    }
                }
                else if (mPriceItemId == ItemDef.ITEM_ID_MEDIUM_TICKET_NORMAL ||
                         mPriceItemId == GachaData.RAGGIROCK_GOLD_S_ID ||
                         mPriceItemId == GachaData.RAGGIROCK_SILVER_S_ID ||
                         mPriceItemId == GachaData.RAGGIROCK_BRONZE_S_ID ||
                         mPriceItemId == GachaData.TW_RAGGI_PASS ||
                         mPriceItemId == GachaData.TW_FREE_HIGH_ID || mPriceItemId == GachaData.TW_FREE_LOW_ID)
                {
                    // Medium tickets, the raggi rock items, the raggi pass and both
                    // twelve-campaign free items draw from MediumTicketAuthName instead, with
                    // weights set by whether an SSR or SR is present.
                    if (rarelitySSCount > 0)
                    {
                        authData = new AuthData(MediumTicketAuthName[GetRandomIndex(10, 20, 5, 65, 0, 0, 0)], charaDatas, null, null);
                    }
                    else if (rarelitySCount > 0)
                    {
                        authData = new AuthData(MediumTicketAuthName[GetRandomIndex(50, 50, 0, 0, 0, 0, 0)], charaDatas, null, null);
                    }
                    else
                    {
                        authData = new AuthData(MediumTicketAuthName[GetRandomIndex(100, 0, 0, 0, 0, 0, 0)], charaDatas, null, null);
                    }
                }
                else if (mPriceItemId == GachaData.LM_TOUEN_1 || mPriceItemId == GachaData.LM_TOUEN_4)
                {//TOUEN-1チケットはプレミア確定の演出　TOUEN-4
                    // Both TOUEN ticket ids use one fixed intro name and skip the random pick.
                    authData = new AuthData("AT@AT_OT_GAC_R_0006_", charaDatas, null, null);
                }
                else
                {
                    // ゴールドガチャ演出
                    authData = new AuthData(AuthName[0], charaDatas, null, null);
                }
                // Starts the chosen intro. The item path passes true as the second argument where
                // this path passes false.
                SceneAuth.play(authData, false, 17);
                // Shows the miko stage and hides the normal and new-SSR stages for this reveal.
                mAuthStage.SetActive(false);
                mAuthMikoStage.SetActive(true);
                mNewSSRStage.SetActive(false);
                mNewSSRSky.SetActive(false);
                // gachaCount counts the cards revealed in this run. Phase 4 uses it to play the
                // fade for the first card only, and phase 10 compares it with mikoList.Count to
                // decide whether another card follows.
                gachaCount = 0;
                // During the spirit-gacha tutorial, each run of this reveal lowers the tutorial
                // gacha counter by one.
                if (DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_SpiritGacha)
                {
                    DataManager.DmUserDataManager.TutoGachaCnt--;
                }
                ++mAuthPhase;
                break;

            //--------------------
            //	登場演出待ち
            //--------------------
            case 3:
                // Waits until SceneAuth stops reporting loading before watching for playback.
                if (false == SceneAuth.isLoad())
                {
                    ++mAuthPhase;
                }
                break;

            //--------------------
            //	再生待ち
            //--------------------
            case 4:
                // The camera is switched on while the intro plays.
                if (SceneAuth.isPlay())
                {
                    // カメラ最初はオン　演出中はオフ
                    mCamera.enabled = true;
                }
                // Moves on when the intro ends or the player touches. Either way a card kind is
                // selected and the background is switched on.
                if (!SceneAuth.isPlay() || InputManager.GetAnyTouchDown())
                {
                    if (gachaCount == 0)
                    {// フェードアウトは最初だけ
                        mAuthFade.Play();
                    }
                    // Called once for each card, including those reached again through phase 13.
                    SelectMikoCardKind();
                    mAuth.transform.Find("Bg").gameObject.SetActive(true);
                    ++mAuthPhase;
                }
                else
                {
                    // For the second and later cards the intro is not waited on. If it is still
                    // playing and nothing is touched, the next card kind is chosen at once.
                    // Example: with three cards and gachaCount 1, the step goes straight to phase
                    // 5.
                    if ((1 <= gachaCount) && (1 < mikoList.Count))
                    {
                        SelectMikoCardKind();
                        ++mAuthPhase;
                    }
                }
                break;

            //--------------------
            //	フラッシュ演出
            //--------------------
            case 5:

                // 最後まで再生するか、タッチしたら次へ
                if (false == mFront.IsPlaying() || InputManager.GetAnyTouchDown())
                {
                    // Ends the flash: the effect sound stops, both layers jump to mAuthTiming[0],
                    // and their out times move to the full clip length.
                    SoundManager.Stop(mEffSE);
                    mBack.playTime = mFront.playTime = mAuthTiming[0];
                    mFront.playOutTime = mFront.duration;
                    mBack.playOutTime = mBack.duration;
                    ++mAuthPhase;
                }
                break;

            //--------------------
            //	ガチャイン待ち
            //--------------------
            case 6:

                // Once the front layer passes mAuthTiming[0], the rarity appearance sound plays
                // and both layers get the window mAuthTiming[1] to mAuthTiming[2]. The sound name
                // is built from the current rarity value.
                if (mFront.playTime > mAuthTiming[0])
                {
                    mAuthFade.playOutTime = mAuthFade.duration;
                    SoundManager.Play("srb_se_gacha_" + rarity + "_appearance", false);
                    mFront.playInTime = mAuthTiming[1];
                    mFront.playOutTime = mAuthTiming[2];

                    mBack.playInTime = mAuthTiming[1];
                    mBack.playOutTime = mAuthTiming[2];

                    ++mAuthPhase;
                }
                break;

            //--------------------
            //	アウト待ち
            //--------------------
            case 7:
                // When the front reaches its out time, both layers' out times extend to
                // mAuthTiming[4], so playback continues into the loop section.
                if (mFront.playTime >= mFront.playOutTime)
                {
                    mFront.playOutTime = mAuthTiming[4];
                    mBack.playOutTime = mAuthTiming[4];
                    ++mAuthPhase;
                }
                break;

            //--------------------
            //	ループ待ち
            //--------------------
            case 8:
                // After mAuthTiming[3], both layers loop from mAuthTiming[3], with the out time
                // still set to mAuthTiming[4] from phase 7.
                if (mFront.playTime > mAuthTiming[3])
                {
                    // ループ開始
                    mFront.playInTime = mAuthTiming[3];
                    mFront.playLoop = true;

                    mBack.playInTime = mAuthTiming[3];
                    mBack.playLoop = true;

                    ++mAuthPhase;
                }
                break;

            case 9:
                // The card's voice is loaded and played only when a voice cue name was set. An
                // empty or null name skips straight on.
                if (!string.IsNullOrEmpty(mVoice))
                {
                    SoundManager.LoadCueSheet(mVoice);
                    SoundManager.PlayVoice(mVoice, PVPMEDIUM_VOICE_TYPE.BATTLE_START01);
                }
                ++mAuthPhase;
                break;

            //--------------------
            //	タッチでディタッチ開始
            //--------------------
            case 10:
                // A touch ends the loop: the front jumps to mAuthTiming[4] and plays to the end,
                // and the voice cue is unloaded and cleared. Example: with three cards, the first
                // touch makes gachaCount 1, which is below 3, so the reveal goes to phase 13. The
                // third touch makes gachaCount 3, so it continues to phase 11.
                if (InputManager.GetAnyTouchDown())
                {
                    // Left false only when this was the last card. The branch below sets it back
                    // to true before looping to the next card.
                    mSkipGachaMovie = false;

                    mFront.playTime = mAuthTiming[4];
                    mFront.playOutTime = mFront.duration;
                    mFront.playLoop = false;
                    if (!string.IsNullOrEmpty(mVoice))
                    {
                        SoundManager.UnloadCueSheet(mVoice);
                        mVoice = null;
                    }

                    gachaCount++;
                    ++mAuthPhase;

                    if (gachaCount < mikoList.Count)
                    {
                        mAuthPhase = 13;
                        mSkipGachaMovie = true;
                    }
                }
                break;

            //--------------------
            //	ディタッチ待ち
            //--------------------
            case 11:
                // After the last card's animation stops, the card and all rebirth effects are
                // hidden, the fade-out image plays and a scene fade is requested.
                if (false == mFront.IsPlaying())
                {
                    mTexMikoRichCard.info = null;
                    mGachaAuth.SetActive(false);
                    mMikoCardRich.gameObject.SetActive(false);
                    ProjectUtil.findObj(mAuth.transform, "CmnFadeOut").GetComponent<AEAuth3.NGUIAEImage>().Play();
                    ProjectUtil.findObj(mAuth.transform, "Gacha_Rebirth_ItemGet").gameObject.SetActive(false);
                    ProjectUtil.findObj(mAuth.transform, "Gacha_Rebirth_ItemGetSP").gameObject.SetActive(false);
                    ProjectUtil.findObj(mAuth.transform, "Gacha_Rebirth").gameObject.SetActive(false);
                    ProjectUtil.findObj(mAuth.transform, "Gacha_RebirthMax").gameObject.SetActive(false);
                    gachaCount = 0;
                    // Phase 12 waits for this flag to read false again before ending the sequence.
                    SceneManager.GetInstance().Fade = true;
                    ++mAuthPhase;
                }
                break;

            //--------------------
            //	フェード待ち
            //--------------------
            case 12:
                if (false == SceneManager.GetInstance().Fade)
                {
                    ret = true;
                    // Resets to 1 so the next run starts by waiting for the menu and window to
                    // clear.
                    mAuthPhase = 1;
                }
                break;

            case 13:
                // Between cards: once the front animation stops, the card is hidden, both layers
                // and every rebirth effect are rewound, and the machine returns to phase 4 for the
                // next card.
                if (mFront.IsPlaying() == false)
                {
                    mGachaAuth.SetActive(false);
                    mMikoCardRich.gameObject.SetActive(false);

                    // テーブルをもとに戻す
                    mAuthPhase = 4;
                    mTexMikoRichCard.info = null;
                    mFront.playTime = 0f;
                    mFront.playInTime = 0f;
                    mFront.playLoop = false;

                    mBack.playTime = 0f;
                    mBack.playInTime = 0f;
                    mBack.playLoop = false;

                    // Each rebirth variant is rewound so that an effect shown for one card does
                    // not carry its play position or loop into the next card.
                    mAuth.transform.Find("Gacha_Rebirth").gameObject.SetActive(false);
                    mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playLoop = false;
                    mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playTime = 0f;
                    mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playInTime = 0f;
                    mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playLoop = false;
                    mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playTime = 0f;
                    mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playInTime = 0f;

                    mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playLoop = false;
                    mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playInTime = 0f;
                    mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = 0f;
                    mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playLoop = false;
                    mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playTime = 0f;
                    mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playInTime = 0f;

                    mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<AEAuth3.NGUIAEImage>().playLoop = false;
                    mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<AEAuth3.NGUIAEImage>().playTime = 0f;
                    mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<AEAuth3.NGUIAEImage>().playInTime = 0f;
                    mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<AEAuth3.NGUIAEImage>().playLoop = false;
                    mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<AEAuth3.NGUIAEImage>().playTime = 0f;
                    mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<AEAuth3.NGUIAEImage>().playInTime = 0f;
                }
                break;

            // Any phase value outside 1 to 13 tears the reveal down, resets to phase 1 and reports
            // the sequence as finished.
            default:

                if (mGachaAuth != null)
                {
                    mGachaAuth.SetActive(false);

                }
                if (mMikoCardRich != null)
                {
                    mTexMikoRichCard.info = null;
                    mMikoCardRich.gameObject.SetActive(false);
                }
                // mBack is reset inside the mFront check, which assumes the two handles are set
                // together.
                if (mFront != null)
                {
                    mFront.playTime = 0f;
                    mFront.playInTime = 0f;
                    mFront.playLoop = false;
                    mBack.playTime = 0f;
                    mBack.playInTime = 0f;
                    mBack.playLoop = false;
                }
                // Both handles are cleared so the next stage must assign its own animation layers.
                mFront = null;
                mBack = null;
                if (mGachaAuth != null)
                {
                    mGachaAuth = null;
                }
                mAuthPhase = 1;
                ret = true;
                // 演出環境初期化
                if (SceneAuth.isPlay())
                {
                    // Stops the intro only if it is still playing, then destroys it.
                    SceneAuth.stop();
                    SceneAuth.destory();
                }
                mSkipGachaMovie = false;
                gachaCount = 0;

                // These lookups use mAuth without a null check, so the default branch expects the
                // reveal prefab to exist.
                mAuth.transform.Find("Gacha_Rebirth_ItemGet").gameObject.SetActive(false);
                mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").gameObject.SetActive(false);
                mAuth.transform.Find("Gacha_Rebirth").gameObject.SetActive(false);
                mAuth.transform.Find("Gacha_RebirthMax").gameObject.SetActive(false);

                break;
        }
        return ret;
    }
    /// <summary>
    /// Sets _Color on every material of this object's MeshRenderer, then recurses through all
    /// children, so the whole hierarchy is tinted depth-first. In Unity, reading Renderer.materials
    /// returns per-renderer material instances, so shared material assets are not changed. Objects
    /// without a MeshRenderer are skipped, but their children are still visited.
    /// </summary>
    private void chgCol(GameObject inObj, Color col)
    {
        MeshRenderer mesh = inObj.GetComponent<MeshRenderer>();
        if ( mesh != null )
        {
            foreach (Material mat in mesh.materials)
            {
                mat.SetColor("_Color", col);
            }
        }

        foreach (Transform child in inObj.transform)
        {
            chgCol(child.gameObject, col);
        }

    }
    /// <summary>
    /// Skip-button handler that only raises mSkipGachaMovie. It does nothing while the intro is
    /// loading. Because &amp;&amp; binds tighter than ||, there are three separate cases: hero or
    /// miko reveal at phase 4 or later, or the item/miko result at phase 3 or later. Example: a tap
    /// during the miko reveal at phase 3 is ignored.
    /// </summary>
    private void ClickSkip()
    {
        if (SceneAuth.isLoad())
        {
            return;
        }
        if (mGoldAuthPhase == GOLD_AUTH_PHASE.HERO_GACHA && 4 <= mAuthPhase
           || (mGoldAuthPhase == GOLD_AUTH_PHASE.ITEM_MIKO_RESULT && 3 <= mAuthPhase)
           || mGoldAuthPhase == GOLD_AUTH_PHASE.MIKO_GACHA && 4 <= mAuthPhase)
        {
            mSkipGachaMovie = true;
            SoundManager.Play("srb_se_click", false);
        }
    }
    /// <summary>
    /// Walks the reveal stages in enum order: hero, then miko card, then item. ++ moves
    /// mGoldAuthPhase to the next underlying enum value. An empty list for a stage skips that stage
    /// at once. It returns true only from the default branch, after cleanup.
    /// </summary>
    private bool GoldGachaProductionManager()
    {
        bool ret = false;
        switch (mGoldAuthPhase)
        {
            case GOLD_AUTH_PHASE.HERO_GACHA:
                // The hero and miko stages wait until gachaResultList has entries. The item stage
                // does not check it.
                if (gachaResultList.Count > 0)
                {
                    if (spiritList.Count == 0)
                    {
                        mGoldAuthPhase++;
                    }
                    else
                    {
                        if (GachaProductionManager())
                        {
                            mGoldAuthPhase++;
                            // The sub-manager has just set mAuthPhase back to 1. Overriding it
                            // with 4 means the next stage's manager starts at phase 4 and reuses
                            // the existing mAuth, skipping the waiting and loading phases 1 to 3.
                            mAuthPhase = 4;
                        }
                    }
                }
                break;
            case GOLD_AUTH_PHASE.MIKO_GACHA:
                if (gachaResultList.Count > 0)
                {
                    if (mikoList.Count == 0)
                    {
                        mGoldAuthPhase++;
                    }
                    else
                    {
                        if (GachaMikoCardProductionManager())
                        {
                            mGoldAuthPhase++;
                            mAuthPhase = 4;
                        }
                    }
                }
                break;
            case GOLD_AUTH_PHASE.ITEM_GACHA:
                // The item stage advances as soon as itemList is empty, whatever gachaResultList
                // holds.
                if (itemList.Count == 0)
                {
                    mGoldAuthPhase++;
                }
                else
                {
                    if (ItemGachaProductionManager())
                    {
                        mGoldAuthPhase++;
                    }
                }
                break;
            // After the last reveal stage, the intro is stopped and destroyed, the hero card view
            // is hidden, and the animation handles are cleared. Control then passes to the result
            // stages through HERO_RESULT.
            default:
                mSkipGachaMovie = false;
                // 演出環境初期化
                if (SceneAuth.isPlay())
                {
                    SceneAuth.stop();
                    SceneAuth.destory();
                }
                if (mGachaAuth != null)
                {
                    mGachaAuth.SetActive(false);
                }
                if (mCardRich != null)
                {
                    mTexRichCard.info = null;
                    mCardRich.gameObject.SetActive(false);
                }

                mFront = null;
                mBack = null;
                if (mGachaAuth != null)
                {
                    mGachaAuth = null;
                }
                mAuthPhase = 1;
                mGoldAuthPhase = GOLD_AUTH_PHASE.HERO_RESULT;
                ret = true;

                break;
        }

        return ret;
    }
    /// <summary>
    /// Steps through the result screens using mGoldAuthPhase. ret is never set to true, so every
    /// call returns false. The sequence instead closes in RESULT_END, which clears gachaResultList
    /// and deletes the reveal objects.
    /// </summary>
    private bool GoldGachaResult()
    {
        bool ret = false;
        switch (mGoldAuthPhase)
        {
            // While spirits exist, each call runs GachaResultManager. Only an empty spiritList
            // advances the phase here.
            case GOLD_AUTH_PHASE.HERO_RESULT:
                if (spiritList.Count > 0)
                {
                    GachaResultManager();
                }
                else
                {
                    mGoldAuthPhase++;
                }
                break;
            case GOLD_AUTH_PHASE.ITEM_MIKO_RESULT:
                // Exactly one miko card opens the detail view instead of the list. Example: one
                // miko card and five items show only the detail view in this case. Zero miko cards
                // with items still use ItemGachaResultManager.
                if (mikoList.Count == 1)
                {
                    GachaResultMikoDetail();
                }
                else
                {
                    if (mikoList.Count > 0 || itemList.Count > 0)
                    {
                        ItemGachaResultManager();
                    }
                    else
                    {
                        mGoldAuthPhase++;
                    }
                }
                break;
            // Runs LastGoldPhaseNext first, then empties the result list and removes all reveal
            // objects.
            case GOLD_AUTH_PHASE.RESULT_END:
                LastGoldPhaseNext();
                gachaResultList.Clear();
                mAuthAllDelete();
                break;
        }
        return ret;
    }
    /// <summary>
    /// Item reveal state machine, one phase per call. Phases 1 and 2 wait and load, 3 waits for the
    /// intro, 4 starts the item animation, 5 and 6 wait for touches, and 7 and 8 fade out. It
    /// returns true at phase 8 once the fade ends, or from default.
    /// </summary>
    private bool ItemGachaProductionManager()
    {
        bool ret = false;

        switch (mAuthPhase)
        {
            case 1:

                // Unlike the miko reveal, this wait does not check the scene fade.
                if (false == CmnMenu.GetInstance().getMenuTitle().activeSelf &&
                    false == CmnWindow.GetInstance().isCmnWindowUseActive())
                {
                    ++mAuthPhase;
                }
                break;

            //--------------------
            //	読み込み
            //--------------------
            case 2:

                // 演出アセットバンドルのダウンロードが完了していない場合は
                // 待つ必要がある
                if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.SceneGacha))
                {
                    // Stays in phase 2 and retries on later calls until the scene's asset bundles
                    // finish downloading.
                    break;
                }

                mAuth = null;
                // mSelectGachaOrder indexes gachaDataList_show, the filtered list built by
                // SetSelectGachaKindButtons, not the full gachaDataList.
                GachaData nowGacha = gachaDataList_show[mSelectGachaOrder];
                // Hero, gold, personal, PvP medium and twelve-campaign gachas use the standard
                // reveal prefab. Every other kind uses the carnival prefab.
                if (nowGacha.kind == (int)global::GACHA_KIND.HERO
                    || nowGacha.kind == (int)global::GACHA_KIND.GOLD
                    || nowGacha.kind == GachaData.KIND_PERSONAL
                    || nowGacha.kind == (int)global::GACHA_KIND.PVPMEDIUM
                    || nowGacha.kind == GachaData.KIND_TWELVE_CAMPAIGN)
                {
                    mAuth = AssetUtil.InstantiateAssetBundle("Gacha_Auth", mScene.transform);
                }
                else
                {
                    mAuth = AssetUtil.InstantiateAssetBundle("Gacha_AuthCarnival", mScene.transform);
                }
                // Both prefabs get the same name, so code that looks the object up by name works
                // for either.
                mAuth.name = "Gacha_Auth";
                mAuth.transform.localScale = new Vector3(1f, 1f, 1f);

                // スキップボタンにＣＬＩＣＫイベントを追加
                EventDelegate.Add(ProjectUtil.findObj(mAuth.transform, "Btn_Skip").gameObject.GetComponent<UIButton>().onClick, ClickSkip);

                mAuthDefaultSettings();
                if (mSelectGachaAmount == SELECT_AMOUNT.FEW)
                {
                    ProjectUtil.findObj(mAuth.transform, "Btn_Skip").gameObject.SetActive(false);
                }
                else
                {
                    ProjectUtil.findObj(mAuth.transform, "Btn_Skip").gameObject.SetActive(true);
                }
                //----------------------
                // キャラ
                //----------------------
                int[] rareCount = new int[4] { 0, 0, 0, 0 };
                int rarelitySCount = 0, rarelitySSCount = 0;
                // Rarities come from spiritList through mDicCharData. The result of TryGetValue is
                // used without a null check.
                foreach (var result in spiritList)
                {
                    CharData chDat = null;
                    mDicCharData.TryGetValue(result.itemData.itemId, out chDat);
                    switch (chDat.rarelity)
                    {
                        case CharController.RARELITY.SSR:
                            rarelitySSCount++;
                            break;

                        case CharController.RARELITY.SR:
                            rarelitySCount++;
                            break;

                        default:
                            break;
                    }
                    switch (chDat.rarelity)
                    {
                        case CharController.RARELITY.R:
                            rareCount[0]++;
                            break;
                        case CharController.RARELITY.SR:
                            rareCount[1]++;
                            break;
                        case CharController.RARELITY.SSR:
                            rareCount[2]++;
                            break;
                        default:
                            rareCount[3]++;
                            break;
                    }
                }

                AuthCharaData[] charaDatas = new AuthCharaData[2]{
					new AuthCharaData("CharBattle/Char/ch_9999_a",1,"A"),
					new AuthCharaData("CharBattle/Char/ch_9998_a",2,"A"),
				};

                AuthData authData = null;
                // Only hero stone union gets the AuthName rarity choices here. Soul coin is
                // matched further down, and only for personal gachas.
                if (mPriceItemId == ItemDef.ITEM_ID_HERO_STONE_UNION)
                {
                    if (rareCount[2] > 0)
                    {
                        authData = new AuthData(AuthName[GetRandomIndex(20, 40, 20, 20, 0, 0, 0)], charaDatas, null, null);
                    }
                    else if (rareCount[1] > 0)
                    {
                        authData = new AuthData(AuthName[GetRandomIndex(20, 30, 20, 30, 0, 0, 0)], charaDatas, null, null);
                    }
                    else if (rareCount[0] > 0)
                    {
                        authData = new AuthData(AuthName[GetRandomIndex(35, 35, 20, 10, 0, 0, 0)], charaDatas, null, null);
                    }
                    else
                    {
                        authData = new AuthData(AuthName[GetRandomIndex(100, 0, 0, 0, 0, 0, 0)], charaDatas, null, null);
                    }
                }
                else if (mPriceItemId == ItemDef.ITEM_ID_HERO_STONE_CHARGE ||
                         mPriceItemId == ItemDef.ITEM_ID_FRIEND_POINT ||
                         mPriceItemId == ItemDef.ITEM_ID_HERO_TICKET ||
                         mPriceItemId == GachaData.CARNIVAL_SUPPLY_ID ||
                         mPriceItemId == ItemDef.ITEM_ID_MEDIUM_TICKET_NORMAL &&
                         nowGacha.kind == GachaData.KIND_FRIEND
                        )
                {
                    // Because && binds tighter than ||, the normal medium ticket reaches this
                    // TicketAuthName branch only for friend gachas. Otherwise it falls to the
                    // medium-ticket branch below. These calls pass six weights instead of seven.
                    if (rarelitySSCount > 0)
                    {
                        authData = new AuthData(TicketAuthName[GetRandomIndex(10, 50, 40, 0, 0, 0)], charaDatas, null, null);
                    }
                    else if (rarelitySCount > 0)
                    {
                        authData = new AuthData(TicketAuthName[GetRandomIndex(20, 60, 20, 0, 0, 0)], charaDatas, null, null);
                    }
                    else
                    {
                        authData = new AuthData(TicketAuthName[GetRandomIndex(95, 5, 0, 0, 0, 0)], charaDatas, null, null);
                    }
                }
                else if (mPriceItemId == ItemDef.ITEM_ID_MEDIUM_TICKET_NORMAL ||
                         mPriceItemId == GachaData.RAGGIROCK_GOLD_S_ID ||
                         mPriceItemId == GachaData.RAGGIROCK_SILVER_S_ID ||
                         mPriceItemId == GachaData.RAGGIROCK_BRONZE_S_ID ||
                         mPriceItemId == GachaData.TW_RAGGI_PASS ||
                         (nowGacha.kind == GachaData.KIND_TWELVE_CAMPAIGN &&
                         (mPriceItemId == GachaData.TW_FREE_HIGH_ID || mPriceItemId == GachaData.TW_FREE_LOW_ID)))
                {
                    // The twelve-campaign free items count here only when the gacha kind is twelve
                    // campaign, unlike the miko reveal, which accepts them for any kind.
                    if (rarelitySSCount > 0)
                    {
                        authData = new AuthData(MediumTicketAuthName[GetRandomIndex(10, 20, 5, 65, 0, 0, 0)], charaDatas, null, null);
                    }
                    else if (rarelitySCount > 0)
                    {
                        authData = new AuthData(MediumTicketAuthName[GetRandomIndex(50, 50, 0, 0, 0, 0, 0)], charaDatas, null, null);
                    }
                    else
                    {
                        authData = new AuthData(MediumTicketAuthName[GetRandomIndex(100, 0, 0, 0, 0, 0, 0)], charaDatas, null, null);
                    }
                }
                else if (mPriceItemId == GachaData.RAGGIROCK_GOLD_M_ID && nowGacha.kind == GachaData.KIND_PERSONAL)
                {
                    // Fixed intros for specific currency and kind pairs, picked before the
                    // kind-only checks below.
                    authData = new AuthData("AT@AT_OT_GAC_R_0003_", charaDatas, null, null);
                }
                else if (mPriceItemId == ItemDef.ITEM_ID_SOUL_COIN &&
                        nowGacha.kind == GachaData.KIND_PERSONAL)
                {
                    authData = new AuthData("AT@AT_OT_GAC_R_0004_", charaDatas, null, null);
                }
                else if (nowGacha.kind == GachaData.KIND_DISHRAPTURE)
                {
                    // Random.Range with int arguments excludes the maximum, so rand is 0 to 99.
                    // The values 0 to 14 pick the 0007 intro, which gives a 15-in-100 chance.
                    int rand = UnityEngine.Random.Range(0, 100);
                    if (rand < 15)
                    {
                        authData = new AuthData("AT@AT_OT_GAC_R_0007_", charaDatas, null, null);
                    }
                    else
                    {
                        authData = new AuthData("AT@AT_OT_GAC_R_0003_", charaDatas, null, null);
                    }
                }
                else if (mPriceItemId == GachaData.LM_TOUEN_1 || mPriceItemId == GachaData.LM_TOUEN_4)
                {
                    // The TOUEN tickets get a different fixed intro here than in the miko reveal.
                    authData = new AuthData("AT@AT_OT_GAC_R_0008_", charaDatas, null, null);
                }
                else if (nowGacha.kind == (int)global::GACHA_KIND.HERO
                    || nowGacha.kind == (int)global::GACHA_KIND.GOLD)
                {
                    // ゴールドガチャ演出
                    authData = new AuthData(AuthName[0], charaDatas, null, null);
                }
                else
                {
                    // Every kind not listed above gets the default intro, as in the hero reveal.
                    authData = new AuthData(AuthName[0], charaDatas, null, null);
                }

                // Starts the intro with true as the second argument, where the miko reveal passes
                // false.
                SceneAuth.play(authData, true, 17);
                // The normal tab shows the standard stage. Any other tab shows the miko stage.
                if (mSelectGachaTab == SELECT_GACHA_TOP_TAB.NORMAL)
                {
                    mAuthStage.SetActive(true);
                    mAuthMikoStage.SetActive(false);
                }
                else
                {
                    mAuthStage.SetActive(false);
                    mAuthMikoStage.SetActive(true);
                }
                mNewSSRStage.SetActive(false);
                mNewSSRSky.SetActive(false);

                ++mAuthPhase;
                break;

            //--------------------
            //	タッチ待ち
            //--------------------
            case 3:

                // The intro is stopped explicitly, so a touch cuts it short.
                if (!SceneAuth.isPlay() || InputManager.GetAnyTouchDown())
                {
                    SceneAuth.stop();
                    mAuth.transform.Find("Bg").gameObject.SetActive(true);
                    ++mAuthPhase;
                }
                break;

            //--------------------
            //	次へ行く
            //--------------------
            case 4:
                // Starts the item animation and its sound only once no scene fade is running.
                if (false == SceneManager.GetInstance().Fade)
                {
                    SceneManager.GetInstance().Fade = false;
                    ProjectUtil.findObj(mAuth.transform, "Gacha_Item").gameObject.GetComponent<AEAuth3.NGUIAEImage>().Play();
                    SoundManager.Play("srb_se_item_discharge", false);
                    ++mAuthPhase;
                }
                break;

            //--------------------
            //	タッチでジャンプ
            //--------------------
            case 5:
                // A touch stops the item animation and jumps to phase 7, skipping the loop wait.
                if (InputManager.GetAnyTouchDown())
                {
                    ProjectUtil.findObj(mAuth.transform, "Gacha_Item").gameObject.GetComponent<AEAuth3.NGUIAEImage>().Stop();
                    mAuthPhase = 7;
                }
                // Once the animation passes 0.33, it is set to loop between 1.66 and 4 until the
                // player touches.
                if (ProjectUtil.findObj(mAuth.transform, "Gacha_Item").gameObject.GetComponent<AEAuth3.NGUIAEImage>().playTime >= 0.33f)
                {
                    ProjectUtil.findObj(mAuth.transform, "Gacha_Item").gameObject.GetComponent<AEAuth3.NGUIAEImage>().playLoop = true;
                    ProjectUtil.findObj(mAuth.transform, "Gacha_Item").gameObject.GetComponent<AEAuth3.NGUIAEImage>().playInTime = 1.66f;
                    ProjectUtil.findObj(mAuth.transform, "Gacha_Item").gameObject.GetComponent<AEAuth3.NGUIAEImage>().playOutTime = 4f;
                    ++mAuthPhase;
                }
                break;

            //--------------------
            //	カードが出終わった後にタッチでジャンプ
            //--------------------
            case 6:
                if (InputManager.GetAnyTouchDown())
                {
                    ProjectUtil.findObj(mAuth.transform, "Gacha_Item").gameObject.GetComponent<AEAuth3.NGUIAEImage>().Stop();
                    ++mAuthPhase;
                }
                break;

            // Hides the hero card view if one exists, rewinds the item animation's in time, and
            // requests the closing fade.
            case 7:
                if (null != mCardRich)
                {
                    mCardRich.gameObject.SetActive(false);
                }
                ProjectUtil.findObj(mAuth.transform, "Gacha_Item").gameObject.GetComponent<AEAuth3.NGUIAEImage>().playInTime = 0f;
                SceneManager.GetInstance().Fade = true;
                mAuthPhase = 8;
                break;

            //--------------------
            //	フェード待ち
            //--------------------
            case 8:
                if (false == SceneManager.GetInstance().Fade)
                {
                    ret = true;
                    // Phase 9 has no case, so any further call lands in default, which resets to
                    // phase 1 and returns true again.
                    mAuthPhase = 9;
                }
                break;

            // Cleanup for any unlisted phase: the card is hidden, the item animation is stopped
            // and rewound, and the machine resets to phase 1.
            default:
                if (null != mCardRich)
                {
                    mCardRich.gameObject.SetActive(false);
                }
                ProjectUtil.findObj(mAuth.transform, "Gacha_Item").gameObject.GetComponent<AEAuth3.NGUIAEImage>().Stop();
                ProjectUtil.findObj(mAuth.transform, "Gacha_Item").gameObject.GetComponent<AEAuth3.NGUIAEImage>().playInTime = 0f;
                mAuthPhase = 1;
                ret = true;
                break;
        }
        return ret;
    }
    /// <summary>
    /// Rebuilds the right-hand banner list for the current tab. While asset bundles are still
    /// loading it returns before touching anything, so mPrepareBtns keeps its value and the rebuild
    /// has to be requested again.
    /// </summary>
    void SetSelectGachaKindButtons()
    {
        if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.SceneGacha))
        {
            return;
        }

        // The button list, the scroll control and the three parallel data lists are cleared
        // together and refilled in the same order, so one index refers to the same gacha in each
        // of them.
        listBtns.Clear();
        mRightBtnScrollCtrl.Clear();

        gachaDataList_show.Clear();
        gachaParamSingle.Clear();
        gachaParamMultiple.Clear();

        // A jump request carries a gacha id. It is mapped through SearchCurrentIDByStepup, and the
        // tab is switched to whichever tab holds that gacha.
        int jumpNo = 0;
        if (CmnWindow.GetInstance().mJumpGachaId != 0)
        {
            jumpNo = DataManager.GetGachaLineupData().SearchCurrentIDByStepup(CmnWindow.GetInstance().mJumpGachaId);

            // ガチャタブを切り替え
            for (int i = 0; i < gachaDataList.Count; i++)
            {
                if (gachaDataList[i].id == jumpNo)
                {
                    if (gachaDataList[i].isPvpCardGacha)
                    {//闘転ガチャ
                        mSelectGachaTab = SELECT_GACHA_TOP_TAB.TOUEN;
                    }
                    else
                    {
                        mSelectGachaTab = SELECT_GACHA_TOP_TAB.NORMAL;
                    }
                }
            }
            // Cleared so the jump is applied only once.
            CmnWindow.GetInstance().mJumpGachaId = 0;
        }

        int scrollNo = 0;
        if (this.gachaDataList != null)
        {
            // omitNo counts the entries skipped so far, so i - omitNo is the entry's position in
            // the shown list. Example: if entry 1 of 0, 1, 2 is filtered out, entry 2 gets orderNo
            // 1.
            int omitNo = 0;

            for (int i = 0; i < this.gachaDataList.Count; i++)
            {
                // 闘転ガチャか通常ガチャによる表示の変更
                if (mSelectGachaTab == SELECT_GACHA_TOP_TAB.TOUEN)
                {
                    if (gachaDataList[i].isPvpCardGacha == false)
                    {
                        omitNo++;
                        continue;
                    }
                }
                else if (mSelectGachaTab == SELECT_GACHA_TOP_TAB.NORMAL)
                {
                    if (gachaDataList[i].isPvpCardGacha == true)
                    {
                        omitNo++;
                        continue;
                    }
                }

                // Disabled gachas are skipped on both tabs.
                if (gachaDataList[i].isEnable == false)
                {
                    omitNo++;
                    continue;
                }

                GameObject obj = AssetUtil.InstantiateAssetBundle("Gacha_Btn_bunner");
                SceneGachaSelectButton btn = obj.AddComponent<SceneGachaSelectButton>();
                btn.id = gachaDataList[i].id;
                btn.thisObj = obj;
                btn.Kind = gachaDataList[i].kind;
                btn.orderNo = i - omitNo;
                btn.endTime = gachaDataList[i].endTime;

                btn.gameObject.AddComponent<NGUIOnClick>().add(ClickSelectGachaBtn);

                // ガチャボタンで使用されているテクスチャをセット
                string texName = "Textures/Gacha/GachaBtn/" + gachaDataList[i].labelTexName;
                // The banner texture comes from the label texture name under the GachaBtn texture
                // folder.
                obj.transform.Find("Texture").GetComponent<UITexture>().mainTexture = AssetUtil.GetAssetBundle(texName) as Texture2D;
                // The time label is shown only for gachas flagged with a display limit.
                if (gachaDataList[i].isDispLimit)
                {
                    obj.transform.Find("txt_time").gameObject.SetActive(true);
                }
                else
                {
                    obj.transform.Find("txt_time").gameObject.SetActive(false);
                }


                if (CmnMenu.GetInstance().isGachaNew(gachaDataList[i].id))
                {
                    obj.transform.Find("img_new").gameObject.SetActive(true);
                }
                else
                {
                    obj.transform.Find("img_new").gameObject.SetActive(false);
                }
                // Added in the same order as listBtns and the scroll control, which keeps the
                // indexes aligned.
                gachaDataList_show.Add(gachaDataList[i]);
                gachaParamSingle.Add(gachaDataList[i].GetPlayParam(GachaData.PlayType.SINGLE));
                gachaParamMultiple.Add(gachaDataList[i].GetPlayParam(GachaData.PlayType.MULTI));


                listBtns.Add(btn);
                mRightBtnScrollCtrl.Add(obj);

                // Stores the jump target's position among the shown banners. jumpNo is cleared so
                // no later match overwrites it.
                if (jumpNo > 0 && jumpNo == gachaDataList[i].id)
                {
                    scrollNo = i - omitNo;
                    jumpNo = 0;
                }
            }
            mRightBtnScrollCtrl.CalcActiveObjNum();

            // A scrollNo of 0 is treated as no jump. A target in the first position ends in the
            // same state, because RequestIndex is 0 either way.
            if (scrollNo > 0)
            {
                mRightBtnScrollCtrl.RequestIndex = scrollNo; // ガチャ詳細 ゴールドガチャへ移動のため、対象のガチャ
                mSelectGachaOrder = mRightBtnScrollCtrl.RequestIndex;

                // If the scroller is already at the target index, the request is cancelled with
                // -1.
                if (mRightBtnScrollCtrl.CurrentIndex == mRightBtnScrollCtrl.RequestIndex)
                {
                    mRightBtnScrollCtrl.RequestIndex = -1;
                }
            }
            else
            {
                mRightBtnScrollCtrl.RequestIndex = 0;
            }
            mRightBtnScrollCtrl.gameObject.SetActive(true);
        }

        mPrepareBtns = false;

        mRightBtnScrollCtrl.SetActive(true);
        mRightBtnScrollCtrl.SetPositionIndex(mRightBtnScrollCtrl.CurrentIndex);

        // After a tab change, mSelectGachaOrderOld is set to -1. Otherwise, without a jump, the
        // RequestIndex of 0 set above is replaced by -1. Example: with no jump and changeTab
        // false, RequestIndex ends at -1. With changeTab true it stays at 0.
        if (true == changeTab)
        {
            mSelectGachaOrderOld = -1;
            changeTab = false;
        }
        else if (scrollNo <= 0)
        {
            this.mRightBtnScrollCtrl.RequestIndex = -1;
        }
        Transform trans = ProjectUtil.findObj(this.mGachaAll.transform.Find("RightButtons"), "Tab_gachamenu");

        // The button for the tab now shown is disabled and the other tab's button is enabled.
        ProjectUtil.findObj(trans.transform, "Btn_gachahero").GetComponent<UIButton>().isEnabled = (mSelectGachaTab == SELECT_GACHA_TOP_TAB.NORMAL) ? false : true;
        ProjectUtil.findObj(trans.transform, "Btn_gachatouen").GetComponent<UIButton>().isEnabled = (mSelectGachaTab == SELECT_GACHA_TOP_TAB.TOUEN) ? false : true;
    }
}
