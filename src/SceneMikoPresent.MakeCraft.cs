/*
 * Builds the panels of a crafting flow on this scene: the cost and craft button, the list of rare
 * results with a detail pane, material sources by chapter and quest, a picker for extra items that
 * feeds a soul gauge, and the result cut-in with its repeat button. Each make method clears and
 * refills its own widgets from shared state: selection fields (mSelCraft...), the mCraftData
 * helper and user inventory from DataManager. Some steps pass data to later ones. makeCraftMat
 * fills mCraftChapter and mCraftQuest, which makeCraftChapter and makeCraftQuest filter.
 * makeCraftChoice names each bar by item id and then calls calcCraftSoul, which re-reads those
 * names and labels to total the soul points and draw the gauge.
 */
using System;
using System.Collections.Generic;
using AEAuth3;
using UnityEngine;

public partial class SceneMikoPresent : AbstractScene {
    /// <summary>
    /// Refreshes the currency icon, cost, before and after balances, shortage text and the craft
    /// button. It reads mCraftEnough, so the material check must already have set it. With
    /// mCraftStone the button stays enabled even when the balance is short; only the cost turns
    /// red, and num_after may go negative. Example: need 50 and hold 30 gives a red cost of 50 and
    /// an after value of -20.
    /// </summary>
    private void makeCraftOk() {
        string spr = mCraftStone ? "icon_eireiseki" : "icon_gold";
        ProjectUtil.GetComponentFromObj<UISprite>(mBtnCraft.transform, "img_icon").spriteName = spr;
        ProjectUtil.GetComponentFromObj<UISprite>(mWinCraftConfirm.transform, "img_item").spriteName = spr;
        int need = mCraftStone ? mCraftCostStone : mCraftCostGold;
        int now = mCraftStone ? DataManager.GetUserData().GetHeroStone() : DataManager.GetUserData().gold;
        mCraftCostEnough = now >= need;
        string cost = need.ToString();
        // The bracketed hex prefix is an NGUI colour tag, so only the stone cost is tinted when
        // the balance is too low.
        if (mCraftStone && !mCraftCostEnough) { cost = "[FF0000FF]" + cost; }
        ProjectUtil.GetComponentFromObj<UILabel>(mBtnCraft.transform, "item_number").text = cost;
        ProjectUtil.GetComponentFromObj<UILabel>(mWinCraftConfirm.transform, "num_befor").text = now.ToString();
        ProjectUtil.GetComponentFromObj<UILabel>(mWinCraftConfirm.transform, "num_after").text = (now - need).ToString();
        string info = string.Empty;
        // A material shortage takes priority over a currency shortage, so at most one message
        // shows.
        if (!mCraftEnough) {
            info = "素材アイテムが不足しています";
        } else if (!mCraftCostEnough) {
            info = (mCraftStone ? "英霊石" : "ゴールド") + "が不足しています";
        }
        ProjectUtil.GetComponentFromObj<UILabel>(mBtnCraft.transform, "txt_notenough").text = info;
        bool ok = (mCraftCostEnough || mCraftStone) && mCraftEnough;
        mBtnCraft.isEnabled = ok;
        ProjectUtil.GetComponentFromObj<UISprite>(mGuiCraft, "craft_yaji").color = ok ? ProjectUtil.GetColorFromInt(80, 204, 255, 255) : ProjectUtil.GetColorFromInt(255, 86, 86, 255);
    }

