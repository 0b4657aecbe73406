/*
 * Shows the result of a gacha draw as a state machine on mResultPhase. Each call runs one phase,
 * and a phase that is waiting on a load, fade, animation or flag leaves mResultPhase unchanged so
 * the next call checks again. A lone new hero plays a newcomer presentation in phases 3 to 10 and
 * may open SceneHeroInfo. Larger draws show a scrollable list in phase 11, and phases 18 to 24
 * step through newSpiritList with gachaCount as the index. Phases 2, 10 and 17 leave the screen
 * through PrepareGoToGachaTop, which clears the gacha lists and selection state; phase 15 instead
 * queues a repeat draw.
 */
using AEAuth3;
using System;
using UnityEngine;

public partial class SceneGacha : AbstractScene
{
    /// <summary>
    /// Executes exactly one case of mResultPhase per call. Phases 12 and 14 and the value 26 have
    /// no exit of their own, so other code must set mResultPhase to move on from them.
    /// </summary>
    private void GachaResultManager()
    {
        // The medal and hero stone labels are rewritten on every call, before the switch, so they
        // always match the current user data whatever the phase.
        mResultAll.transform.Find("SisanAll").Find("medalall").Find("num_medal").GetComponent<UILabel>().text = DataManager.GetUserData().medal.ToString();
        UILabel component = mResultAll.transform.Find("SisanAll").Find("Btn_soul").Find("num_soul").GetComponent<UILabel>();
        int heroStone = DataManager.GetUserData().GetHeroStone();
        component.text = heroStone.ToString();
        switch (mResultPhase)
        {
            case 0:
                {
                    // Nothing starts while SceneManager reports Fade as true; the phase stays 0
                    // and the check repeats on the next call.
                    if (SceneManager.GetInstance().Fade)
                    {
                        break;
                    }
                    // A lone spirit or lone miko with no items takes the single-character path
                    // from phase 1. Anything else, such as two spirits or one spirit plus one
                    // item, goes to the list view at phase 11.
                    if ((spiritList.Count == 1 || mikoList.Count == 1) && itemList.Count == 0)
                    {
                        mResultPhase = 1;
                    }
                    else
                    {
                        mResultPhase = 11;
                    }
                    mAuth.SetActive(false);
                    // newComerNext is cleared so an old value cannot skip the wait in phase 6 or
                    // 22. The SNS share button is shown and wired to ClickSNSShare only when
                    // twitterEnableType is non-zero.
                    if (mAuthNewComer != null)
                    {
                        newComerNext = false;
                        if (DataManager.GetAppConfig().twitterEnableType == 0)
                        {
                            mAuthNewComer.Find("Btn_sns").gameObject.SetActive(false);
                        }
                        else
                        {
                            mAuthNewComer.Find("Btn_sns").gameObject.SetActive(true);
                            EventDelegate.Add(mAuthNewComer.Find("Btn_sns").GetComponent<UIButton>().onClick, ClickSNSShare);
                        }
                    }
                    SceneAuth.destory();
                    break;
                }
            case 1:
                // A first spirit with limitOverNum of zero gets the newcomer presentation from
                // phase 3. Any other value goes to phase 2, which returns to the gacha top without
                // it.
                if (spiritList.Count > 0)
                {
                    if (spiritList[0].limitOverNum == 0)
                    {
                        mResultPhase = 3;
                        mAuthNewComer.Find("txt_heroflaver").GetComponent<UILabel>().text = string.Empty;
                        mAuthNewComer.Find("txt_heroname").GetComponent<UILabel>().text = string.Empty;
                        mAuthNewComer.Find("txt_serif").GetComponent<UILabel>().text = string.Empty;
                        // The voice cue sheet name comes from the hero's item id. Its load starts
                        // here so phases 3 and 4 can wait on IsLoadingAssetBundle for this scene
                        // type before the voice is played.
                        mVoice = SoundManager.CharaIdToSheet(newSpiritList[gachaCount].itemData.itemId, CharController.CHAR_TYPE.HERO);
                        AssetUtil.LoadSound(mVoice, GetType());
                    }
                    else
                    {
                        mResultPhase = 2;
                    }
                }
                break;
            // Phase 2 resets to the gacha top and parks at 25. Phase 25 steps once more to 26,
            // which no case handles, so later calls do nothing until mResultPhase is set again.
            case 2:
                PrepareGoToGachaTop();
                mResultPhase = 25;
                break;
            case 3:
                {
                    // Returns without advancing while an asset bundle load tagged with this scene
                    // type is still running, including the voice load started in phase 1.
                    if (AssetUtil.IsLoadingAssetBundle(GetType()))
                    {
                        return;
                    }
                    SceneManager.GetInstance().Fade = false;
                    mAuthNewComer.gameObject.SetActive(true);
                    // The result list parts are hidden so only the newcomer panel is visible
                    // during the presentation.
                    mResultAll.transform.Find("ItemAll").gameObject.SetActive(false);
                    mResultAll.transform.Find("SisanAll").gameObject.SetActive(false);
                    mResultAll.transform.Find("Btn_next").gameObject.SetActive(false);
                    mResultAll.transform.Find("Btns_last").gameObject.SetActive(false);
                    scrollCtrl.gameObject.SetActive(false);
                    // A new CharCardScenario component is added each time and given the hero id;
                    // this method drops the reference in phase 6.
                    mResultNewHeroImage = mAuthNewComer.Find("CharImage").gameObject.AddComponent<CharCardScenario>();
                    mResultNewHeroImage.id = newSpiritList[gachaCount].itemData.itemId;
                    SoundManager.Play("srb_se_hero_newcomer", false, null, false);
                    // The epithet label comes from mDicCharData and the name label from the item
                    // model, both looked up by the same item id.
                    mDicCharData.TryGetValue(newSpiritList[gachaCount].itemData.itemId, out var value);
                    mAuthNewComer.Find("txt_heroflaver").GetComponent<UILabel>().text = value.eponymName;
                    mAuthNewComer.Find("txt_heroname").GetComponent<UILabel>().text = ItemUtil.GetItemModel(newSpiritList[gachaCount].itemData.itemId).GetItemName();
                    // Both animation layers restart at time zero with their out-point at timing[2]
                    // of the GachaAuthNewComerTiming component. Phase 5 later sets them to
                    // timing[1].
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playTime = 0f;
                    mAuthNewComer.Find("Auth_Back").GetComponent<NGUIAEImage>().playTime = 0f;
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playOutTime = mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[2];
                    mAuthNewComer.Find("Auth_Back").GetComponent<NGUIAEImage>().playOutTime = mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[2];
                    // For a single draw whose one spirit is a newcomer, SceneHeroInfo is opened in
                    // view mode without a fade. gachaResultList is cleared only when mDicCharData
                    // holds that character, and phase 9 waits for SceneHeroInfo to close.
                    if (mSelectGachaAmount == SELECT_AMOUNT.FEW
                        && spiritList.Count == 1
                        && spiritList[0].limitOverNum == 0)
                    {
                        CharData value2 = null;
                        if (mDicCharData.TryGetValue(spiritList[0].itemData.itemId, out value2))
                        {
                            SceneHeroInfoParam sceneHeroInfoParam = new SceneHeroInfoParam();
                            sceneHeroInfoParam.infoData = value2;
                            sceneHeroInfoParam.isView = true;
                            sceneHeroInfoParam.isNoFade = true;
                            SceneManager.GetInstance().ActiveScene(typeof(SceneHeroInfo), sceneHeroInfoParam);
                            gachaResultList.Clear();
                        }
                    }
                    mResultPhase++;
                    break;
                }
            case 4:
                // Voice playback waits until loading is done. When mVoice is null or empty, no
                // voice or line text is set, but the phase still advances.
                if (!AssetUtil.IsLoadingAssetBundle(GetType()))
                {
                    if (!string.IsNullOrEmpty(mVoice))
                    {
                        SoundManager.LoadCueSheet(mVoice);
                        SoundManager.PlayVoice(mVoice, VOICE_TYPE.GACHA01);
                        mAuthNewComer.Find("txt_serif").GetComponent<UILabel>().text = SoundManager.GetVoiceStr(mVoice, VOICE_TYPE.GACHA01);
                    }
                    mResultPhase++;
                }
                break;
            case 5:
                // Advances once the front layer reaches timing[1] or the player touches. Both
                // layers then get timing[1] as their play time and in-point.
                if (mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playTime >= mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[1] || InputManager.GetAnyTouchDown())
                {
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playTime = mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[1];
                    mAuthNewComer.Find("Auth_Back").GetComponent<NGUIAEImage>().playTime = mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[1];
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playInTime = mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[1];
                    mAuthNewComer.Find("Auth_Back").GetComponent<NGUIAEImage>().playInTime = mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[1];
                    mResultPhase++;
                }
                else if (InputManager.GetAnyTouchDown())
                {
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playTime = mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[1];
                    mAuthNewComer.Find("Auth_Back").GetComponent<NGUIAEImage>().playTime = mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[1];
                }
                break;
            case 6:
                // newComerNext is not set anywhere in this method, so the presentation stays in
                // phase 6 until it is set elsewhere. Then both layers get their full duration as
                // out-point, the voice cue sheet is unloaded and the flag is cleared.
                if (newComerNext)
                {
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playOutTime = mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().duration;
                    mAuthNewComer.Find("Auth_Back").GetComponent<NGUIAEImage>().playOutTime = mAuthNewComer.Find("Auth_Back").GetComponent<NGUIAEImage>().duration;
                    SoundManager.UnloadCueSheet(mVoice);
                    mResultPhase++;
                    mResultNewHeroImage = null;
                    newComerNext = false;
                }
                break;
            case 7:
                // Waits until the front layer's play time passes 4.3. Then looping stops and the
                // out-point is set to 4.97 so the animation can finish; phase 8 waits for that
                // finish.
                if (mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playTime <= 4.3f)
                {
                    return;
                }
                mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playLoop = false;
                mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playOutTime = 4.97f;
                mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playLoop = false;
                mResultPhase++;
                break;
            case 8:
                // Once the front layer has stopped playing, the newcomer panel and mAuth are both
                // hidden.
                if (!NGUIAEImageExt.IsPlaying(mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>()))
                {
                    mAuthNewComer.gameObject.SetActive(false);
                    mAuth.gameObject.SetActive(false);
                    mResultPhase++;
                }
                break;
            case 9:
                // Waits for the SceneHeroInfo opened in phase 3 to close before re-enabling this
                // scene's camera. If that scene was never opened, the check passes at once.
                if (!SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo)))
                {
                    ProjectUtil.findObj(mResultAll.transform, "ItemAll").gameObject.SetActive(false);
                    mResultAll.transform.Find("Btns_last").gameObject.SetActive(false);
                    mResultAll.transform.Find("Btn_next").gameObject.SetActive(false);
                    mCamera.enabled = true;
                    mResultPhase++;
                }
                break;
            // Returns to the gacha top, destroys the newcomer panel's asset bundle and nulls the
            // reference, so the back-button check after the switch stops applying.
            case 10:
                PrepareGoToGachaTop();
                AssetUtil.DestroyAssetBundle(mAuthNewComer.gameObject);
                mAuthNewComer = null;
                mResultPhase = 25;
                break;
            case 11:
                // List view setup: the draw counter is reset, auth objects are removed, and the
                // scroll area is shown, reset to offset 0 and filled with the drawn spirits by
                // CardResultShow.
                if (!SceneManager.GetInstance().Fade)
                {
                    gachaCount = 0;
                    mAuthAllDelete();
                    SceneManager.GetInstance().Fade = false;
                    mResultAll.SetActive(true);
                    scrollCtrl.SetActive(true);
                    scrollCtrl.SetEnabled(true);
                    ProjectUtil.findObj(mResultAll.transform, "ItemAll").gameObject.SetActive(false);
                    if (scrollCtrl.OffsetPos != 0f)
                    {
                        scrollCtrl.OffsetPos = 0f;
                    }
                    CardResultShow(spiritList.ToArray(), false);
                    scrollCtrl.RequestDragAmount(0f, 0f, false);
                    // Btn_next is shown when new spirits or items are still to be presented; with
                    // neither, the closing buttons appear instead.
                    if (newSpiritList.Count > 0 || itemList.Count > 0)
                    {
                        mResultAll.transform.Find("Btn_next").gameObject.SetActive(true);
                        mResultAll.transform.Find("Btns_last").gameObject.SetActive(false);
                    }
                    else if (itemList.Count == 0)
                    {
                        mResultAll.transform.Find("Btn_next").gameObject.SetActive(false);
                        mResultAll.transform.Find("Btns_last").gameObject.SetActive(true);
                        // Step-up gachas hide all four closing buttons. Without a campaign,
                        // Btn_onemore is shown only when priceItemId equals 20002, power-up and
                        // party are on, and Btn_touen is off. With a campaign only Btn_onemore is
                        // hidden, and the other buttons keep their current state.
                        if (gachaDataList_show[mSelectGachaOrder].isStepupGacha)
                        {
                            mResultAll.transform.Find("Btns_last").Find("Btn_onemore").gameObject.SetActive(false);
                            mResultAll.transform.Find("Btns_last").Find("Btn_heropowerup").gameObject.SetActive(false);
                            mResultAll.transform.Find("Btns_last").Find("Btn_party").gameObject.SetActive(false);
                            mResultAll.transform.Find("Btns_last").Find("Btn_touen").gameObject.SetActive(false);
                        }
                        else if (!gachaParamMultiple[mSelectGachaOrder].isCampaignEnable)
                        {
                            bool flag = gachaParamMultiple[mSelectGachaOrder].priceItemId == 20002;
                            mResultAll.transform.Find("Btns_last").Find("Btn_onemore").gameObject.SetActive(flag);
                            // The cost label is price followed by the unit string for priceItemId.
                            // It is filled even when the button stays hidden.
                            mResultAll.transform.Find("Btns_last").Find("Btn_onemore").Find("num_use").GetComponent<UILabel>().text = gachaParamMultiple[mSelectGachaOrder].price.ToString() + ItemDef.ItemId2UnitString(gachaParamMultiple[mSelectGachaOrder].priceItemId);
                            mResultAll.transform.Find("Btns_last").Find("Btn_heropowerup").gameObject.SetActive(true);
                            mResultAll.transform.Find("Btns_last").Find("Btn_party").gameObject.SetActive(true);
                            mResultAll.transform.Find("Btns_last").Find("Btn_touen").gameObject.SetActive(false);
                        }
                        else
                        {
                            mResultAll.transform.Find("Btns_last").Find("Btn_onemore").gameObject.SetActive(false);
                        }
                    }
                    mResultPhase++;
                }
                break;
            // This method never leaves phase 12 or 14 by itself; phase 24 returns here after the
            // last newcomer, and other code must change mResultPhase.
            case 12:
                break;
            // Shows the many-result contents once and then rests in phase 14.
            case 13:
                ShowClickManyContents();
                mResultPhase = 14;
                break;
            case 14:
                break;
            case 15:
                // Queues a repeat draw once any fade is over. The play request is SINGLE or MULTI
                // according to mSelectGachaAmount, and no request is made when it is NONE. The
                // scene then switches to gold production with auth phase 1.
                if (!SceneManager.GetInstance().Fade)
                {
                    if (mSelectGachaAmount == SELECT_AMOUNT.FEW)
                    {
                        DataManager.SetCachaPlayRequest(mSelectGachaId, GachaData.PlayType.SINGLE);
                    }
                    else if (mSelectGachaAmount == SELECT_AMOUNT.MANY)
                    {
                        DataManager.SetCachaPlayRequest(mSelectGachaId, GachaData.PlayType.MULTI);
                    }
                    mMode = Mode.GACHA_GOLD_PRODUCTION;
                    mGoldAuthPhase = GOLD_AUTH_PHASE.HERO_GACHA;
                    mAuthPhase = 1;
                    isGachaResult = true;
                    mResultAll.SetActive(false);
                    // Every child of the scroll result container is destroyed, and the spirit,
                    // item and miko lists are cleared, so the next draw starts with nothing left
                    // over.
                    foreach (Transform item in mScrollResultAll.transform)
                    {
                        UnityEngine.Object.Destroy(item.gameObject);
                    }
                    scrollCtrl.SetActive(false);
                    scrollCtrl.SetEnabled(false);
                    spiritList.Clear();
                    itemList.Clear();
                    mikoList.Clear();
                    mResultPhase = 25;
                }
                break;
            case 16:
                // Phase 16 starts a fade; phase 17 waits for Fade to read false again before
                // resetting to the gacha top.
                SceneManager.GetInstance().Fade = true;
                mResultPhase = 17;
                break;
            case 17:
                if (!SceneManager.GetInstance().Fade)
                {
                    PrepareGoToGachaTop();
                    isWaitLoadList = true;
                    mResultPhase = 25;
                }
                break;
            case 18:
                // Starts the voice load for newSpiritList[gachaCount], the hero whose presentation
                // phases 19 to 22 show. With no new spirits the phase stays at 18.
                if (newSpiritList.Count > 0)
                {
                    if (mAuthNewComer != null)
                    {
                        mAuthNewComer.Find("txt_heroflaver").GetComponent<UILabel>().text = string.Empty;
                        mAuthNewComer.Find("txt_heroname").GetComponent<UILabel>().text = string.Empty;
                        mAuthNewComer.Find("txt_serif").GetComponent<UILabel>().text = string.Empty;
                        mVoice = SoundManager.CharaIdToSheet(newSpiritList[gachaCount].itemData.itemId, CharController.CHAR_TYPE.HERO);
                        AssetUtil.LoadSound(mVoice, GetType());
                    }
                    mResultPhase = 19;
                }
                break;
            case 19:
                {
                    if (AssetUtil.IsLoadingAssetBundle(GetType()))
                    {
                        return;
                    }
                    // Same setup as phase 3, except that mResultAll itself is made active and no
                    // SceneHeroInfo is opened.
                    mAuthNewComer.gameObject.SetActive(true);
                    mResultAll.SetActive(true);
                    mResultAll.transform.Find("ItemAll").gameObject.SetActive(false);
                    mResultAll.transform.Find("SisanAll").gameObject.SetActive(false);
                    mResultAll.transform.Find("Btn_next").gameObject.SetActive(false);
                    mResultAll.transform.Find("Btns_last").gameObject.SetActive(false);
                    scrollCtrl.gameObject.SetActive(false);
                    mResultNewHeroImage = mAuthNewComer.Find("CharImage").gameObject.AddComponent<CharCardScenario>();
                    mResultNewHeroImage.id = newSpiritList[gachaCount].itemData.itemId;
                    SoundManager.Play("srb_se_hero_newcomer", false, null, false);
                    mDicCharData.TryGetValue(newSpiritList[gachaCount].itemData.itemId, out var value);
                    mAuthNewComer.Find("txt_heroflaver").GetComponent<UILabel>().text = value.eponymName;
                    mAuthNewComer.Find("txt_heroname").GetComponent<UILabel>().text = ItemUtil.GetItemModel(newSpiritList[gachaCount].itemData.itemId).GetItemName();
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playTime = 0f;
                    mAuthNewComer.Find("Auth_Back").GetComponent<NGUIAEImage>().playTime = 0f;
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playOutTime = mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[2];
                    mAuthNewComer.Find("Auth_Back").GetComponent<NGUIAEImage>().playOutTime = mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[2];
                    mResultPhase++;
                    break;
                }
            case 20:
                // Same as phase 4: waits for loads to finish, then plays the voice and sets the
                // line text when mVoice is set.
                if (!AssetUtil.IsLoadingAssetBundle(GetType()))
                {
                    if (!string.IsNullOrEmpty(mVoice))
                    {
                        SoundManager.LoadCueSheet(mVoice);
                        SoundManager.PlayVoice(mVoice, VOICE_TYPE.GACHA01);
                        mAuthNewComer.Find("txt_serif").GetComponent<UILabel>().text = SoundManager.GetVoiceStr(mVoice, VOICE_TYPE.GACHA01);
                    }
                    mResultPhase++;
                }
                break;
            case 21:
                // Same as phase 5: both layers get timing[1] as play time and in-point once it is
                // reached or the player touches.
                if (mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playTime >= mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[1] || InputManager.GetAnyTouchDown())
                {
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playTime = mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[1];
                    mAuthNewComer.Find("Auth_Back").GetComponent<NGUIAEImage>().playTime = mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[1];
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playInTime = mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[1];
                    mAuthNewComer.Find("Auth_Back").GetComponent<NGUIAEImage>().playInTime = mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[1];
                    mResultPhase++;
                }
                else if (InputManager.GetAnyTouchDown())
                {
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playTime = mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[1];
                    mAuthNewComer.Find("Auth_Back").GetComponent<NGUIAEImage>().playTime = mAuthNewComer.GetComponent<GachaAuthNewComerTiming>().timing[1];
                }
                break;
            case 22:
                // Closes out the current hero once newComerNext is set. If more new spirits
                // remain, gachaCount advances, the next voice load starts, and the loop returns to
                // phase 19. With three new spirits, gachaCount goes 0, 1, 2; at 2 the test 3 != 3
                // fails, so phase 23 follows.
                if (newComerNext)
                {
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playOutTime = mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().duration;
                    mAuthNewComer.Find("Auth_Back").GetComponent<NGUIAEImage>().playOutTime = mAuthNewComer.Find("Auth_Back").GetComponent<NGUIAEImage>().duration;
                    SoundManager.UnloadCueSheet(mVoice);
                    mResultPhase++;
                    mResultNewHeroImage = null;
                    newComerNext = false;
                    if (gachaCount + 1 != newSpiritList.Count)
                    {
                        mAuthNewComer.Find("txt_heroflaver").GetComponent<UILabel>().text = string.Empty;
                        mAuthNewComer.Find("txt_heroname").GetComponent<UILabel>().text = string.Empty;
                        mAuthNewComer.Find("txt_serif").GetComponent<UILabel>().text = string.Empty;
                        gachaCount++;
                        mVoice = SoundManager.CharaIdToSheet(newSpiritList[gachaCount].itemData.itemId, CharController.CHAR_TYPE.HERO);
                        AssetUtil.LoadSound(mVoice, GetType());
                        mResultPhase = 19;
                    }
                }
                break;
            case 23:
                // Once the front layer passes 4.3, the last hero's animation is allowed to end,
                // and the result list and resource counts are shown again beneath it.
                if (!(mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playTime <= 4.3f))
                {
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playLoop = false;
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playOutTime = 4.97f;
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playLoop = false;
                    scrollCtrl.gameObject.SetActive(true);
                    mResultAll.transform.Find("SisanAll").gameObject.SetActive(true);
                    // The button choice matches phase 11, except that the step-up branch leaves
                    // Btn_touen as it is. While items remain, Btn_next is shown instead.
                    if (itemList.Count == 0)
                    {
                        mResultAll.transform.Find("Btn_next").gameObject.SetActive(false);
                        mResultAll.transform.Find("Btns_last").gameObject.SetActive(true);
                        if (gachaDataList_show[mSelectGachaOrder].isStepupGacha)
                        {
                            mResultAll.transform.Find("Btns_last").Find("Btn_onemore").gameObject.SetActive(false);
                            mResultAll.transform.Find("Btns_last").Find("Btn_heropowerup").gameObject.SetActive(false);
                            mResultAll.transform.Find("Btns_last").Find("Btn_party").gameObject.SetActive(false);
                        }
                        else if (!gachaParamMultiple[mSelectGachaOrder].isCampaignEnable)
                        {
                            bool flag = gachaParamMultiple[mSelectGachaOrder].priceItemId == 20002;
                            mResultAll.transform.Find("Btns_last").Find("Btn_onemore").gameObject.SetActive(flag);
                            mResultAll.transform.Find("Btns_last").Find("Btn_onemore").Find("num_use").GetComponent<UILabel>().text = gachaParamMultiple[mSelectGachaOrder].price.ToString() + ItemDef.ItemId2UnitString(gachaParamMultiple[mSelectGachaOrder].priceItemId);
                            mResultAll.transform.Find("Btns_last").Find("Btn_heropowerup").gameObject.SetActive(true);
                            mResultAll.transform.Find("Btns_last").Find("Btn_party").gameObject.SetActive(true);
                            mResultAll.transform.Find("Btns_last").Find("Btn_touen").gameObject.SetActive(false);
                        }
                        else
                        {
                            mResultAll.transform.Find("Btns_last").Find("Btn_onemore").gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        mResultAll.transform.Find("Btn_next").gameObject.SetActive(true);
                        mResultAll.transform.Find("Btns_last").gameObject.SetActive(false);
                    }
                    // During the tutorial, meaning mTutorialPhase above zero, Btn_next is shown
                    // and the closing buttons are hidden whatever was chosen above.
                    if (mTutorialPhase > 0)
                    {
                        mResultAll.transform.Find("Btn_next").gameObject.SetActive(true);
                        mResultAll.transform.Find("Btns_last").gameObject.SetActive(false);
                    }
                    // Sets the same out-point and loop values as at the start of this branch.
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playOutTime = 4.97f;
                    mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>().playLoop = false;
                    mResultPhase++;
                }
                break;
            case 24:
                // After the front layer stops, the newcomer panel is hidden and its asset bundle
                // destroyed, and the screen returns to the idle list phase 12.
                if (!NGUIAEImageExt.IsPlaying(mAuthNewComer.Find("Auth_Front").GetComponent<NGUIAEImage>()))
                {
                    mAuthNewComer.gameObject.SetActive(false);
                    AssetUtil.DestroyAssetBundle(mAuthNewComer.gameObject);
                    mAuthNewComer = null;
                    mResultPhase = 12;
                }
                break;
            case 25:
                // Steps once to 26, which falls to default, leaving the machine idle until
                // mResultPhase is set again.
                mResultPhase++;
                break;
            default:
                break;
        }
        // The menu back button is disabled while the newcomer panel is visible. This method only
        // ever sets the flag to true, never back to false.
        if (mAuthNewComer != null && mAuthNewComer.gameObject.activeSelf)
        {
            CmnMenu.GetInstance().invalidBackButton = true;
        }
    }

    /// <summary>
    /// Shared exit used by phases 2, 10 and 17. It removes auth objects, hides the results, and
    /// clears the gacha lists, their parameters and DataManager's lineup data. It also raises
    /// mPrepareBtns and isWaitLoadList.
    /// </summary>
    private void PrepareGoToGachaTop()
    {
        mAuthAllDelete();
        mResultAll.SetActive(false);
        gachaCount = 0;
        mMode = Mode.MODE_MAX;
        // Fade is cleared unless SceneMikoInfo is active; in that case it is left unchanged.
        if (!SceneManager.GetInstance().IsActiveScene(typeof(SceneMikoInfo)))
        {
            SceneManager.GetInstance().Fade = false;
        }
        gachaDataList.Clear();
        gachaDataList_show.Clear();
        gachaParamSingle.Clear();
        gachaParamMultiple.Clear();
        DataManager.ClearGachaLineupData();
        mPrepareBtns = true;
        isWaitLoadList = true;
        // When mBackTop is set, the right-hand button scroll is reset to index 0 and hidden, and
        // the flag is cleared.
        if (mBackTop)
        {
            mRightBtnScrollCtrl.RequestIndex = 0;
            mBackTop = false;
            mRightBtnScrollCtrl.gameObject.SetActive(false);
        }
        // Selection state is reset: -1 for mSelectGachaOrderOld is never a valid list index, and
        // the amount returns to NONE.
        mIsPlaying = false;
        mSelectGachaOrderOld = -1;
        mSelectGachaAmount = SELECT_AMOUNT.NONE;
    }
}
