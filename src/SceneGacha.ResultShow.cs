/*
 * Builds and drives the gacha result screen. CardResultShow turns hero results into two views at
 * once: a large card added to scrollCtrl and a small icon in fixed slots CardIcon01 to CardIcon11.
 * Each view gets a NEW mark or rebirth pips, and then the currency labels are refreshed.
 * ItemGachaResultManager and GachaResultMikoDetail are phase machines. Each call acts on
 * mItemResultPhase or mMikoDetailPhase and may advance it, so they must be called again and again
 * to make progress. mAuthDefaultSettings resets the mAuth presentation to its hidden children, and
 * mAuthAllDelete destroys the presentation bundles, clears their fields and hides the stages.
 */
using System;
using UnityEngine;
using AEAuth3;
using System.Linq;

public partial class SceneGacha : AbstractScene
{
    /// <summary>
    /// Each result is looked up in mDicCharData by item id. A hit gets a Card_Middle instance,
    /// stripped of unneeded option children and given click and id components, and the icon slot at
    /// the same index is filled. Afterwards the scroll view is shown and the icon grid is left
    /// hidden.
    /// </summary>
    private void CardResultShow(GachaResult[] list, bool overlap = false)
    {
        // Container of the numbered icon slots, used both to fill slots for results and to hide
        // the slots past the end of the list.
        Transform icon = scrollCtrl.transform.Find("IconCardAll");
        // Btn_view is turned back off in phase 0 of ItemGachaResultManager.
        ProjectUtil.findObj(mResultAll.transform, "Btn_view").gameObject.SetActive(true);
        // The loop index also picks the icon slot: index 0 gives CardIcon01 and index 10 gives
        // CardIcon11.
        for (int index = 0; index < list.Length; index++)
        {
            CharData charData = null;
            // A result whose item id is not in mDicCharData gets no card, and its icon slot is
            // neither shown nor hidden by this method.
            if (mDicCharData.TryGetValue(list[index].itemData.itemId, out charData))
            {
                GameObject obj;
                // The card is created under mScene and then handed to scrollCtrl further down.
                obj = AssetUtil.InstantiateAssetBundle("Card_Middle", mScene.transform);
                // Lets a drag that starts on the card scroll the NGUI scroll view instead of being
                // swallowed by the card.
                obj.AddComponent<UIDragScrollView>();

                // Only x is forced to 0, so y and z keep the values the prefab was instantiated
                // with.
                Vector3 tmp = obj.transform.localPosition;
                tmp.x = 0.0f;
                obj.transform.localPosition = tmp;

                obj.name = charData.charName;
                // Each call re-finds the option child and removes one named child, leaving only
                // the parts the result card shows.
                ProjectUtil.destroyObj(obj.transform.Find("option"), "txt_friend");
                ProjectUtil.destroyObj(obj.transform.Find("option"), "txt_leader");
                ProjectUtil.destroyObj(obj.transform.Find("option"), "num_progress");
                ProjectUtil.destroyObj(obj.transform.Find("option"), "Status_lock");
                ProjectUtil.destroyObj(obj.transform.Find("option"), "Status_select");
                ProjectUtil.destroyObj(obj.transform.Find("option"), "Status_current");
                ProjectUtil.destroyObj(obj.transform.Find("option"), "Blackover");
                ProjectUtil.destroyObj(obj.transform.Find("option"), "miko_lv");
                ProjectUtil.destroyObj(obj.transform.Find("option"), "Equip");
                ProjectUtil.destroyObj(obj.transform.Find("option"), "skillinfo");
                ProjectUtil.destroyObj(obj.transform.Find("option"), "Mark_select");
                ProjectUtil.destroyObj(obj.transform.Find("option"), "Cost");
                ProjectUtil.destroyObj(obj.transform.Find("option"), "mark_eventbonus");
                ProjectUtil.destroyObj(obj.transform.Find("option"), "mark_guest");
                ProjectUtil.destroyObj(obj.transform.Find("option"), "txt_tablelock");
                ProjectUtil.destroyObj(obj.transform.Find("option").Find("Simple"), "icon_skillkind");
                ProjectUtil.destroyObj(obj.transform, "Touch");
                ProjectUtil.destroyObj(obj.transform.Find("option"), "mark_sa");

                // A long press calls ClickResultDetailInfo, and the BsGUIButtonCommonParam added
                // below carries the character id on the same object.
                NGUIOnClick nguiOnClick = obj.AddComponent<NGUIOnClick>();
                nguiOnClick.addLong(ClickResultDetailInfo);                         // カード詳細ボタン
                GameObject limitOverNumObj = ProjectUtil.findObj(obj.transform, "Rebirth").gameObject;
                // NEW and Rebirth are both hidden first so that exactly one of the branches below
                // decides what is visible.
                ProjectUtil.findObj(obj.transform.Find("option"), "fnt_new").gameObject.SetActive(false);   // NEWを一旦消しておく
                limitOverNumObj.SetActive(false);
                // For limitOverNum 0 only NEW is shown. For 999 all four pips show because 999 is
                // at least 1 to 4, and none is animated. Any other value shows pips up to that
                // count and animates the last one, e.g. 2 shows memori01 and memori02 and loops
                // memori02.
                if (list[index].limitOverNum == 0)
                {
                    ProjectUtil.findObj(obj.transform.Find("option"), "fnt_new").gameObject.SetActive(true);    // NEWを表示する
                }
                else if (list[index].limitOverNum == 999)
                {
                    limitOverNumObj.SetActive(true);
                    ProjectUtil.findObj(limitOverNumObj.transform, "rebirth_memori01").gameObject.SetActive(list[index].limitOverNum >= 1);
                    ProjectUtil.findObj(limitOverNumObj.transform, "rebirth_memori02").gameObject.SetActive(list[index].limitOverNum >= 2);
                    ProjectUtil.findObj(limitOverNumObj.transform, "rebirth_memori03").gameObject.SetActive(list[index].limitOverNum >= 3);
                    ProjectUtil.findObj(limitOverNumObj.transform, "rebirth_memori04").gameObject.SetActive(list[index].limitOverNum >= 4);
                }
                else
                {
                    limitOverNumObj.SetActive(true);
                    ProjectUtil.findObj(limitOverNumObj.transform, "rebirth_memori01").gameObject.SetActive(list[index].limitOverNum >= 1);
                    ProjectUtil.findObj(limitOverNumObj.transform, "rebirth_memori02").gameObject.SetActive(list[index].limitOverNum >= 2);
                    ProjectUtil.findObj(limitOverNumObj.transform, "rebirth_memori03").gameObject.SetActive(list[index].limitOverNum >= 3);
                    ProjectUtil.findObj(limitOverNumObj.transform, "rebirth_memori04").gameObject.SetActive(list[index].limitOverNum >= 4);
                    // For a count of 3 this builds "rebirth_memori03", the highest pip switched on
                    // just above.
                    string objName = "rebirth_memori0" + list[index].limitOverNum.ToString();
                    limitOverNumObj.transform.Find(objName).GetComponent<NGUIAEImage>().autoPlay = true;
                    limitOverNumObj.transform.Find(objName).GetComponent<NGUIAEImage>().playLoop = true;
                }

                // The first bonus entry fills num_medalplus and ItemIcon, a second fills and
                // activates the _sp pair, and any further entries are not shown. These objects
                // live under Rebirth, so they stay hidden when limitOverNum is 0.
                if (list[index].limitOverBonusItemList != null && list[index].limitOverBonusItemList.Count > 0)
                {
                    ProjectUtil.findObj(limitOverNumObj.transform, "num_medalplus").GetComponent<UILabel>().text = "+" + list[index].limitOverBonusItemList[0].num;
                    ItemModel itemModel = ItemUtil.GetItemModel(list[index].limitOverBonusItemList[0].itemId);
                    ItemIcon.setItemIcon(ProjectUtil.findObj(limitOverNumObj.transform, "ItemIcon"), itemModel);
                    if (list[index].limitOverBonusItemList.Count >= 2)
                    {
                        itemModel = ItemUtil.GetItemModel(list[index].limitOverBonusItemList[1].itemId);
                        ProjectUtil.findObj(limitOverNumObj.transform, "num_medalplus_sp").gameObject.SetActive(true);
                        ProjectUtil.findObj(limitOverNumObj.transform, "num_medalplus_sp").GetComponent<UILabel>().text = "+" + list[index].limitOverBonusItemList[1].num;
                        ProjectUtil.findObj(limitOverNumObj.transform, "ItemIcon_sp").gameObject.SetActive(true);
                        ItemIcon.setItemIcon(ProjectUtil.findObj(limitOverNumObj.transform, "ItemIcon_sp"), itemModel);
                    }
                }

                // The character data is attached through a CharCardMiddle added to the Card child,
                // with info set right after creation.
                CharCardMiddle cs = ProjectUtil.findObj(obj.transform, "Card").gameObject.AddComponent<CharCardMiddle>();
                cs.info = charData;

                // Stores the character id on the card root, next to the long-press handler added
                // above.
                BsGUIButtonCommonParam bsGUIButtonCommonParam = obj.AddComponent<BsGUIButtonCommonParam>();
                bsGUIButtonCommonParam.id = charData.id;
                // The card is added to the scroll list in result order.
                scrollCtrl.Add(obj);

                // アイコン
                Transform iconTable = icon.Find("CardIcon" + (index + 1).ToString("D2"));
                // The slot is turned on for every result that has character data, including slots
                // that a shorter earlier call hid.
                iconTable.gameObject.SetActive(true);

                // getObject ends up as the slot's HeroIcon, either newly made or reused from an
                // earlier call.
                GameObject getObject = null;
                // The first time a slot is used, a copy of mCardIcon is made, stripped, parented
                // and named HeroIcon, so later calls find it and only reactivate it. Scale and
                // position are reset after SetParent because parenting keeps the world transform.
                if (iconTable.Find("HeroIcon") == null)
                {
                    getObject = UnityEngine.Object.Instantiate(mCardIcon);
                    ProjectUtil.destroyObj(getObject.transform, "fnt_get");
                    ProjectUtil.destroyObj(getObject.transform, "gacha_info");
                    ProjectUtil.destroyObj(getObject.transform, "AcceInfo");
                    ProjectUtil.destroyObj(getObject.transform, "SkllLv");
                    ProjectUtil.destroyObj(getObject.transform, "mark_eventbonus");
                    getObject.transform.SetParent(iconTable);
                    getObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    getObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                    getObject.name = "HeroIcon";
                    getObject.SetActive(true);

                }
                else
                {
                    getObject = iconTable.Find("HeroIcon").gameObject;
                    getObject.SetActive(true);
                }

                // A CharCardIcon is added to the icon's Card child on every call and given this
                // result's character data.
                CharCardIcon charCard = ProjectUtil.findObj(getObject.transform, "Card").gameObject.AddComponent<CharCardIcon>();
                charCard.info = charData;
                // These guards keep a reused HeroIcon from getting a second click handler or a
                // second BsGUIButtonCommonParam. The id is still overwritten for the current
                // result.
                if (getObject.GetComponent<NGUIOnClick>() == null)
                    getObject.AddComponent<NGUIOnClick>().addLong(ClickResultDetailInfo);
                BsGUIButtonCommonParam buttonParam;
                if (getObject.GetComponent<BsGUIButtonCommonParam>() == null)
                    buttonParam = getObject.AddComponent<BsGUIButtonCommonParam>();
                else
                    buttonParam = getObject.GetComponent<BsGUIButtonCommonParam>();
                buttonParam.id = charData.id;

                // NEW出す処理を入れる
                GameObject limitOverNumObjIcon = ProjectUtil.findObj(iconTable, "Rebirth").gameObject;
                // Same rules as the large card, but the NEW mark and Rebirth object belong to the
                // slot itself, not to HeroIcon.
                ProjectUtil.findObj(iconTable, "mark_new").gameObject.SetActive(false);
                limitOverNumObjIcon.SetActive(false);
                // limitOverNum 0 shows mark_new, 999 shows all four pips without animation, and
                // other values show pips up to the count with the last one looping.
                if (list[index].limitOverNum == 0)
                    ProjectUtil.findObj(iconTable, "mark_new").gameObject.SetActive(true);
                else if (list[index].limitOverNum == 999)
                {
                    limitOverNumObjIcon.SetActive(true);
                    ProjectUtil.findObj(limitOverNumObjIcon.transform, "rebirth_memori01").gameObject.SetActive(list[index].limitOverNum >= 1);
                    ProjectUtil.findObj(limitOverNumObjIcon.transform, "rebirth_memori02").gameObject.SetActive(list[index].limitOverNum >= 2);
                    ProjectUtil.findObj(limitOverNumObjIcon.transform, "rebirth_memori03").gameObject.SetActive(list[index].limitOverNum >= 3);
                    ProjectUtil.findObj(limitOverNumObjIcon.transform, "rebirth_memori04").gameObject.SetActive(list[index].limitOverNum >= 4);
                }
                else
                {
                    limitOverNumObjIcon.SetActive(true);
                    ProjectUtil.findObj(limitOverNumObjIcon.transform, "rebirth_memori01").gameObject.SetActive(list[index].limitOverNum >= 1);
                    ProjectUtil.findObj(limitOverNumObjIcon.transform, "rebirth_memori02").gameObject.SetActive(list[index].limitOverNum >= 2);
                    ProjectUtil.findObj(limitOverNumObjIcon.transform, "rebirth_memori03").gameObject.SetActive(list[index].limitOverNum >= 3);
                    ProjectUtil.findObj(limitOverNumObjIcon.transform, "rebirth_memori04").gameObject.SetActive(list[index].limitOverNum >= 4);
                    string objName = "rebirth_memori0" + list[index].limitOverNum.ToString();
                    limitOverNumObjIcon.transform.Find(objName).GetComponent<NGUIAEImage>().autoPlay = true;
                    limitOverNumObjIcon.transform.Find(objName).GetComponent<NGUIAEImage>().playLoop = true;
                }

            }
        }

        // 現在所持数
        mResultAll.transform.Find("SisanAll").Find("medalall").Find("num_medal").GetComponent<UILabel>().text = DataManager.GetUserData().medal.ToString();
        // The gold label shows the count of user item 100001, or "0" when DataManager returns null
        // for that item.
        mResultAll.transform.Find("SisanAll").Find("Btn_soul").Find("num_soul").GetComponent<UILabel>().text = DataManager.GetUserData().GetHeroStone().ToString();
        mResultAll.transform.Find("SisanAll").Find("Btn_kotowari").Find("num_gold").GetComponent<UILabel>().text = DataManager.GetUserItem(100001) == null ? "0" : DataManager.GetUserItem(100001).num.ToString();
        // The inner Btn_soul button is hidden on the result screen.
        mResultAll.transform.Find("SisanAll").Find("Btn_soul").Find("Btn_soul").gameObject.SetActive(false);

        // 使われなかったアイコンの非表示
        if (list.Length < 11)
        {
            // Slots from list.Length up to the eleventh are hidden, e.g. three results hide
            // CardIcon04 through CardIcon11.
            for (int i = list.Length; i < 11; i++)
            {
                icon.Find("CardIcon" + (i + 1).ToString("D2")).gameObject.SetActive(false);
            }
        }

        // The scroll view of large cards is what is visible when this method returns, while the
        // filled icon grid stays inactive.
        scrollCtrl.transform.Find("ScrollView").gameObject.SetActive(true);
        scrollCtrl.transform.Find("IconCardAll").gameObject.SetActive(false);
    }
    /// <summary>
    /// Phase 0 builds the item result screen and moves to 1, and phase 1 reveals items until the
    /// item manager reports 999. Phases 2 and 4 wait for another caller to change the phase. Phase
    /// 3 runs ShowClickManyContents once, phase 5 starts a replay, and phase 6 returns to the gacha
    /// top.
    /// </summary>
    private void ItemGachaResultManager()
    {
        switch (mItemResultPhase)
        {
            case 0:
                // Setup runs only while mResultAll is inactive. If the screen is already open, the
                // call goes straight on to phase 1.
                if (!mResultAll.activeSelf)
                {
                    // The presentation objects are torn down before the result panel is shown.
                    SceneManager.GetInstance().Fade = false;
                    mAuthAllDelete();
                    mResultAll.SetActive(true);
                    SceneGachaItemResultManager resultManager = ProjectUtil.findObj(mResultAll.transform, "ItemAll").gameObject.GetComponent<SceneGachaItemResultManager>();
                    GachaData gachaData = null;
                    // Linear search for the selected gacha. gachaData stays null if no entry
                    // matches, and is passed on as is.
                    foreach (var data in gachaDataList)
                    {
                        if (data.id == mSelectGachaId)
                        {
                            gachaData = data;
                            break;
                        }
                    }

                    // The item manager is told whether any miko was drawn and gets the icon prefab
                    // only if it has none yet.
                    resultManager.mikoExist = mikoList.Count > 0 ? true : false;
                    if (resultManager.mMikoIcon == null)
                        resultManager.mMikoIcon = mMikoCardIcon;
                    resultManager.gameObject.SetActive(true);
                    resultManager.InitializeItems();
                    // Mikos take the first slots and items follow after them: 2 mikos and 3 items
                    // give a maximum of 5, mikos in 0 to 1 and items in 2 to 4.
                    resultManager.SetItemMax(mikoList.Count + itemList.Count);
                    int index = 0;
                    for (int i = index; i < mikoList.Count; i++)
                    {
                        resultManager.SetMikoCardResultIcon(i, DataManager.GetPvpMediumManager().GetDataByDbid(mikoList[i].pvpCardDbid));
                        ++index;
                    }
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        resultManager.SetItemResultIcon(i + index, itemList[i].itemData.itemId, itemList[i].itemData.num, gachaData);
                    }

                    // The caution text follows the gotoPresentBox flag of the last gacha result.
                    if (DataManager.GetGachaLineupData().GetLastGachaResult().gotoPresentBox)
                    {
                        mResultAll.transform.Find("ItemAll").Find("txt_caution").gameObject.SetActive(true);
                    }
                    else
                    {
                        mResultAll.transform.Find("ItemAll").Find("txt_caution").gameObject.SetActive(false);
                    }

                    // The last-buttons row appears only when all four hold: TOUEN tab, no campaign
                    // for the chosen order, price item 20002 and at least one miko. Any other case
                    // shows only Btn_next.
                    if (mSelectGachaTab == SELECT_GACHA_TOP_TAB.TOUEN &&
                        !gachaParamMultiple[mSelectGachaOrder].isCampaignEnable &&
                        gachaParamMultiple[mSelectGachaOrder].priceItemId == 20002 &&
                        mikoList.Count > 0)
                    {
                        mResultAll.transform.Find("Btns_last").gameObject.SetActive(true);
                        mResultAll.transform.Find("Btn_next").gameObject.SetActive(false);
                        var againButtonIsActive = gachaParamMultiple[mSelectGachaOrder].priceItemId == 20002;
                        mResultAll.transform.Find("Btns_last").Find("Btn_onemore").gameObject.SetActive(againButtonIsActive);
                        // The one-more label is the price followed by the unit string ItemDef
                        // gives for the price item id.
                        mResultAll.transform.Find("Btns_last").Find("Btn_onemore").Find("num_use").GetComponent<UILabel>().text = gachaParamMultiple[mSelectGachaOrder].price + ItemDef.ItemId2UnitString(gachaParamMultiple[mSelectGachaOrder].priceItemId);
                        mResultAll.transform.Find("Btns_last").Find("Btn_heropowerup").gameObject.SetActive(false);
                        mResultAll.transform.Find("Btns_last").Find("Btn_party").gameObject.SetActive(false);

                        // 闘演SSガチャの場合は闘演デッキへ移動
                        mResultAll.transform.Find("Btns_last").Find("Btn_touen").gameObject.SetActive(true);
                    }
                    else
                    {
                        // Btns_last is hidden here so that a previous result's buttons do not
                        // carry over.
                        mResultAll.transform.Find("Btns_last").gameObject.SetActive(false);
                        mResultAll.transform.Find("Btn_next").gameObject.SetActive(true);
                    }

                    // The hero result list is emptied, and the view button that CardResultShow
                    // turns on is hidden for item results.
                    gachaResultList.Clear();
                    ProjectUtil.findObj(mResultAll.transform, "Btn_view").gameObject.SetActive(false);
                }
                // Reached whether or not setup ran, so phase 0 lasts exactly one call.
                mItemResultPhase = 1;
                break;
            case 1:
                // Called on every pass so the item manager can step its reveal, with the currency
                // labels refreshed each time as items arrive.
                ProjectUtil.findObj(mResultAll.transform, "ItemAll").gameObject.GetComponent<SceneGachaItemResultManager>().ShowItemResultIcon();
                mResultAll.transform.Find("SisanAll").Find("medalall").Find("num_medal").GetComponent<UILabel>().text = DataManager.GetUserData().medal.ToString();
                mResultAll.transform.Find("SisanAll").Find("Btn_soul").Find("num_soul").GetComponent<UILabel>().text = DataManager.GetUserData().GetHeroStone().ToString();
                mResultAll.transform.Find("SisanAll").Find("Btn_kotowari").Find("num_gold").GetComponent<UILabel>().text = DataManager.GetUserItem(100001) == null ? "0" : DataManager.GetUserItem(100001).num.ToString();
                mResultAll.transform.Find("SisanAll").Find("Btn_soul").Find("Btn_soul").gameObject.SetActive(false);
                // The item manager reporting phase 999 ends this phase, and phase 2 then does
                // nothing.
                if (ProjectUtil.findObj(mResultAll.transform, "ItemAll").gameObject.GetComponent<SceneGachaItemResultManager>().getPhase() == 999)
                {
                    mItemResultPhase = 2;
                }
                break;
            case 2:
                break;
            case 3:
                // The phase is advanced before the call, so ShowClickManyContents runs only once.
                mItemResultPhase = 4;
                {
                    ShowClickManyContents();
                }
                break;
            case 4:
                break;
            case 5:
                // Nothing happens until the scene fade is off. FEW queues a SINGLE play, MANY a
                // MULTI play, and any other amount queues nothing but still switches mode.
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

                    // Switches the scene into the gold production mode with its auth phase at 1,
                    // and marks that a result is being redone.
                    mMode = Mode.GACHA_GOLD_PRODUCTION;
                    mGoldAuthPhase = GOLD_AUTH_PHASE.HERO_GACHA;

                    mAuthPhase = 1;
                    isGachaResult = true;
                    mResultAll.SetActive(false);
                    // The three result lists are cleared so that the next draw starts empty.
                    spiritList.Clear();
                    itemList.Clear();
                    mikoList.Clear();
                    mItemResultPhase = 7;
                }
                break;
            case 6:
                // Waits for the fade to finish before going back to the gacha top.
                if (!SceneManager.GetInstance().Fade)
                {
                    PrepareGoToGachaTop();
                }
                break;
            case 7:
                // Steps the phase forward once per call.
                mItemResultPhase++;
                break;
        }
    }
    /// <summary>
    /// Phase 0 opens SceneMikoInfo in view mode for the first drawn miko. Phase 1 waits until that
    /// scene is active and hides mRightBtnScrollCtrl. Phase 2 waits until it closes and then goes
    /// to the gacha top.
    /// </summary>
    private void GachaResultMikoDetail()
    {
        switch (mMikoDetailPhase)
        {
            case 0:
                mAuthAllDelete();
                mResultAll.SetActive(false);
                SceneMikoInfoParam mikoInfoParam = new SceneMikoInfoParam();
                // Only mikoList[0] is shown, so the list must hold at least one entry when phase 0
                // runs.
                mikoInfoParam.pvpData = DataManager.GetPvpMediumManager().GetDataByDbid(mikoList[0].pvpCardDbid);
                mikoInfoParam.isView = true;
                mikoInfoParam.isGacha = true;
                SceneManager.GetInstance().ActiveScene(typeof(SceneMikoInfo), mikoInfoParam);
                // The scene is requested only once, and phase 1 then polls until it is actually
                // active.
                ++mMikoDetailPhase;
                break;
            case 1:
                if (SceneManager.GetInstance().IsActiveScene(typeof(SceneMikoInfo)))
                {
                    ++mMikoDetailPhase;
                    mRightBtnScrollCtrl.SetActive(false);
                }
                break;
            case 2:
                if (!SceneManager.GetInstance().IsActiveScene(typeof(SceneMikoInfo)))
                {
                    PrepareGoToGachaTop();
                }
                break;
        }
    }
    private void mAuthDefaultSettings()
    {
        // Does nothing when the presentation has not been loaded.
        if (mAuth == null)
        {
            return;
        }
        // The root is activated but every listed child is hidden, so the presentation starts with
        // none of its parts visible.
        mAuth.SetActive(true);
        mAuth.transform.Find("Btn_Skip").gameObject.SetActive(false);
        mAuth.transform.Find("CmnFadeOut").gameObject.SetActive(false);
        mAuth.transform.Find("CmnFadeIn").gameObject.SetActive(false);
        mAuth.transform.Find("Gacha_C").gameObject.SetActive(false);
        mAuth.transform.Find("Gacha_UC").gameObject.SetActive(false);
        mAuth.transform.Find("Gacha_R").gameObject.SetActive(false);
        mAuth.transform.Find("Gacha_SR").gameObject.SetActive(false);
        mAuth.transform.Find("Gacha_SSR").gameObject.SetActive(false);
        mAuth.transform.Find("Gacha_Rebirth_ItemGet").gameObject.SetActive(false);
        mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").gameObject.SetActive(false);
        mAuth.transform.Find("Gacha_Rebirth").gameObject.SetActive(false);
        mAuth.transform.Find("Gacha_RebirthMax").gameObject.SetActive(false);
        mAuth.transform.Find("Gacha_Item").gameObject.SetActive(false);
        mAuth.transform.Find("Bg").gameObject.SetActive(false);
        // ClickSkip is hooked to the skip button's onClick even though the button itself starts
        // hidden.
        EventDelegate.Add(mAuth.transform.Find("Btn_Skip").GetComponent<UIButton>().onClick, ClickSkip);
    }
    private void mAuthAllDelete()
    {
        // Each bundle is destroyed only when present and its field is then nulled, so calling this
        // twice destroys nothing twice.
        if (mAuth != null)
        {
            // These fields are cleared together with mAuth before its bundle is destroyed.
            mFront = null;
            mBack = null;
            mAuthFade = null;
            mNewSSRAuth = mNewSSRModel = null;
            AssetUtil.DestroyAssetBundle(mAuth);
            mAuth = null;
            mGachaAuth = null;
        }
        if (mCardRich != null)
        {
            AssetUtil.DestroyAssetBundle(mCardRich);
            mCardRich = null;
        }
        if (mMikoCardRich != null)
        {
            AssetUtil.DestroyAssetBundle(mMikoCardRich);
            mMikoCardRich = null;
        }
        // The four stages are hidden on every call, whether or not any bundle was loaded.
        mAuthStage.SetActive(false);
        mAuthMikoStage.SetActive(false);
        mNewSSRStage.SetActive(false);
        mNewSSRSky.SetActive(false);
    }
}