    /// <summary>
    /// Rebuilds the grid of rare results for the selected group mSelCraftAcs. It then selects the
    /// first id and fills the detail pane through makeCraftInfoAcs.
    /// </summary>
    private void makeCraftInfo() {
        var tmp_list = new List<Transform>();
        // Children are copied into a list before destruction so that the loop over the transform
        // does not change while destroying.
        foreach (Transform tmp_obj in mScrCraftInfo.transform) { tmp_list.Add(tmp_obj); }
        foreach (Transform tmp_obj in tmp_list) { ProjectUtil.destroyObj(tmp_obj.gameObject); }
        AccessoryGroup grp = mCraftData.GetAccessoryGroupByGroupId(mSelCraftAcs);
        List<int> acss = grp == null || grp.itemIdRare == null ? new List<int>() : grp.itemIdRare;
        Transform bar = null;
        int count = 0;
        // At most five ids are shown. An id whose model is not an ItemAccessory is skipped without
        // using a slot.
        for (int i = 0; i < 5 && i < acss.Count; i++) {
            int acs = acss[i];
            var acs_obj = ItemUtil.GetItemModel(acs) as ItemAccessory;
            if (acs_obj == null) { continue; }
            ItemData dat = DataManager.GetUserItem(acs);
            int num = dat == null ? 0 : dat.num;
            // Slots in a bar are named accseitem01, accseitem02 and so on. The first id always
            // creates a bar, because bar is null and the ternary does not increment count. When
            // the next numbered slot is missing, a new bar is made and count restarts at 1.
            // Example with three slots per bar and five ids: ids one to three fill bar one, and
            // ids four and five go to slots 01 and 02 of bar two.
            Transform grp_obj = bar == null ? null : ProjectUtil.findObj(bar, "accseitem0" + (++count).ToString());
            if (grp_obj == null) {
                bar = UnityEngine.Object.Instantiate(mBarCraftInfo).transform;
                bar.SetParent(mScrCraftInfo.transform, false);
                count = 1;
                grp_obj = ProjectUtil.findObj(bar, "accseitem0" + count.ToString());
            }
            grp_obj.gameObject.SetActive(true);
            grp_obj.name = acs_obj.GetItemId().ToString();
            ProjectUtil.GetComponentFromObj<UILabel>(grp_obj, "num_stack").text = num.ToString();
            Transform grp_img = ProjectUtil.findObj(grp_obj, "ItemIcon");
            ItemIcon.setItemIcon(grp_img, acs_obj);
            grp_img.gameObject.AddComponent<NGUIOnClick>().add(this.ClickAcsChoice);
        }
        // Hides the remaining numbered slots of the last bar, stopping at the first slot name that
        // is not found.
        while (bar != null) {
            Transform unactive = ProjectUtil.findObj(bar, "accseitem0" + (++count).ToString());
            if (unactive == null) { bar = null; break; } else {
                unactive.gameObject.SetActive(false);
            }
        }
        mScrCraftInfo.Reset();
        // An empty group leaves 0 selected, which makeCraftInfoAcs passes on as a null model.
        mSelCraftAcsStar = acss.Count > 0 ? acss[0] : 0;
        makeCraftInfoAcs();
    }
    /// <summary>
    /// Fills the left detail pane for mSelCraftAcsStar. A missing model gives a null description
    /// text.
    /// </summary>
    private void makeCraftInfoAcs() {
        Transform left = ProjectUtil.findObj(mWinCraftInfo.transform, "left");
        var model = ItemUtil.GetItemModel(mSelCraftAcsStar) as ItemAccessory;
        makeItemInfo(left, model);
        ItemIcon.setItemIcon(ProjectUtil.findObj(left, "ItemIcon"), model);
        ProjectUtil.GetComponentFromObj<UILabel>(left, "txt_itminfo").text = model == null ? null : model.GetItemInfo();
    }

    /// <summary>
    /// Shows the selected material with held/needed counts, then collects where it drops. Need is
    /// the count paired with the first matching id in the recipe's parallel id and count arrays; it
    /// is 0 when the recipe or id is absent.
    /// </summary>
    private void makeCraftMat() {
        Transform left = ProjectUtil.findObj(mWinCraftQuest.transform, "left");
        ItemModel model = ItemUtil.GetItemModel(mSelCraftMat);
        ProjectUtil.GetComponentFromObj<UILabel>(left, "txt_itenname").text = model == null ? null : model.GetItemName();
        ProjectUtil.GetComponentFromObj<UILabel>(left, "txt_itemexplanatory").text = model == null ? null : model.GetItemInfo();
        ItemIcon.setItemIcon(ProjectUtil.findObj(left, "ItemIcon"), model);
        ItemAcsRecipe recipe_dat = mCraftData.GetRecipeData(mCraftRecipeId);
        int need = 0;
        if (recipe_dat != null) {
            for (int i = 0; i < recipe_dat.materialItemIdList.Length; i++) {
                if (mSelCraftMat == recipe_dat.materialItemIdList[i]) { need = recipe_dat.materialItemNumList[i]; break; }
            }
        }
        ItemData dat = DataManager.GetUserItem(mSelCraftMat);
        int num = dat == null ? 0 : dat.num;
        ProjectUtil.GetComponentFromObj<UILabel>(left, "num_stack").text = num.ToString() + "/" + need.ToString();
        // Both lists are rebuilt from scratch. mCraftQuest holds matching quests across all
        // chapters, and a chapter is added once even when several of its quests drop the material.
        mCraftChapter = new List<ChapterData>();
        mCraftQuest = new List<QuestData>();
        var cats = new int[]{ (int)BsConstans.QUEST_CATEGORY.DUNGEON, (int)BsConstans.QUEST_CATEGORY.MULTI };
        foreach (var cat in cats) {
            // Only open chapters in the DUNGEON and MULTI categories, and open quests inside them,
            // are considered.
            foreach (var cpt_dat in DataManager.GetAllQuestData().allQuestList[cat]) {
                if (!cpt_dat.IsOpen()) { continue; }
                bool find = false;
                foreach (var quest_dat in cpt_dat.questList) {
                    if (!quest_dat.isOpen) { continue; }
                    if (quest_dat.itemIdList.Contains(mSelCraftMat)) { mCraftQuest.Add(quest_dat); find = true; }
                }
                if (find) { mCraftChapter.Add(cpt_dat); }
            }
        }
    }

