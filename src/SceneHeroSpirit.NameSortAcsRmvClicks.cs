/*
 * Click handlers for a hero management scene, each gated on the current panel state and ending
 * with a sound effect. Deck edits go to the deck collection picked by mMode and indexed by the
 * DataManager current-deck values. Fields such as mRecommend, mChgLeader, mNameChg, mBossInfo and
 * mPvpStrat record which popup or edit is open, and the handlers return early when the state
 * doesn't match. Sort and filter handlers change DataManager.HeroSort and the hero filters, then
 * set mSortHero and zero mInfoNo so the list is rebuilt. Accessory removal moves mAcsRmvConfirm
 * from NONE to CONFIRM, then to USECONFIRM or BUYCONFIRM, and back to NONE after RESULT.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//================================================================================
/// <summary>
/// 英霊管理シーン.
/// </summary>
public partial class SceneHeroSpirit : AbstractScene
{
    //========== UIイベント登録系 ==========


    //--------------------------------
    // パーティ変更

    //--------
    void ClickAutoYes()
    {
        //--------
        if (mRecommend == 0)
            return;

        //--------
        mRecommend = 0;

        //--------
        if (mMode == MODE.MULTI)
        {
            // Multi decks are indexed first by job, then by multi slot.
            UserDeckMulti dck = mDeckMulti[DataManager.CurrentDeckJob][DataManager.CurrentDeckMulti];

            //--------
            dck.leaderIndex = 0;

            //--------
            foreach (recommendInfo info in mRecommendList)
            {
                // The recommendation object name holds a 1-based slot in its first three
                // characters and the id from index 4 on, with index 3 skipped; "003_517" gives i =
                // 2 and id = 517.
                int i = int.Parse(info.obj.name.Substring(0, 3)) - 1;
                int id = int.Parse(info.obj.name.Substring(4));

                // Slots 0 and 1 are heroes and slots 2 and 3 go to mediumId at i - 2, so i = 3
                // writes mediumId[1]. Higher slots are ignored in this mode.
                if (i < 2)
                    dck.charaId[i] = id;
                else if (i < 4)
                    dck.mediumId[i - 2] = id;
            }
        }
        else if (mMode == MODE.PARTY)
        {
            // Single decks take the whole slot number as a charaId index, with no medium split.
            UserDeck dck = mDeckSingle[DataManager.CurrentDeck];

            //--------
            dck.leaderIndex = 0;

            //--------
            foreach (recommendInfo info in mRecommendList)
            {
                int i = int.Parse(info.obj.name.Substring(0, 3)) - 1;
                dck.charaId[i] = int.Parse(info.obj.name.Substring(4));
            }

            // Party and relics decks also reset their tactical form after the auto fill; the multi
            // and PvP branches leave theirs alone.
            dck.tacticalForm = 0;
        }
        else if (mMode == MODE.RELICS)
        {
            UserDeck dck = mDeckRelics[DataManager.CurrentDeckRelics];

            //--------
            dck.leaderIndex = 0;

            //--------
            foreach (recommendInfo info in mRecommendList)
            {
                int i = int.Parse(info.obj.name.Substring(0, 3)) - 1;
                dck.charaId[i] = int.Parse(info.obj.name.Substring(4));
            }

            dck.tacticalForm = 0;
        }
        else if (mMode == MODE.PVPPARTY)
        {
            UserDeckPvp dck = mDeckPvp[DataManager.CurrentDeckPvp];

            //--------
            dck.leaderIndex         = 0;
            // PvP decks also reset the soul arts holder to the first slot, because the lineup may
            // have changed.
            dck.soulartsCharaIndex  = 0;

            
            //--------
            foreach (recommendInfo info in mRecommendList)
            {
                int i = int.Parse(info.obj.name.Substring(0, 3)) - 1;
                dck.charaId[i] = int.Parse(info.obj.name.Substring(4));
            }
        }

        //--------
        SoundManager.Play("srb_se_decide");
    }

    //--------
    void ClickAutoNo()
    {
        // With no recommendation pending this does nothing, so the cancel sound plays once per
        // prompt.
        if (mRecommend != 0)
        {
            mRecommend = 0;
            SoundManager.Play("srb_se_cancel");
        }
    }

    //--------
    void ClickLeader()
    {
        // A negative mChgLeader means no leader change is in progress. The first click loads the
        // deck's current leader index and the second click commits it.
        if (mChgLeader < 0)
        {
            if (btnOK1() == false || btnOK2() == false)
                return;

            //----
            if (mMode == MODE.MULTI)
                mChgLeader = mDeckMulti[DataManager.CurrentDeckJob][DataManager.CurrentDeckMulti].leaderIndex;
            else if (mMode == MODE.PARTY)
                mChgLeader = mDeckSingle[DataManager.CurrentDeck].leaderIndex;
            else if (mMode == MODE.RELICS)
                mChgLeader = mDeckRelics[DataManager.CurrentDeckRelics].leaderIndex;
            else if (mMode == MODE.TOWER)
                mChgLeader = mDeckTower[DataManager.CurrentDeckTower].leaderIndex;
            else if (mMode == MODE.PVPPARTY)
                mChgLeader = mDeckPvp[DataManager.CurrentDeckPvp].leaderIndex;

            //----
            if (mChgLeader >= 0)
                SoundManager.Play("srb_se_click");
        }
        else
        {
            // Commits whatever index mChgLeader holds at the second click. TOWER is handled here,
            // unlike in ClickAutoYes.
            if (mMode == MODE.MULTI)
                mDeckMulti[DataManager.CurrentDeckJob][DataManager.CurrentDeckMulti].leaderIndex = mChgLeader;
            else if (mMode == MODE.PARTY)
                mDeckSingle[DataManager.CurrentDeck].leaderIndex = mChgLeader;
            else if (mMode == MODE.RELICS)
                mDeckRelics[DataManager.CurrentDeckRelics].leaderIndex = mChgLeader;
            else if (mMode == MODE.TOWER)
                mDeckTower[DataManager.CurrentDeckTower].leaderIndex = mChgLeader;
            else if (mMode == MODE.PVPPARTY)
                mDeckPvp[DataManager.CurrentDeckPvp].leaderIndex = mChgLeader;

            //----
            mChgLeader = -1;
            // Resetting mChgLeader to -1 first puts the next click back into the start-change
            // path.
            SoundManager.Play("srb_se_decide");
        }
    }

    //--------
    void ClickNameChg()
    {
        // The rename, boss info and PvP strategy popups exclude one another, so nothing opens
        // while any of them is open.
        if (btnOK1() == false || btnOK2() == false)
            return;

        //--------
        if (mBossInfo >= 0 || string.IsNullOrEmpty(mNameChg) == false || mPvpStrat > 0)
            return;

        //--------
        if (mMode == MODE.RELICS)
        {
            // DayOfWeek runs from Sunday = 0 to Saturday = 6. mBossInfo keeps that raw value for
            // setBossInfo to match against.
            mBossInfo = (int)TimeManager.Now.DayOfWeek;

            //--------
            int weekInfoIndex = mBossInfo;
            // Tabs are numbered 1 to 7 with Sunday last, so Sunday (0) maps to tab 7 and Monday
            // (1) stays 1.
            if (weekInfoIndex <= 0)
                weekInfoIndex = 7;

            foreach (NGUIToggle tab in mTabBossInfo)
            {
                // The tab number is parsed from the name starting at index 6.
                bool isActive = int.Parse(tab.name.Substring(6)) == weekInfoIndex;
                tab.set(isActive);
                if (isActive)
                {
                    // Moves the "today" marker sideways under the active tab and keeps its y and
                    // z.
                    Transform mark = ProjectUtil.findObj(mWinBossInfo.transform, "mark_today");
                    Vector3 v = mark.localPosition;
                    v.x = tab.transform.localPosition.x;
                    mark.localPosition = v;
                }
            }

            //--------
            setBossInfo();
        }
        else if (mMode == MODE.PARTY)
        {
            // An unnamed deck gets its 1-based number as the default text, so CurrentDeck 2 gives
            // "3".
            mNameChg = mDeckSingle[DataManager.CurrentDeck].name;
            if (string.IsNullOrEmpty(mNameChg))
                mNameChg = (DataManager.CurrentDeck + 1).ToString();
        }
        else if (mMode == MODE.TOWER)
        {
            mNameChg = mDeckTower[DataManager.CurrentDeckTower].name;
            if (string.IsNullOrEmpty(mNameChg))
                mNameChg = (DataManager.CurrentDeckTower + 1).ToString();
        }
        else if (mMode == MODE.MULTI)
        {
            mNameChg = mDeckMulti[DataManager.CurrentDeckJob][DataManager.CurrentDeckMulti].name;
            if (string.IsNullOrEmpty(mNameChg))
                mNameChg = (DataManager.CurrentDeckMulti + 1).ToString();
        }
        else if (mMode == MODE.PVPPARTY)
        {
            // Setting mPvpStrat marks the strategy popup as open. mNameChg stays null or empty
            // here and in RELICS, which the guard above ensures.
            mPvpStrat = 1;

            //--------
            UserDeckPvp     dkc = mDeckPvp[DataManager.CurrentDeckPvp];

            // The deck's soul arts settings are copied into scene fields before setPvpStrat runs,
            // so it sees the current deck's values.
            mPvpStratHero       = dkc.soulartsCharaIndex;
            mPvpStratHeroCnd    = dkc.charaSoulartsCond;
            mPvpStratHeroPrm    = dkc.charaSoulartsParam;
            mPvpStratMikoCnd    = dkc.mediumSoulartsCond;
            mPvpStratMikoPrm    = dkc.mediumSoulartsParam;

            setPvpStrat();

            //--------
            Transform   tmp = ProjectUtil.findObj(mScnPvpStrat.transform, "HeroSetting");

            // The hero panel shows the character in the slot chosen as the soul arts holder.
            setPvpHeroSoul(ProjectUtil.findObj(tmp, "SkillInfo"), dkc.charaId[mPvpStratHero]);

            //--------
            tmp = ProjectUtil.findObj(ProjectUtil.findObj(mScnPvpStrat.transform, "MikoSetting"), "SkillInfo");

            // Mediums are looked up by their PvP db id. The panel is hidden if the entry has no
            // user, no data or no PvP soul arts.
            pvpInfo         mki = mPvpList[dkc.userPvpMediumDbid];
            CharBaseData.SoulArtsData  soulArts = (mki.user == null || mki.data == null) ? null : mki.data.pvpSoulArts;

            if (soulArts == null)
                tmp.gameObject.SetActive(false);
            else
            {
                tmp.gameObject.SetActive(true);
                // The skill object is created only to read its SoulArtsParameter components, and
                // it is destroyed once the labels are filled.
                GameObject  act = CharBattleUtil.GetSkill(soulArts.actionObjectName);
                SoulArtsParameter[] prm = act == null ? null : act.GetComponents<SoulArtsParameter>();

                ProjectUtil.GetComponentFromObj<UILabel>(tmp, "txt_soularts").text          = soulArts.actionName;
                ProjectUtil.GetComponentFromObj<UILabel>(tmp, "txt_soularts_info").text     = SceneHeroInfo.soulartsSklMsg(soulArts.actionText, prm, mki.user.soulArtsLevel, true);
                // Shows "-" when the skill has no parameters. Otherwise the level is padded to two
                // characters, so 5 becomes " 5".
                ProjectUtil.GetComponentFromObj<UILabel>(tmp, "num_lv").text                = prm == null || prm.Length <= 0 ? "-" : mki.user.soulArtsLevel.ToString().PadLeft(2);
                // A negative cost is shown as "ALL" rather than a number.
                ProjectUtil.GetComponentFromObj<UILabel>(tmp, "num_cost").text              = prm == null || prm.Length <= 0 ? "-" : soulArts.cost < 0 ? "ALL" : soulArts.cost.ToString().PadLeft(2);

                UISprite    mrk = ProjectUtil.GetComponentFromObj<UISprite>(tmp, "mark_type");
                UISprite    ico = ProjectUtil.GetComponentFromObj<UISprite>(tmp, "icon_skill");

                if (prm == null || prm.Length <= 0)
                {
                    // With no parameters, both sprites are cleared to null.
                    mrk.spriteName = null;
                    ico.spriteName = null;
                }
                else
                {
                    // Keeps the last non-empty type name but stops at the first one containing
                    // "atack". For types "", "heal", "xatack", "buff" the result is "xatack".
                    mrk.spriteName = string.Empty;
                    for (int a = 0; a < prm.Length; a++)
                    {
                        string  t = prm[a].GetSkillTypeName();

                        if (string.IsNullOrEmpty(t))
                            continue;

                        mrk.spriteName = t;
                        if (mrk.spriteName.Contains("atack"))
                            break;
                    }

                    // Only the last five characters are kept after the icon prefix, so
                    // "skill_atack" becomes "icon_skillkind_atack". Shorter names, including
                    // empty, are left as they are.
                    if (mrk.spriteName.Length >= 5)
                        mrk.spriteName = "icon_skillkind_" + mrk.spriteName.Substring(mrk.spriteName.Length - 5);

                    // The skill icon always comes from the first parameter, whatever type was
                    // chosen above.
                    ico.spriteName = prm[0].GetSkillIconName();
                }

                //----
                if (act != null)
                    GameObject.Destroy(act);
            }
        }

        mInpNameChg.value = mNameChg;
        SoundManager.Play("srb_se_click");
    }

    //----
    void setPvpHeroSoul(Transform tmp, int id)
    {
        // Fills a soul arts panel for a hero from mHeroList, the same way as the medium panel in
        // ClickNameChg. The level is read from the hero's own user data.
        heroInfo    hro = mHeroList[id];
        CharBaseData.SoulArtsData  soulArts = (hro.data == null) ? null : hro.data.soulArts;

        if (soulArts == null)
            tmp.gameObject.SetActive(false);
        else
        {
            tmp.gameObject.SetActive(true);
            GameObject  act = CharBattleUtil.GetSkill(soulArts.actionObjectName);
            SoulArtsParameter[] prm = act == null ? null : act.GetComponents<SoulArtsParameter>();

            ProjectUtil.GetComponentFromObj<UILabel>(tmp, "txt_soularts").text          = soulArts.actionName;
            ProjectUtil.GetComponentFromObj<UILabel>(tmp, "txt_soularts_info").text     = SceneHeroInfo.soulartsSklMsg(soulArts.actionText, prm, hro.data.userData.soulArtsLevel, true);
            ProjectUtil.GetComponentFromObj<UILabel>(tmp, "num_lv").text                = prm == null || prm.Length <= 0 ? "-" : hro.data.userData.soulArtsLevel.ToString().PadLeft(2);
            ProjectUtil.GetComponentFromObj<UILabel>(tmp, "num_cost").text              = prm == null || prm.Length <= 0 ? "-" : soulArts.cost < 0 ? "ALL" : soulArts.cost.ToString().PadLeft(2);

            UISprite    mrk = ProjectUtil.GetComponentFromObj<UISprite>(tmp, "mark_type");
            UISprite    ico = ProjectUtil.GetComponentFromObj<UISprite>(tmp, "icon_skill");

            if (prm == null || prm.Length <= 0)
            {
                mrk.spriteName = null;
                ico.spriteName = null;
            }
            else
            {
                mrk.spriteName = string.Empty;
                for (int a = 0; a < prm.Length; a++)
                {
                    string t = prm[a].GetSkillTypeName();

                    if (string.IsNullOrEmpty(t))
                        continue;

                    mrk.spriteName = t;
                    if (mrk.spriteName.Contains("atack"))
                        break;
                }

                if (mrk.spriteName.Length >= 5)
                    mrk.spriteName = "icon_skillkind_" + mrk.spriteName.Substring(mrk.spriteName.Length - 5);

                ico.spriteName = prm[0].GetSkillIconName();
            }

            //----
            if (act != null)
                GameObject.Destroy(act);
        }
    }

    //--------
    void ClickNameChgYes()
    {
        // Works only while the rename popup is open, which a non-empty mNameChg marks.
        if (string.IsNullOrEmpty(mNameChg) == false)
        {
            // An empty input falls back to the name shown when the popup opened, so a deck is
            // never left nameless.
            if (string.IsNullOrEmpty(mInpNameChg.value))
                mInpNameChg.value = mNameChg;

            if (mMode == MODE.PARTY)
            {
                UserDeck dck = mDeckSingle[DataManager.CurrentDeck];

                // The deck and the party name label both get the full name.
                dck.name = mLblPartyName.text = mInpNameChg.value;

                // Tab buttons show at most three characters: "Alpha" becomes "Alp" and "AB" stays
                // "AB".
                int a = dck.name.Length;
                if (a > 3)
                    a = 3;

                mTabBtnName[DataManager.CurrentDeck].text = dck.name.Substring(0, a);
            }
            else if (mMode == MODE.TOWER)
            {
                UserDeck        dck = mDeckTower[DataManager.CurrentDeckTower];

                dck.name    = mLblPartyName.text = mInpNameChg.value;

                int a = dck.name.Length;
                if (a > 3)
                    a = 3;

                mTabBtnName[DataManager.CurrentDeckTower].text = dck.name.Substring(0, a);
            }
            else if (mMode == MODE.MULTI)
            {
                UserDeckMulti dck = mDeckMulti[DataManager.CurrentDeckJob][DataManager.CurrentDeckMulti];

                dck.name = mLblPartyName.text = mInpNameChg.value;

                int a = dck.name.Length;
                if (a > 3)
                    a = 3;

                // Multi decks use their own tab label array, indexed by the multi slot.
                mTabBtnNameMulti[DataManager.CurrentDeckMulti].text = dck.name.Substring(0, a);
            }

            //--------
            mNameChg = null;
            SoundManager.Play("srb_se_decide");
        }
    }

    //--------
    void ClickNameChgNo()
    {
        // Cancel puts the original name back in the input, then closes by clearing mNameChg.
        if (string.IsNullOrEmpty(mNameChg) == false)
        {
            mInpNameChg.value = mNameChg;
            mNameChg = null;
            SoundManager.Play("srb_se_cancel");
        }
    }

    //--------
    void ClickBossInfoClose()
    {
        // A negative mBossInfo means the boss info window is closed.
        if (mBossInfo >= 0)
        {
            mBossInfo = -1;
            SoundManager.Play("srb_se_click");
        }
    }

    //--------
    void ClickTabBossInfo(NGUIToggle tgl)
    {
        if (mBossInfo < 0)
            return;

        //----
        int weekInfoIndex = int.Parse(tgl.name.Substring(6));
        // Reverses the mapping used when the window opens: tab 7 becomes DayOfWeek Sunday (0).
        if (weekInfoIndex >= 7)
            weekInfoIndex = 0;

        // Clicking the tab already shown does nothing and plays no sound.
        if (mBossInfo == weekInfoIndex)
            return;

        mBossInfo = weekInfoIndex;

        foreach (NGUIToggle tab in mTabBossInfo)
            tab.set(tab == tgl);

        //--------
        setBossInfo();
        SoundManager.Play("srb_se_click");
    }

    //--------
    void setBossInfo()
    {
        // Finds the week entry whose day matches mBossInfo, then the chapter with that id in quest
        // list 6. If either is missing, info stays null and the labels are blanked.
        ChapterData info = null;
        QuestProve prove = DataManager.GetAllQuestData().questProve;
        if (prove != null && prove.IsEnableData())
        {
            QuestProve.InfoByWeek data = prove.GetInfoByWeekList().Find(item => (int)item.dayOfWeek == mBossInfo);
            if (data != null)
                info = DataManager.GetAllQuestData().allQuestList[6].Find(item => item.chapterId == data.chapterId);
        }

        //----
        mBossInfoName = null;

        string name = string.Empty;
        if (info != null)
        {
            // The boss is taken as the first enemy of the chapter's first quest.
            int id = info.questList[0].enemyIdList[0];
            CharBaseData cha = ItemUtil.GetItemModel(id) as CharBaseData;
            if (cha != null)
                name = cha.charName;

            // The image name is the enemy id padded to four digits, so 37 gives
            // "card_questinfo_0037". It stays null when no chapter is found.
            mBossInfoName = "card_questinfo_" + id.ToString("D4");
        }

        //--------
        ProjectUtil.GetComponentFromObj<UILabel>(mWinBossInfo.transform, "txt_bossname").text = name;
        ProjectUtil.GetComponentFromObj<UILabel>(mWinBossInfo.transform, "txt_bossinfo").text = (info == null) ? string.Empty : info.flavorText;

        //--------
        CharUtil.setTex(mTexBossInfo, null, null, null);
    }

    //--------
    void ClickSort()
    {
        // Opening the sort panel closes the filter option panel. Both are blocked while an
        // accessory removal popup is open.
        if (btnOK1() && mAcsRmvConfirm == ACCERMV.NONE)
        {
            mSort = !mSort;
            mFilterOpt = false;
            SoundManager.Play("srb_se_click");
        }
    }
    void ClickAcsRmv()
    {
        // The condition is true only when both btnOK1 and btnOK2 pass.
        if (btnOK1() && btnOK2())
        {
            // Leaving removal mode discards the selection. Every toggle resets the cost filter and
            // sort/filter panels and forces a list rebuild.
            mAcsRmv = !mAcsRmv;
            if (mAcsRmv == false)
                mAcsRmvLst = new Dictionary<int, List<int>>();

            mAcsRmvFilter   = false;
            mSortHero       = true;
            mInfoNo         = 0;
            mSort           = false;
            mFilterOpt      = false;

            SoundManager.Play("srb_se_click");
        }
    }
    void ClickSortFilterOpt()
    {
        if (btnOK1() && mAcsRmvConfirm == ACCERMV.NONE)
        {
            // The filter option and sort panels exclude each other.
            mFilterOpt = !mFilterOpt;
            mSort = false;
            SoundManager.Play("srb_se_click");
        }
    }
    void ClickSortFilter(NGUIToggle tgl)
    {
        if (btnOK1() == false || mAcsRmvConfirm != ACCERMV.NONE)
            return;
        
        //----
        bool active = !tgl.get();
        // The FILTER value is parsed from the toggle's object name starting at index 11.
        FILTER filter = (FILTER)Enum.Parse(typeof(FILTER), tgl.gameObject.name.Substring(11));
        long mask = filterMask(filter);

        // The mask bits are cleared first and set again only when the toggle turns on. With mask 4
        // turning off, bit 2 is cleared and other bits are kept.
        DataManager.HeroFilter = DataManager.HeroFilter & ~mask;
        if (active)
            DataManager.HeroFilter |= mask;

        mSortHero = true;
        mInfoNo = 0;
        tgl.set(active);
        SoundManager.Play("srb_se_click");
    }
    void ClickSortFilter2(NGUIToggle tgl)
    {
        if (btnOK1() == false || mAcsRmvConfirm != ACCERMV.NONE)
            return;
        
        //----
        bool active = !tgl.get();
        FILTER2 filter = (FILTER2)Enum.Parse(typeof(FILTER2), tgl.gameObject.name.Substring(11));
        int mask = filterMask2(filter);

        // Same clear-then-set for the second filter word, which uses an int mask.
        DataManager.HeroFilter2 = DataManager.HeroFilter2 & ~mask;
        if (active)
            DataManager.HeroFilter2 |= mask;

        mSortHero = true;
        mInfoNo = 0;
        tgl.set(active);
        SoundManager.Play("srb_se_click");
    }
    void ClickSortFilterReset()
    {
        if (btnOK1() == false)
            return;

        //----
        DataManager.HeroFilter  = 0;
        // This reset clears the whole HeroFilter but leaves HeroFilter2 untouched.
        mSortHero               = true;
        mInfoNo                 = 0;
        SoundManager.Play("srb_se_cancel");
    }
    void ClickSortFilterOptReset()
    {
        if (btnOK1() == false)
            return;

        //----
        DataManager.HeroFilter &= ~filterMore();
        // Clears only the bits that filterMore returns and keeps the other HeroFilter bits.
        mSortHero               = true;
        mInfoNo                 = 0;

        SoundManager.Play("srb_se_cancel");
    }
    void ClickSortType(NGUIToggle tgl)
    {
        if (btnOK1() == false)
            return;

        //----
        if (tgl == null)
        {
            // A null toggle means restore from saved state. HeroSort keeps the type in its last
            // two digits, so 103 selects type 3, and it falls back to the attribute button when no
            // button matches.
            Transform sortType = ProjectUtil.findObj(mScnSort.transform, "Btn_sort_" + ((SORT_TYPE)(DataManager.HeroSort % 100)).ToString());
            if (sortType == null)
                sortType = ProjectUtil.findObj(mScnSort.transform, "Btn_sort_atr");
            
            tgl = sortType.GetComponent<NGUIToggle>();
            tgl.set(true);
        }
        
        //----
        try
        {
            // The type name follows the 9-character "Btn_sort_" prefix, and the hundreds digit for
            // direction is kept. A parse failure leaves HeroSort as it was.
            int             sno = (int)Enum.Parse(typeof(SORT_TYPE), tgl.transform.name.Substring(9));
            int             dno = DataManager.HeroSort / 100;

            DataManager.HeroSort = (dno * 100) + sno;
        }
        catch
        {
        }
        
        //----
        UILabel     lbl = ProjectUtil.findComponent<UILabel>(tgl.transform);

        // The same caption goes to both sort labels.
        if (lbl != null)
            mLblSortNorm.text = mLblSortAcce.text = lbl.text;
        
        //----
        mSortHero  = true;
        mInfoNo    = 0;

        // Turns off every other "Btn_sort" toggle so only one sort type looks selected. Direction
        // buttons are left alone.
        foreach (Transform child in mScnSort.transform)
        {
            if (child.name.IndexOf("Btn_sort") != 0)
                continue;

            //--------
            NGUIToggle  tog = child.GetComponent<NGUIToggle>();

            if (tog != null && tog != tgl)
                tog.set(false);
        }

        // The click sound plays only if the toggle wasn't already on.
        if (tgl.get() == false)
        {
            tgl.set(true);
            SoundManager.Play("srb_se_click");
        }
    }
    void ClickSortDir(NGUIToggle tgl)
    {
        if (btnOK1() == false)
            return;

        //----
        if (tgl == null)
        {
            // Direction is the hundreds part of HeroSort, so 103 gives direction 1. The button
            // falls back to "Btn_down" when none matches.
            Transform sortType = ProjectUtil.findObj(mScnSort.transform, "Btn_" + ((SORT_DIR)(DataManager.HeroSort / 100)).ToString());
            if (sortType == null)
                sortType = ProjectUtil.findObj(mScnSort.transform, "Btn_down");
            
            tgl = sortType.GetComponent<NGUIToggle>();
            tgl.set(true);
        }

        //----
        try
        {
            int             sno = DataManager.HeroSort % 100;
            // The direction name follows the 4-character "Btn_" prefix, and the type digits are
            // kept.
            int             dno = (int)Enum.Parse(typeof(SORT_DIR), tgl.transform.name.Substring(4));

            DataManager.HeroSort = (dno * 100) + sno;
        }
        catch
        {
        }
        
        //----
        mTrsSortNorm.localScale = mTrsSortAcce.localScale = new Vector3(1.0f, (DataManager.HeroSort / 100) == 0 ? 1 : -1, 1.0f);
        
        // The arrow graphics are flipped vertically when the direction is non-zero.
        mSortHero  = true; mInfoNo    = 0;

        // Turns off every child that is not a "Btn_sort" button, so only one direction stays
        // selected.
        foreach (Transform child in mScnSort.transform)
        {
            if (child.name.IndexOf("Btn_sort") == 0)
                continue;

            //--------
            NGUIToggle  tog = child.GetComponent<NGUIToggle>();

            if (tog != null && tog != tgl)
                tog.set(false);
        }

        if (tgl.get() == false)
        {
            tgl.set(true);
            SoundManager.Play("srb_se_click");
        }
    }
    /// <summary>
    /// Rebuilds the selection from scratch. It picks every accessory slot whose cost entry is
    /// non-negative, and with the filter on only zero-cost slots.
    /// </summary>
    void ClickAcsRmvAllSelect()
    {
        if (btnOK1() == false || btnOK2() == false)
            return;

        //----
        mAcsRmvLst = new Dictionary<int, List<int>>();

        foreach (heroInfo hero in mHeroList.Values)
        {
            // Heroes whose pos is 1 or less are skipped and never selected.
            if (hero.pos <= 1)
                continue;

            if (mAcsRmvLst.ContainsKey(hero.data.id) == false)
                mAcsRmvLst.Add(hero.data.id, new List<int>());

            for (int i = 0; i < hero.acscst.Count; i++)
            {
                if (hero.acscst[i] < 0 || mAcsRmvLst[hero.data.id].Contains(i))
                    continue;

                if (mAcsRmvFilter && hero.acscst[i] != 0)
                    continue;

                mAcsRmvLst[hero.data.id].Add(i);
            }

            // Heroes with no selectable slot are removed, so an empty selection gives Count 0.
            // ClickAcsRmvDone depends on that count.
            if (mAcsRmvLst[hero.data.id].Count <= 0)
                mAcsRmvLst.Remove(hero.data.id);
        }

        SoundManager.Play("srb_se_click");
    }
    void ClickAcsRmvAllCancel()
    {
        if (btnOK1() == false || btnOK2() == false)
            return;

        mAcsRmvLst = new Dictionary<int, List<int>>();
        SoundManager.Play("srb_se_cancel");
    }
    void ClickAcsRmvAllFilter(NGUIToggle tgl)
    {
        if (btnOK1() == false || btnOK2() == false)
            return;

        // Changes the filter flag and refreshes the list. The current selection is not trimmed.
        mAcsRmvFilter = !mAcsRmvFilter;

        mSortHero   = true;
        mInfoNo     = 0;
        SoundManager.Play("srb_se_click");
    }
    void ClickAcsRmvDone()
    {
        if (btnOK1() == false || btnOK2() == false)
            return;

        // With nothing selected, pressing done leaves removal mode instead of asking for
        // confirmation.
        if (mAcsRmvLst.Count > 0)
        {
            mAcsRmvConfirm = ACCERMV.CONFIRM;
            mAcsRmvStone = false;
            SoundManager.Play("srb_se_decide");
        }
        else
        {
            mAcsRmv = false;

            mSortHero = true;
            mInfoNo = 0;
            SoundManager.Play("srb_se_click");
        }
    }
    void ClickAcsRmvClose()
    {
        if (btnOK1() == false)
            return;

        // Closing from RESULT also ends removal mode and clears the selection. Closing from
        // CONFIRM only returns to NONE, and other states are ignored.
        if (mAcsRmvConfirm == ACCERMV.RESULT)
        {
            mAcsRmv         = false;
            mAcsRmvFilter   = false;
            mAcsRmvLst      = new Dictionary<int, List<int>>();

            mSortHero       = true;
            mInfoNo = 0;
        }
        else if (mAcsRmvConfirm != ACCERMV.CONFIRM)
            return;

        mAcsRmvConfirm = ACCERMV.NONE;
        SoundManager.Play("srb_se_cancel");
    }
    void ClickAcsRmvOk()
    {
        if (btnOK1() == false || mAcsRmvConfirm != ACCERMV.CONFIRM)
            return;

        //----
        if (mAcsRmvStone && mAcsRmvOwn < mAcsRmvStn)
        {
            // When paying with stones and the owned amount is too low, the popup becomes a
            // purchase prompt.
            mAcsRmvConfirm = ACCERMV.BUYCONFIRM;
            CmnWindow.GetInstance().SetWindowContents(true, "確認", "英霊石が不足しています\n英霊石を購入しますか？", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
        }
        else
        {
            // Returns silently, with no sound, when the owned amount is below mAcsRmvCst.
            if (mAcsRmvOwn < mAcsRmvCst)
                return;

            //--------
            int value = mAcsRmvStone ? mAcsRmvStn : mAcsRmvCst;

            // A zero cost skips the item-use confirmation and sends the removal request directly.
            if (value > 0)
            {
                mAcsRmvConfirm = ACCERMV.USECONFIRM;
                CmnWindow.GetInstance().SetCmnWindowUseOpen(true, mAcsRmvItm, mAcsRmvOwn, value);
            }
            else
                reqRemoveAcce();
        }

        SoundManager.Play("srb_se_decide");
    }
    void ClickAcsRmvSwitch()
    {
        if (btnOK1() == false || mAcsRmvConfirm != ACCERMV.CONFIRM)
            return;

        // Switches the payment method, and makeRemoveCost then recalculates the displayed cost.
        mAcsRmvStone = !mAcsRmvStone;
        makeRemoveCost();

        SoundManager.Play("srb_se_click");
    }
    void ClickAcsRmvRslt()
    {
        if (btnOK1() == false || mAcsRmvConfirm != ACCERMV.RESULT)
            return;

        // Acknowledging the result resets removal mode, its filter, the selection and the popup
        // state together, and rebuilds the list.
        mAcsRmv = false;
        mAcsRmvFilter = false;
        mAcsRmvLst = new Dictionary<int, List<int>>();
        mAcsRmvConfirm = ACCERMV.NONE;

        mSortHero = true;
        mInfoNo = 0;
        SoundManager.Play("srb_se_click");
    }
}