    /// <summary>
    /// Lists the chapters of the current mode: MULTI when mSelCraftMulti is set, DUNGEON otherwise.
    /// Each bar shows the count of matching quests, and multi bars also show the remaining open
    /// time.
    /// </summary>
    private void makeCraftChapter() {
        mBtnCraftQuestRuins.set(!mSelCraftMulti);
        mBtnCraftQuestMulti.set(mSelCraftMulti);
        mLblCraftChapter.text = string.Empty;
        mScrCraftChapter.Clear();
        mScrCraftChapter.SetActive(false);
        mScrCraftChapter.RequestIndex = -1;
        mScrCraftChapter.CurrentIndex = 0;
        int requestIndex = -1;
        foreach (var cpt_dat in mCraftChapter) {
            if (mSelCraftMulti && (cpt_dat.category != BsConstans.QUEST_CATEGORY.MULTI)) { continue; }
            if (!mSelCraftMulti && (cpt_dat.category != BsConstans.QUEST_CATEGORY.DUNGEON)) { continue; }
            List<QuestData> quests = mCraftQuest.FindAll(item => item.chapter.chapterId == cpt_dat.chapterId);
            if (quests == null || quests.Count <= 0) { continue; }
            // requestIndex picks the bar to scroll to. It is the value of GetObjNum read just
            // before the matching bar is added, or 0 if nothing matches, and -1 when no bar is
            // built. A value of 0 can still be replaced by a later match, but a positive value is
            // final.
            if (requestIndex <= 0) {
                requestIndex = cpt_dat.chapterId == mSelCraftChapter ? mScrCraftChapter.GetObjNum() : 0;
            }
            Transform bar = UnityEngine.Object.Instantiate(mBarCraftChapter).transform;
            mScrCraftChapter.Add(bar.gameObject);
            bar.name = "C" + cpt_dat.chapterId.ToString();
            bar.GetComponent<NGUIOnClick>().add(ClickCraftChapter);
            ProjectUtil.GetComponentFromObj<UILabel>(bar, "txt_questname").text = cpt_dat.chapterName;
            ProjectUtil.GetComponentFromObj<UILabel>(bar, "num_badge").text = quests.Count.ToString();
            string when = string.Empty;
            if (mSelCraftMulti) {
                when = "あと";
                // multiOpenEndTime is read as a tick count. The largest non-zero unit is shown:
                // days clamped to 1..99, else hours, else minutes. Example: 2 days 5 hours shows
                // only the day count of 2.
                System.TimeSpan ts = new System.DateTime(cpt_dat.multiOpenEndTime) - TimeManager.Now;
                if (ts.Days > 0) {
                    when += Mathf.Clamp(ts.Days, 1, 99) + "日";
                } else if (ts.Hours > 0) {
                    when += ts.Hours + "時間";
                } else {
                    when += ts.Minutes + "分";
                }
            }
            ProjectUtil.GetComponentFromObj<UILabel>(bar, "txt_day").text = when;
        }
        var empty = ProjectUtil.GetComponentFromObj<UILabel>(mWinCraftQuest.transform, "txt_none");
        empty.text = "入手可能なクエストが\nオープンしていません。";
        if (!mSelCraftMulti) {
            empty.text += "\n\n\n【入手方法】";
            empty.text += "\nストーリーを進めて\n新しい遺跡を解放しましょう！";
            empty.text += "\n\n階層を進めるとさまざまな素材が\n入手可能になります！";
            empty.text += string.Empty;
            empty.text += string.Empty;
        }
        // The empty notice shows only when no bar was built (requestIndex still -1), and the
        // scroll shows otherwise.
        empty.gameObject.SetActive(requestIndex < 0);
        mScrCraftChapter.SetActive(requestIndex >= 0);
        mScrCraftChapter.SetPositionIndex(requestIndex);
        mScrCraftChapter.RequestIndex = requestIndex;
        mScrCraftChapter.CurrentIndex = 0;
        // Selections are cleared after use, so the remembered chapter is only honoured on this one
        // rebuild.
        mSelCraftChapter = 0;
        mSelCraftQuest = 0;
        ProjectUtil.GetComponentFromObj<UISprite>(mWinCraftQuest.transform, "base_color").color = mSelCraftMulti ? ProjectUtil.GetColorFromInt(80, 35, 0, 255) : ProjectUtil.GetColorFromInt(2, 80, 0, 255);
        ProjectUtil.GetComponentFromObj<UISprite>(mWinCraftQuest.transform, "textbase_color").color = mSelCraftMulti ? ProjectUtil.GetColorFromInt(255, 110, 0, 255) : ProjectUtil.GetColorFromInt(27, 230, 0, 255);
    }
    /// <summary>
    /// Reuses the chapter scroll to list the cached quests of mSelCraftChapter. It restores scroll
    /// position to mSelCraftQuest with the same requestIndex rule as makeCraftChapter. The txt_none
    /// text is not set here, so it keeps what makeCraftChapter wrote.
    /// </summary>
    private void makeCraftQuest() {
        ChapterData chapter = mCraftChapter.Find(item => item.chapterId == mSelCraftChapter);
        mLblCraftChapter.text = chapter == null ? string.Empty : chapter.chapterName;
        mScrCraftChapter.Clear();
        mScrCraftChapter.SetActive(false);
        mScrCraftChapter.RequestIndex = -1;
        mScrCraftChapter.CurrentIndex = 0;
        int requestIndex = -1;
        foreach (var quest_dat in mCraftQuest) {
            if (quest_dat.chapter.chapterId != mSelCraftChapter) { continue; }
            if (requestIndex <= 0) {
                requestIndex = quest_dat.questId == mSelCraftQuest ? mScrCraftChapter.GetObjNum() : 0;
            }
            Transform bar = UnityEngine.Object.Instantiate(mBarCraftQuest).transform;
            mScrCraftChapter.Add(bar.gameObject);
            bar.name = "Q" + quest_dat.questId.ToString();
            bar.GetComponent<NGUIOnClick>().add(ClickCraftQuest);
            ProjectUtil.GetComponentFromObj<UILabel>(bar, "txt_questname").text = quest_dat.questName;
            ProjectUtil.GetComponentFromObj<UILabel>(bar, "num_stamina").text = quest_dat.staminaConsume.ToString();
            ProjectUtil.GetComponentFromObj<UILabel>(bar, "num_difficult").text = quest_dat.difficulty.ToString();
            ProjectUtil.GetComponentFromObj<UILabel>(bar, "txt_stamina").text = mSelCraftMulti ? "スタミナ" : "探索ポイント";
            // Maps the quest attribute to a sprite suffix. Any attribute not listed keeps the
            // default "r".
            string atr = "r";
            if (quest_dat.questAttribute == BsConstans.QUEST_ATTRIBUTE.SOL) { atr = "r"; } else
            if (quest_dat.questAttribute == BsConstans.QUEST_ATTRIBUTE.SOL_TERA) { atr = "rg"; } else
            if (quest_dat.questAttribute == BsConstans.QUEST_ATTRIBUTE.TERA) { atr = "g"; } else
            if (quest_dat.questAttribute == BsConstans.QUEST_ATTRIBUTE.TERA_LUNA) { atr = "gb"; } else
            if (quest_dat.questAttribute == BsConstans.QUEST_ATTRIBUTE.LUNA) { atr = "b"; } else
            if (quest_dat.questAttribute == BsConstans.QUEST_ATTRIBUTE.LUNA_SOL) { atr = "br"; } else
            if (quest_dat.questAttribute == BsConstans.QUEST_ATTRIBUTE.ALL) { atr = "all"; }
            ProjectUtil.GetComponentFromObj<UISprite>(bar, "icon_atr").spriteName = "icon_atr_" + atr;
        }
        Transform empty = ProjectUtil.findObj(mWinCraftQuest.transform, "txt_none");
        empty.gameObject.SetActive(requestIndex < 0);
        mScrCraftChapter.SetActive(requestIndex >= 0);
        mScrCraftChapter.SetPositionIndex(requestIndex);
        mScrCraftChapter.RequestIndex = requestIndex;
        mScrCraftChapter.CurrentIndex = 0;
        mSelCraftQuest = 0;
    }
    /// <summary>
    /// Builds one bar per soul-param item the user holds, in reverse list order. Counts chosen
    /// earlier are restored from mLstCraftChoice, and the gauge is recomputed at the end.
    /// </summary>
    private void makeCraftChoice() {
        var tmp_list = new List<Transform>();
        mScrCraftChoice.Clear();
        foreach (Transform tmp_obj in tmp_list) { ProjectUtil.destroyObj(tmp_obj.gameObject); }
        List<CraftSoulParam> soulLimits = mCraftData.GetCraftSoulParamList(mCraftMikoId);
        for (int i = soulLimits.Count - 1; i >= 0; i--) {
            var prt_dat = soulLimits[i];
            ItemData item_dat = DataManager.GetUserItem(prt_dat.itemId);
            if (item_dat == null || item_dat.num <= 0) { continue; }
            ItemModel model = ItemUtil.GetItemModel(item_dat.itemId);
            if (model == null) { continue; }
            Transform bar = UnityEngine.Object.Instantiate(mBarCraftChoice).transform;
            mScrCraftChoice.Add(bar.gameObject);
            // The bar name is the item id as text; calcCraftSoul parses it back with int.Parse.
            bar.name = item_dat.itemId.ToString();
            ProjectUtil.GetComponentFromObj<UILabel>(bar, "num_item").text = item_dat.num.ToString();
            int use_now = 0;
            foreach (var prt in mLstCraftChoice) {
                if (prt.itemId == item_dat.itemId) { use_now = prt.num; break; }
            }
            var num_use = ProjectUtil.GetComponentFromObj<UILabel>(bar, "num_use");
            num_use.text = use_now.ToString();
            ProjectUtil.GetComponentFromObj<UILabel>(bar, "txt_itemname").text = model.GetItemName();
            ItemIcon.setItemIcon(ProjectUtil.findObj(bar, "icon_item"), model);
            // Each button is renamed to its action code. calcCraftSoul reads that name to pick the
            // step and later finds the buttons under the bar by these names.
            setCraftSoulBtn(ProjectUtil.GetComponentFromObj<UIButton>(bar, "btn_plus"), "p1", ClickCraftSoul);
            setCraftSoulBtn(ProjectUtil.GetComponentFromObj<UIButton>(bar, "btn_plus10"), "p10", ClickCraftSoul);
            setCraftSoulBtn(ProjectUtil.GetComponentFromObj<UIButton>(bar, "btn_max"), "max", ClickCraftSoul);
            setCraftSoulBtn(ProjectUtil.GetComponentFromObj<UIButton>(bar, "btn_minus"), "m1", ClickCraftSoul);
            setCraftSoulBtn(ProjectUtil.GetComponentFromObj<UIButton>(bar, "btn_minus10"), "m10", ClickCraftSoul);
            setCraftSoulBtn(ProjectUtil.GetComponentFromObj<UIButton>(bar, "btn_min"), "min", ClickCraftSoul);
        }
        mScrCraftChoice.CalcActiveObjNum();
        mScrCraftChoice.SetPositionIndex(0);
        var empty = ProjectUtil.findObj(mWinCraftChoice.transform, "txt_noitem");
        empty.gameObject.SetActive(mScrCraftChoice.GetObjNum() <= 0);
        calcCraftSoul();
    }

    /// <summary>
    /// The new name must be set for calcCraftSoul to work, since it both dispatches on it and looks
    /// the button up by it.
    /// </summary>
    private void setCraftSoulBtn(UIButton btn, string str, EventDelegate.Callback cb) {
        btn.name = str;
        EventDelegate.Add(btn.onClick, cb);
    }

    /// <summary>
    /// Recomputes the chosen counts and the soul total from the bar labels. When obj is a clicked
    /// button, its parent's parent is the bar and its step is applied first. With no obj, the
    /// current labels are used as they are and the gauge animation restarts.
    /// </summary>
    private void calcCraftSoul(Transform obj = null) {
        var lst = new List<ProtocolItemData>();
        int tgt_item_id = 0;
        int num = 0;
        if (obj != null && obj.parent != null && obj.parent.parent != null) {
            tgt_item_id = int.Parse(obj.parent.parent.name);
            // Labels are the only store of counts here, so non-numeric label text would make
            // int.Parse throw.
            num = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(obj.parent, "num_use").text);
            int all = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(obj.parent.parent, "num_item").text);
            if (obj.name == "p1") { num += 1; } else
            if (obj.name == "p10") { num += 10; } else
            if (obj.name == "max") { num = all; } else
            if (obj.name == "m1") { num -= 1; } else
            if (obj.name == "m10") { num -= 10; } else
            if (obj.name == "min") { num = 0; }
            // Example: 3 chosen out of 5 held, then "p10", gives 13, clamped to 5. "m10" on 3
            // gives -7, clamped to 0.
            num = Mathf.Clamp(num, 0, all);
        }
        for (int i = 0; i < mScrCraftChoice.GetObjNum(); i++) {
            Transform raw = mScrCraftChoice.GetObj(i).transform;
            int item_id = int.Parse(raw.name);
            // The clicked item is skipped here and added once afterwards with its new count. Items
            // at zero are left out of the list.
            if (item_id == tgt_item_id) { continue; }
            UILabel num_use = ProjectUtil.GetComponentFromObj<UILabel>(raw, "num_use");
            int num_now = int.Parse(num_use.text);
            if (num_now > 0) { lst.Add(new ProtocolItemData(item_id, num_now)); }
        }
        if (num > 0) { lst.Add(new ProtocolItemData(tgt_item_id, num)); }
        int soul = mCraftData.CalcCraftSoulPoint(mCraftRecipeId, lst);

        // Once the total reaches mCraftSoulLimit, the add buttons turn off for every bar. An
        // unused item whose param addSoul equals ADD_SOUL_MAX still stays addable.
        bool max = soul >= mCraftSoulLimit;
        List<CraftSoulParam> soulLimits = mCraftData.GetCraftSoulParamList(mCraftMikoId);
        for (int i = 0; i < mScrCraftChoice.GetObjNum(); i++) {
            Transform raw = mScrCraftChoice.GetObj(i).transform;
            int item_id = int.Parse(raw.name);
            int item_num = 0;
            foreach (var prt in lst) { if (prt.itemId == item_id) { item_num = prt.num; break; } }
            ProjectUtil.GetComponentFromObj<UILabel>(raw, "num_use").text = item_num.ToString();
            int hold = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(raw, "num_item").text);
            bool add = !max && (hold > item_num);
            if (soulLimits != null && item_num <= 0) {
                CraftSoulParam soulLimit = soulLimits.Find(item => item.itemId == item_id);
                if (soulLimit != null && soulLimit.addSoul == ItemCraftManager.ADD_SOUL_MAX) { add = true; }
            }
            bool sub = item_num > 0;
            ProjectUtil.GetComponentFromObj<UIButton>(raw, "p1").isEnabled = add;
            ProjectUtil.GetComponentFromObj<UIButton>(raw, "p10").isEnabled = add;
            ProjectUtil.GetComponentFromObj<UIButton>(raw, "max").isEnabled = add;
            ProjectUtil.GetComponentFromObj<UIButton>(raw, "m1").isEnabled = sub;
            ProjectUtil.GetComponentFromObj<UIButton>(raw, "m10").isEnabled = sub;
            ProjectUtil.GetComponentFromObj<UIButton>(raw, "min").isEnabled = sub;
        }

        makeCraftSoulGage(soul, mWinCraftChoice.transform, obj == null);
    }

    /// <summary>
    /// Draws the gauge for total cs. Below step2 the fill grows linearly to 0.3, from step2 to
    /// mCraftSoulLimit it grows from 0.3 to 1.0, and at or above the limit it is full. Example:
    /// step2 100, limit 300, cs 50 gives 0.15, and cs 200 gives 0.65.
    /// </summary>
    private void makeCraftSoulGage(int cs, Transform tmp, bool anm) {
        int step2 = mCraftData.GetGageEffectBorder()[0];
        int step3 = mCraftData.GetGageEffectBorder()[1];
        int step4 = mCraftData.GetGageEffectBorder()[2];
        tmp = ProjectUtil.findObj(tmp, "craft_gage_flame");
        UISprite gage = ProjectUtil.GetComponentFromObj<UISprite>(tmp, "craft_gage");
        float per = 1f;
        if (cs < mCraftSoulLimit) {
            if (cs < step2) {
                per = ((float)cs) / ((float)step2) * 0.3f;
            } else if (step2 < mCraftSoulLimit) {
                per = ((float)(cs - step2)) / ((float)(mCraftSoulLimit - step2)) * 0.7f + 0.3f;
            }
        }
        gage.fillAmount = per;
        // The bar is green below step3 and red from step3 upward.
        gage.color = cs < step3 ? ProjectUtil.GetColorFromInt(135, 255, 131, 255) : ProjectUtil.GetColorFromInt(255, 86, 86, 255);
        NGUIAEImage auth;
        SourceClip clip = null;
        auth = ProjectUtil.GetComponentFromObj<NGUIAEImage>(tmp, "StarAuth_txt");
        string se = string.Empty;
        // The star text clip and sound follow the highest border reached, with no clip below
        // step2.
        if (cs >= step4) { clip = mClipCraftGageS4; se = "srb_se_miko_star_four"; } else
        if (cs >= step3) { clip = mClipCraftGageS3; se = "srb_se_miko_star_three"; } else
        if (cs >= step2) { clip = mClipCraftGageS2; se = "srb_se_miko_star_two"; }
        // Clips restart and the sound plays only on a forced refresh or when the tier changes, so
        // repeated clicks within one tier stay silent.
        if (anm || auth.sourceClip != clip) {
            auth.gameObject.SetActive(clip != null);
            auth.sourceClip = clip;
            auth.autoPlay = true;
            auth.playLoop = true;
            auth.playInTime = 0;
            auth.playOutTime = auth.duration;
            auth.playTime = 0;
            if (!string.IsNullOrEmpty(se)) { SoundManager.Play(se); }
        }
        auth = ProjectUtil.GetComponentFromObj<NGUIAEImage>(tmp, "StarAuth_eff");
        // The effect layer is empty below step3, uses the max clip from step3 and the over clip
        // from step4.
        if (cs >= step4) { clip = mClipCraftGageOver; } else
        if (cs >= step3) { clip = mClipCraftGageMax; } else
        { clip = null; }
        if (anm || auth.sourceClip != clip) {
            auth.gameObject.SetActive(clip != null);
            auth.sourceClip = clip;
            auth.autoPlay = true;
            auth.playLoop = true;
            auth.playInTime = 0;
            auth.playOutTime = auth.duration;
            auth.playTime = 0;
        }
        mImgCraftChoice.face = GetMikoCraftFace(mCraftMikoId, cs < step2 ? FACE.NORMAL : FACE.FINE, 0);
    }

    /// <summary>
    /// Raises playInTime to 1 once playTime passes 1.5. The playInTime &lt; 0.5 test limits this to
    /// once after each restart, because makeCraftSoulGage resets playInTime to 0. For the effect
    /// layer this applies only to the max clip.
    /// </summary>
    private void updateCraftSoulGage(Transform tmp) {
        tmp = ProjectUtil.findObj(tmp, "craft_gage_flame");
        NGUIAEImage auth;
        auth = ProjectUtil.GetComponentFromObj<NGUIAEImage>(tmp, "StarAuth_txt");
        if (auth.sourceClip != null && auth.playInTime < 0.5f && auth.playTime > 1.5f) {
            auth.playInTime = 1f;
        }
        auth = ProjectUtil.GetComponentFromObj<NGUIAEImage>(tmp, "StarAuth_eff");
        if (auth.sourceClip == mClipCraftGageMax && auth.playInTime < 0.5f && auth.playTime > 1.5f) {
            auth.playInTime = 1f;
        }
    }

    /// <summary>
    /// Sets up the result animation from the star rarity of the crafted accessory. Rarity 2 and 3
    /// swap the back clip and sound. Rarity 4 and 5 also add a front clip. Any other value, or a
    /// missing model, keeps the rarity 1 clip and sound. Every layer is prepared inactive, apart
    /// from the cut-in, which is shown only when its clip is set.
    /// </summary>
    private void makeCraftResult() {
        var aobj = ItemUtil.GetItemModel(mCraftData.GetActionResultAccessoryId()) as ItemAccessory;
        SourceClip clipFront = null;
        SourceClip clipBack = mClipCraftRsltR1;
        mAuthSE = "srb_se_miko_craft_up_one";
        if (aobj != null) {
            if (aobj.starRare == 2) { clipBack = mClipCraftRsltR2; mAuthSE = "srb_se_miko_craft_up_two"; } else
            if (aobj.starRare == 3) { clipBack = mClipCraftRsltR3; mAuthSE = "srb_se_miko_craft_up_three"; } else
            if (aobj.starRare == 4) { clipFront = mClipCraftRsltFrontSR; clipBack = mClipCraftRsltBackSR; mAuthSE = "srb_se_miko_craft_up_four"; } else
            if (aobj.starRare == 5) { clipFront = mClipCraftRsltFrontSSR; clipBack = mClipCraftRsltBackSSR; mAuthSE = "srb_se_miko_craft_up_five"; }
        }
        mAnmCraftRsltFront.sourceClip = clipFront;
        mAnmCraftRsltFront.playInTime = 0;
        mAnmCraftRsltFront.playOutTime = mAnmCraftRsltFront.duration;
        mAnmCraftRsltFront.playTime = 0;
        mAnmCraftRsltFront.gameObject.SetActive(false);
        mAnmCraftRsltBack.sourceClip = clipBack;
        mAnmCraftRsltBack.playLoop = false;
        mAnmCraftRsltBack.playInTime = 0;
        mAnmCraftRsltBack.playOutTime = mAnmCraftRsltBack.duration;
        mAnmCraftRsltBack.playTime = 0;
        mAnmCraftRsltBack.gameObject.SetActive(false);
        foreach (Transform obi in mGuiCraftRsltBase) { obi.gameObject.SetActive(false); }
        mGuiCraftRsltBase.gameObject.SetActive(false);
        // The cut-in clip, its texture bundle and its sound are used only when mAuth3D is at least
        // 4.
        mAnmCraftRsltCutin.sourceClip = mAuth3D >= 4 ? mClipCraftRsltCutin : null;
        mAnmCraftRsltCutin.playInTime = 0;
        mAnmCraftRsltCutin.playOutTime = mAnmCraftRsltCutin.duration;
        mAnmCraftRsltCutin.playTime = 0;
        mAnmCraftRsltCutin.gameObject.SetActive(mAnmCraftRsltCutin.sourceClip != null);
        mImgCraftRsltCharIn.id = mCraftMikoId;
        mImgCraftRsltCharIn.face = GetMikoCraftFace(mCraftMikoId, FACE.CUTIN, 0);
        mImgCraftRsltChar.id = mCraftMikoId;
        mImgCraftRsltChar.face = GetMikoCraftFace(mCraftMikoId, FACE.RESULT, aobj == null ? 0 : aobj.starRare);
        mTexCraftRsltCutin.mainTexture = null;
        mNamCraftRsltCutin = mAnmCraftRsltCutin.sourceClip == null ? null : GetMikoCraftObi(mCraftMikoId);
        if (!string.IsNullOrEmpty(mNamCraftRsltCutin)) {
            AssetUtil.LoadAssetBundle("Textures/MikoCraft/mikocraft_cutin/" + mNamCraftRsltCutin, this.GetType());
        }
        ItemIcon.setItemIcon(ProjectUtil.findObj(mAnmCraftRsltBack.transform, "img_itemicon_front"), aobj);
        ItemIcon.setItemIcon(ProjectUtil.findObj(mAnmCraftRsltBack.transform, "img_itemicon_back"), aobj);
        makeItemInfo(ProjectUtil.findObj(mGuiCraftRslt.transform, "ItemInfoWindow"), aobj);
        ProjectUtil.GetComponentFromObj<UILabel>(mGuiCraftRslt, "txt_serif").text = GetMikoCraftSerif(mCraftMikoId, aobj == null ? 0 : aobj.starRare);
        if (mAnmCraftRsltCutin.sourceClip != null) { mSndCraftRsltCutin = SoundManager.Play("srb_se_miko_cutin"); }
        mCraftVoice = GetMikoCraftVoice(mCraftMikoId);
        // The repeat button uses the saved settings (the Re fields). Unlike makeCraftOk, a
        // currency shortage hides it even when paying with stone. It also needs every recipe
        // material and every saved extra item in stock.
        ItemAcsRecipe recipe_dat = mCraftData.GetRecipeData(mCraftRecipeIdRe);
        int costStone = mCraftStoneRe ? recipe_dat.subCostStone : recipe_dat.costGold;
        int nowStone = mCraftStoneRe ? DataManager.GetUserData().GetHeroStone() : DataManager.GetUserData().gold;
        bool enough = true;
        for (int i = 0; i < recipe_dat.materialItemIdList.Length; i++) {
            int id = recipe_dat.materialItemIdList[i];
            // Non-positive ids and ids without a model are skipped, so they never block the
            // repeat.
            if (id <= 0) { continue; }
            ItemModel im = ItemUtil.GetItemModel(id);
            if (im == null) { continue; }
            int num = recipe_dat.materialItemNumList[i];
            ItemData id_dat = DataManager.GetUserItem(im.GetItemId());
            int now = id_dat == null ? 0 : id_dat.num;
            if (now < num) { enough = false; break; }
        }
        bool all_enough = true;
        foreach (var prt in mLstCraftChoiceRe) {
            ItemData id_dat = DataManager.GetUserItem(prt.itemId);
            int now = id_dat == null ? 0 : id_dat.num;
            if (now < prt.num) { all_enough = false; break; }
        }
        bool btn_enough = (nowStone >= costStone);
        btn_enough &= enough;
        btn_enough &= all_enough;
        mGuiCraftRsltReBtn.SetActive(btn_enough);
    }
}
