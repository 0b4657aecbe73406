/*
 * Drives the hero screen's PvP sort buttons, the PvP soul-arts strategy editor and the tactical
 * formation panel. The strategy editor runs on the state in mPvpStrat: 1 is the main strategy
 * view, 2 the hero picker, and 3 and 4 the condition windows for the hero and for the Miko side;
 * OK and Cancel return it to 0. Every strategy click handler checks this state first and ignores
 * clicks made in other states. Edits live in the mPvpStrat* fields and reach the current
 * UserDeckPvp only through ClickPvpStratOk. For formations, ClickTactical stores the chosen form
 * in mChgTactical, setTactical redraws the tabs and five position badges, and dispTactical then
 * totals the deck's stats and compares each one with the figures shown in mScnDeckStat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SceneHeroSpirit : AbstractScene
{
    private void ClickSortFilterOptPvpReset()
    {
        if(!btnOK1()) return;

        // Clears only the bits that filterMorePvp() returns and leaves any other bits of
        // DataManager.PvpFilter set. It then raises the same mSortPvp flag that the sort handlers
        // raise.
        DataManager.PvpFilter &= ~filterMorePvp();
        mSortPvp = true;

        SoundManager.Play("srb_se_cancel");
    }

    /// <summary>
    /// Handles a sort-key button. A null toggle means the button for the saved setting should be
    /// found and switched on. DataManager.PvpSort packs direction*100 + key, so 103 means direction
    /// 1 with key 3.
    /// </summary>
    private void ClickSortTypePvp(NGUIToggle tgl)
    {
        if(!btnOK1()) return;

        if(tgl == null)
        {
            // The lookup name is "Btn_sort_" plus the SORT_PVP name of the stored key. If no such
            // button exists, the rare button is used, so the panel still ends up with one key
            // selected.
            Transform tb = ProjectUtil.findObj(mScnPvpSort.transform,"Btn_sort_"+((SORT_PVP)(DataManager.PvpSort%100)).ToString());
            if(tb == null) tb = ProjectUtil.findObj(mScnPvpSort.transform, "Btn_sort_rare");
            tgl = tb.GetComponent<NGUIToggle>();
            tgl.set(true);
        }

        try
        {
            // Substring(9) cuts the nine-character "Btn_sort_" prefix, so "Btn_sort_rare" parses
            // as SORT_PVP.rare. Only the key part is replaced and the stored direction is kept. A
            // name that doesn't parse is swallowed here, and PvpSort keeps its old value.
            int sort = (int)Enum.Parse(typeof(SORT_PVP),tgl.transform.name.Substring(9));
            int dir = DataManager.PvpSort/100;
            DataManager.PvpSort = dir*100+sort;
        }
        catch(Exception)
        {
        }

        // The sort caption shows the label text found under the chosen button.
        UILabel lbl = ProjectUtil.findComponent<UILabel>(tgl.transform);
        if(lbl) mLblSortPvp.text = lbl.text;

        mSortPvp = true;
        // Radio behaviour among the key buttons only. Children whose name starts with "Btn_sort"
        // are cleared, except the clicked one, so the direction buttons keep their state.
        foreach(Transform child in mScnPvpSort.transform)
        {
            if(child.name.IndexOf("Btn_sort") != 0) continue;
            NGUIToggle tglDis = child.GetComponent<NGUIToggle>();
            if(tglDis && tglDis != tgl)
            {
                tglDis.set(false);
            }
        }

        // The click sound plays only when the toggle was still off. A null-argument restore has
        // already switched the button on above, so it stays silent.
        if(!tgl.get())
        {
            tgl.set(true);
            SoundManager.Play("srb_se_click");
        }
    }

    /// <summary>
    /// Direction counterpart of the key handler. It rewrites only the hundreds part of PvpSort.
    /// </summary>
    private void ClickSortDirPvp(NGUIToggle tgl)
    {
        if(!btnOK1()) return;

        if(tgl == null)
        {
            // With a null toggle, it looks up "Btn_" plus the SORT_DIR name of PvpSort/100 and
            // falls back to Btn_down.
            Transform tb = ProjectUtil.findObj(mScnPvpSort.transform, "Btn_" + ((SORT_DIR)(DataManager.PvpSort / 100)).ToString());
            if(tb == null) tb = ProjectUtil.findObj(mScnPvpSort.transform, "Btn_down");
            tgl = tb.GetComponent<NGUIToggle>();
            tgl.set(true);
        }

        try
        {
            int sort = DataManager.PvpSort%100;
            // Substring(4) drops "Btn_", so "Btn_down" parses as SORT_DIR.down. For example, key 3
            // with direction 1 is stored as 103. A parse failure leaves PvpSort unchanged.
            int dir = (int)Enum.Parse(typeof(SORT_DIR),tgl.transform.name.Substring(4));
            DataManager.PvpSort = dir * 100 + sort;
        }
        catch(Exception)
        {
        }

        // Direction 0 keeps the arrow's y scale at 1, and any other direction mirrors the arrow
        // vertically.
        mTrsSortPvp.localScale = new Vector3(1.0f, DataManager.PvpSort / 100 == 0 ? 1 : -1, 1);

        mSortPvp = true;
        // The filter here is the reverse of the key handler. Every child whose name doesn't start
        // with "Btn_sort" is cleared unless it is the clicked one, which leaves the key buttons
        // alone.
        foreach(Transform child in mScnPvpSort.transform)
        {
            if(child.name.IndexOf("Btn_sort") == 0) continue;
            NGUIToggle tglDis = child.GetComponent<NGUIToggle>();
            if(tglDis && tglDis != tgl)
            {
                tglDis.set(false);
            }
        }

        if(!tgl.get())
        {
            tgl.set(true);
            SoundManager.Play("srb_se_click");
        }
    }

    /// <summary>
    /// Acts only in state 1. It writes the chosen hero slot, the hero's condition and parameter,
    /// and the Miko condition and parameter into the current PvP deck, then sets the state to 0.
    /// </summary>
    private void ClickPvpStratOk()
    {
        if(mPvpStrat == 1)
        {
            UserDeckPvp deck = mDeckPvp[DataManager.CurrentDeckPvp];
            deck.soulartsCharaIndex = mPvpStratHero;
            deck.charaSoulartsCond = mPvpStratHeroCnd;
            deck.charaSoulartsParam = mPvpStratHeroPrm;
            deck.mediumSoulartsCond = mPvpStratMikoCnd;
            deck.mediumSoulartsParam = mPvpStratMikoPrm;

            mPvpStrat = 0;

            SoundManager.Play("srb_se_decide");
        }
    }

    /// <summary>
    /// Leaves state 1 without writing to the deck, so the stored strategy stays as it was. The
    /// working mPvpStrat* fields are not reset here.
    /// </summary>
    private void ClickPvpStratCancel()
    {
        if(mPvpStrat == 1)
        {
            mPvpStrat = 0;

            SoundManager.Play("srb_se_cancel");
        }
    }

    /// <summary>
    /// Opens the hero picker (state 2) and fills its SkillInfo panel from the character at the
    /// currently chosen slot.
    /// </summary>
    private void ClickPvpStratHero()
    {
        if(mPvpStrat == 1)
        {
            mPvpStrat = 2;

            UserDeckPvp deck = mDeckPvp[DataManager.CurrentDeckPvp];
            Transform trs = ProjectUtil.findObj(mWinPvpStratHero.transform,"SkillInfo");
            setPvpHeroSoul(trs, deck.charaId[mPvpStratHero]);

            SoundManager.Play("srb_se_click");
        }
    }

    /// <summary>
    /// Opens the hero condition window (state 3). mPvpStrat must be set before setPvpStratCnd runs,
    /// because that method reads it to choose the title and colours. Passing rst false snaps the
    /// stored parameter to the nearest value the condition offers.
    /// </summary>
    private void ClickPvpStratHeroCond()
    {
        if(mPvpStrat == 1)
        {
            mPvpStrat = 3;
            setPvpStratCnd(UserDeckPvp.CharaSaCondList, mPvpStratHeroCnd);
            mPvpStratHeroPrm = setPvpStratPrm(mPvpStratHeroCnd, mPvpStratHeroPrm, false);

            SoundManager.Play("srb_se_click");
        }
    }

    /// <summary>
    /// Same as the hero version, but for the Miko side: it uses state 4 and the medium condition
    /// list.
    /// </summary>
    private void ClickPvpStratMikoCond()
    {
        if(mPvpStrat == 1)
        {
            mPvpStrat = 4;
            setPvpStratCnd(UserDeckPvp.MediumSaCondList, mPvpStratMikoCnd);
            mPvpStratMikoPrm = setPvpStratPrm(mPvpStratMikoCnd, mPvpStratMikoPrm, false);

            SoundManager.Play("srb_se_click");
        }
    }

    /// <summary>
    /// Returns from the picker to state 1 and refreshes the main screen's HeroSetting panel. The
    /// slot choice was already stored in mPvpStratHero by the character click.
    /// </summary>
    private void ClickPvpStratHeroOk()
    {
        if(mPvpStrat == 2)
        {
            mPvpStrat = 1;

            UserDeckPvp deck = mDeckPvp[DataManager.CurrentDeckPvp];
            Transform trs = ProjectUtil.findObj(ProjectUtil.findObj(mScnPvpStrat.transform,"HeroSetting"),"SkillInfo");
            setPvpHeroSoul(trs, deck.charaId[mPvpStratHero]);

            SoundManager.Play("srb_se_decide");
        }
    }

    private void ClickPvpStratHeroChar(GameObject obj)
    {
        if(mPvpStrat == 2)
        {
            // The slot comes from the last character of the parent's name, turning a one-based
            // digit into a zero-based index: a parent ending in "3" gives 2. Only a single
            // trailing digit from 1 to 9 maps this way.
            string name = obj.transform.parent.name;
            mPvpStratHero = name[name.Length-1]-'1';

            UserDeckPvp deck = mDeckPvp[DataManager.CurrentDeckPvp];
            Transform trs = ProjectUtil.findObj(mWinPvpStratHero.transform,"SkillInfo");
            setPvpHeroSoul(trs, deck.charaId[mPvpStratHero]);

            SoundManager.Play("srb_se_click");
        }
    }

    /// <summary>
    /// Accepts either condition window (state 3 or 4). The condition and parameter were already
    /// stored while clicking, so this only returns to state 1 and rewrites the condition texts.
    /// </summary>
    private void ClickPvpStratCondOk()
    {
        if(mPvpStrat > 2)
        {
            mPvpStrat = 1;

            setPvpStrat();

            SoundManager.Play("srb_se_decide");
        }
    }

    /// <summary>
    /// Fills the condition and timing labels on both the HeroSetting and MikoSetting panels.
    /// GetSoulartsCondText returns the condition text as Key and the timing text as Value.
    /// </summary>
    private void setPvpStrat()
    {
        Transform trsSetting = ProjectUtil.findObj(mScnPvpStrat.transform,"HeroSetting");
        Transform trsParam = ProjectUtil.findObj(trsSetting,"Condition");
        KeyValuePair<string,string> cndTxt = UserDeckPvp.GetSoulartsCondText(mPvpStratHeroCnd, mPvpStratHeroPrm);
        ProjectUtil.GetComponentFromObj<UILabel>(trsParam,"txt_condition").text = cndTxt.Key;
        ProjectUtil.GetComponentFromObj<UILabel>(trsParam,"txt_timing").text = cndTxt.Value;

        trsSetting = ProjectUtil.findObj(mScnPvpStrat.transform,"MikoSetting");
        trsParam = ProjectUtil.findObj(trsSetting,"Condition");
        cndTxt = UserDeckPvp.GetSoulartsCondText(mPvpStratMikoCnd, mPvpStratMikoPrm);
        ProjectUtil.GetComponentFromObj<UILabel>(trsParam,"txt_condition").text = cndTxt.Key;
        ProjectUtil.GetComponentFromObj<UILabel>(trsParam,"txt_timing").text = cndTxt.Value;
    }

    /// <summary>
    /// Rebuilds the condition buttons from lst and switches on the one equal to cnd. mPvpStrat
    /// decides, 3 for the hero and otherwise the Miko side, which title, base sprite and
    /// main-screen SkillInfo panel are used.
    /// </summary>
    private void setPvpStratCnd(SkillBase.START_COND[] lst, SkillBase.START_COND cnd)
    {
        Transform trsCond = ProjectUtil.findObj(mWinPvpStratCond.transform,"Btns_Condition");

        Transform trsBtn = ProjectUtil.findObj(trsCond,"ScrollView");
        // Children are gathered into a list before destruction, so the transform is not enumerated
        // while its children are being removed.
        List<Transform> trsBtnDel = new List<Transform>();
        foreach(Transform child in trsBtn) trsBtnDel.Add(child);
        foreach(Transform child in trsBtnDel) ProjectUtil.destroyObj(child.gameObject);

        foreach(SkillBase.START_COND cond in lst)
        {
            Transform btn = UnityEngine.Object.Instantiate(mBtnPvpStatCond).transform;
            btn.SetParent(trsBtn,false);

            // The button name holds the condition's integer value, and ClickPvpStratCnd parses it
            // back, so these names must stay numeric.
            btn.name = ((int)cond).ToString();
            ProjectUtil.GetComponentFromObj<UILabel>(btn,"txt").text = UserDeckPvp.GetSaCondName(cond);
            NGUIToggle tgl = btn.gameObject.AddComponent<NGUIToggle>();
            tgl.add(ClickPvpStratCnd);
            tgl.set(cond == cnd);
        }

        trsBtn.GetComponent<UIGrid>().enabled = true;

        ProjectUtil.findObj(trsCond,"Yaji").gameObject.SetActive(false);

        ProjectUtil.GetComponentFromObj<UILabel>(mWinPvpStratCond.transform,"txt_title").text = mPvpStrat == 3 ? "ソウルアーツ発動条件設定" : "奥義発動条件設定";

        Transform disp = ProjectUtil.findObj(mWinPvpStratCond.transform,"SkillInfo");
        disp.GetComponent<UISprite>().spriteName = mPvpStrat == 3 ? "pvp_skillinfo_base_blue" : "pvp_skillinfo_base_pink";

        // The window copies the soul-arts details already shown on the matching main-screen panel
        // (texts, cost font size and sprites) instead of working them out again.
        Transform regist = ProjectUtil.findObj(ProjectUtil.findObj(mScnPvpStrat.transform, mPvpStrat == 3 ? "HeroSetting" : "MikoSetting"),"SkillInfo");

        ProjectUtil.GetComponentFromObj<UILabel>(disp,"txt_soularts").text = ProjectUtil.GetComponentFromObj<UILabel>(regist,"txt_soularts").text;
        ProjectUtil.GetComponentFromObj<UILabel>(disp,"txt_soularts_info").text = ProjectUtil.GetComponentFromObj<UILabel>(regist,"txt_soularts_info").text;
        ProjectUtil.GetComponentFromObj<UILabel>(disp,"num_lv").text = ProjectUtil.GetComponentFromObj<UILabel>(regist,"num_lv").text;
        UILabel cost = ProjectUtil.GetComponentFromObj<UILabel>(disp,"num_cost");
        UILabel costFrom = ProjectUtil.GetComponentFromObj<UILabel>(regist,"num_cost");
        cost.fontSize = costFrom.fontSize;
        cost.text = costFrom.text;
        ProjectUtil.GetComponentFromObj<UISprite>(disp,"mark_type").spriteName = ProjectUtil.GetComponentFromObj<UISprite>(regist,"mark_type").spriteName;
        ProjectUtil.GetComponentFromObj<UISprite>(disp,"icon_skill").spriteName = ProjectUtil.GetComponentFromObj<UISprite>(regist,"icon_skill").spriteName;
    }

    /// <summary>
    /// Radio selection for the condition buttons. Clicks are ignored outside states 3 and 4 and on
    /// a button that is already on; otherwise only the clicked button stays on.
    /// </summary>
    private void ClickPvpStratCnd(NGUIToggle tgl)
    {
        if(mPvpStrat < 3) return;
        if(tgl.get()) return;

        Transform parent = tgl.transform.parent;
        foreach(Transform child in parent)
        {
            child.GetComponent<NGUIToggle>().set(child == tgl.transform);
        }

        // A new condition rebuilds the timing list with rst true, which selects its first value
        // instead of keeping the old parameter.
        SkillBase.START_COND cond = (SkillBase.START_COND)(int.Parse(tgl.name));
        if(mPvpStrat == 3)
        {
            mPvpStratHeroCnd = cond;
            mPvpStratHeroPrm = setPvpStratPrm(mPvpStratHeroCnd, mPvpStratHeroPrm, true);
        }
        else
        {
            mPvpStratMikoCnd = cond;
            mPvpStratMikoPrm = setPvpStratPrm(mPvpStratMikoCnd, mPvpStratMikoPrm, true);
        }

        SoundManager.Play("srb_se_click");
    }

    /// <summary>
    /// Rebuilds the timing buttons for cnd and returns the value of the selected one. With rst
    /// false it selects the entry closest to prm, and the first entry wins ties. With rst true the
    /// test reduces to "first button", because &amp;&amp; binds tighter than ||. For the list 30,
    /// 50, 70 and prm 55, rst false picks 50 (distance 5) and rst true picks 30. An empty list
    /// selects nothing and returns 0.
    /// </summary>
    private float setPvpStratPrm(SkillBase.START_COND cnd, float prm, bool rst)
    {
        List<float> lst = UserDeckPvp.SaCondParamMap[cnd];

        Transform trsTim = ProjectUtil.findObj(mWinPvpStratCond.transform,"Btns_Timing");

        Transform trsBtn = ProjectUtil.findObj(trsTim,"ScrollView");
        List<Transform> trsBtnDel = new List<Transform>();
        foreach(Transform child in trsBtn) trsBtnDel.Add(child);
        foreach(Transform child in trsBtnDel) ProjectUtil.destroyObj(child.gameObject);

        NGUIToggle tglSel = null;
        float min = float.MaxValue;
        foreach(float f in lst)
        {
            Transform btn = UnityEngine.Object.Instantiate(mBtnPvpStatCond).transform;
            btn.SetParent(trsBtn,false);

            // The value is kept as the button name. Both the return value and ClickPvpStratPrm
            // read it back from this text form rather than from f.
            btn.name = f.ToString();
            ProjectUtil.GetComponentFromObj<UILabel>(btn,"txt").text = UserDeckPvp.GetSaCondParamName(cnd, f);
            NGUIToggle tgl = btn.gameObject.AddComponent<NGUIToggle>();
            tgl.add(ClickPvpStratPrm);
            // Every button starts off, and only the chosen one is switched on after the loop.
            tgl.set(false);

            float abs = Mathf.Abs(f - prm);
            if(tglSel == null || min > abs && !rst)
            {
                min = abs;
                tglSel = tgl;
            }
        }

        if(tglSel != null)
        {
            tglSel.set(true);
        }

        trsBtn.GetComponent<UIGrid>().enabled = true;

        ProjectUtil.findObj(trsTim,"Yaji").gameObject.SetActive(false);

        return tglSel == null ? 0 : float.Parse(tglSel.name);
    }

    /// <summary>
    /// Timing counterpart of ClickPvpStratCnd, with the same guard and radio selection. It stores
    /// the parsed value as the hero parameter in state 3 and as the Miko parameter otherwise.
    /// </summary>
    private void ClickPvpStratPrm(NGUIToggle tgl)
    {
        if(mPvpStrat < 3) return;
        if(tgl.get()) return;

        Transform parent = tgl.transform.parent;
        foreach(Transform child in parent)
        {
            child.GetComponent<NGUIToggle>().set(child == tgl.transform);
        }

        float param = float.Parse(tgl.name);
        if(mPvpStrat == 3)
        {
            mPvpStratHeroPrm = param;
        }
        else
        {
            mPvpStratMikoPrm = param;
        }

        SoundManager.Play("srb_se_click");
    }

    private void ClickTacticalForm(GameObject obj)
    {
        ClickPosition();        // 陣形画面 へ移動
    }

    /// <summary>
    /// Formation tabs respond only in PARTY and RELICS modes, and the tab's name is the form
    /// number. Clicking the form that is already chosen redraws nothing and plays no sound.
    /// </summary>
    private void ClickTactical(NGUIToggle tgl)
    {
        if(!btnOK1()) return;
        if(mMode != MODE.PARTY && mMode != MODE.RELICS) return;

        int form = int.Parse(tgl.name);

        if(mChgTactical != form)
        {
            mChgTactical = form;

            setTactical();

            SoundManager.Play("srb_se_click");
        }
    }

    /// <summary>
    /// Redraws the formation panel for mChgTactical and ends with dispTactical, so every change of
    /// form also refreshes the stat totals.
    /// </summary>
    private void setTactical()
    {
        TacticalFormData.TacticalFormParam tfp = TacticalForm.GetTacticalFormParam(mChgTactical);

        // A tab is on, and shows its current marker, only when its name matches mChgTactical.
        foreach(NGUIToggle tgl in mTabTactical)
        {
            int form = int.Parse(tgl.name);
            tgl.set(form == mChgTactical);
            ProjectUtil.findObj(tgl.transform,"fnt_current").gameObject.SetActive(form == mChgTactical);
        }

        mLblTactical.text = tfp.formName;
        int level = TacticalForm.GetNowLevel(tfp.form);
        // Level and experience rows appear only for a positive, non-PvP form. next is 0 at max
        // level. The gauge is exp/next clamped to 0..1 and full at max level. The remaining text
        // is next−exp, so exp 40 with next 100 shows "60 Exp."; otherwise the placeholder mark is
        // shown.
        if(tfp.form > 0 && !tfp.isPvp)
        {
            int exp = TacticalForm.GetNowExp(tfp.form);
            int next = level < UserUtil.GetMaxTacticalFormLevel() ? UserUtil.GetNextTacticalFormLevelExp(level) : 0;

            Transform trs = mLblTactical.transform.parent.Find("txt_positonlv");
            trs.gameObject.SetActive(true);
            trs.Find("num_lv").GetComponent<UILabel>().text = level.ToString();
            trs = mLblTactical.transform.parent.Find("position_exp_gage");
            trs.gameObject.SetActive(true);
            trs.GetComponent<UISprite>().fillAmount = next > 0 ? Mathf.Clamp01((float)exp/(float)next) : 1;
            trs = mLblTactical.transform.parent.Find("txt_positonexp");
            trs.gameObject.SetActive(true);
            trs.Find("num_exp").GetComponent<UILabel>().text = next > 0 && next > exp ? (next-exp).ToString() + " Exp." : "－";
        }
        else
        {
            mLblTactical.transform.parent.Find("txt_positonlv").gameObject.SetActive(false);
            mLblTactical.transform.parent.Find("position_exp_gage").gameObject.SetActive(false);
            mLblTactical.transform.parent.Find("txt_positonexp").gameObject.SetActive(false);
        }

        // One effect badge for each of five positions. A position with no parameter entry gets no
        // counts, so it takes the grey style and blank texts.
        for(int i=0; i<5; i++)
        {
            UISprite spr = mEffTactical[i];
            int cntUp = 0;
            int cntDw = 0;
            List<string> txts = new List<string>();
            if(tfp.param != null && i < tfp.param.Length)
            {
                TacticalFormData.TacticalFormParamOne one = tfp.GetParam(i, level);
                // Each coefficient becomes a per-mille change, rounded by adding 0.5. For example,
                // 1.05 gives 1050 − 1000 = 50, shown as "HP+5.0%", and 0.97 gives −30, shown as
                // "HP-3.0%" with the sign coming from the number. Coefficients from 0.9995 up to
                // just under 1.0005 add nothing.
                int intHp = (int)(one.hpCoeff*1000+0.5f)-1000;
                if(intHp > 0) {cntUp++;txts.Add("HP+"+((float)intHp*0.1f).ToString("f1")+"%");}else if(intHp < 0) {cntDw++;txts.Add("HP"+((float)intHp*0.1f).ToString("f1")+"%");}
                intHp = (int)(one.physicsAttackCoeff*1000+0.5f)-1000;
                if(intHp > 0) {cntUp++;txts.Add("物攻+"+((float)intHp*0.1f).ToString("f1")+"%");}else if(intHp < 0) {cntDw++;txts.Add("物攻"+((float)intHp*0.1f).ToString("f1")+"%");}
                intHp = (int)(one.physicsDefenceCoeff*1000+0.5f)-1000;
                if(intHp > 0) {cntUp++;txts.Add("物防+"+((float)intHp*0.1f).ToString("f1")+"%");}else if(intHp < 0) {cntDw++;txts.Add("物防"+((float)intHp*0.1f).ToString("f1")+"%");}
                intHp = (int)(one.magicAttackCoeff*1000+0.5f)-1000;
                if(intHp > 0) {cntUp++;txts.Add("魔攻+"+((float)intHp*0.1f).ToString("f1")+"%");}else if(intHp < 0) {cntDw++;txts.Add("魔攻"+((float)intHp*0.1f).ToString("f1")+"%");}
                intHp = (int)(one.magicDefenceCoeff*1000+0.5f)-1000;
                if(intHp > 0) {cntUp++;txts.Add("魔防+"+((float)intHp*0.1f).ToString("f1")+"%");}else if(intHp < 0) {cntDw++;txts.Add("魔防"+((float)intHp*0.1f).ToString("f1")+"%");}
            }
            // Badge colours: boosts and penalties together give yellow, only boosts blue, only
            // penalties red, and neither grey. col is the matching darker outline for the texts,
            // and at most one of the three arrows is shown.
            Color col = Color.white;
            if(cntUp > 0)
            {
                if(cntDw > 0)
                {
                    spr.color = ProjectUtil.GetColorFromInt(255,216,43,255);
                    col = ProjectUtil.GetColorFromInt(112,91,0,255);
                }
                else
                {
                    spr.color = ProjectUtil.GetColorFromInt(43,199,255,255);
                    col = ProjectUtil.GetColorFromInt(0,113,153,255);
                }
            }
            else if(cntDw > 0)
            {
                spr.color = ProjectUtil.GetColorFromInt(255,79,44,255);
                col = ProjectUtil.GetColorFromInt(151,25,0,255);
            }
            else
            {
                spr.color = ProjectUtil.GetColorFromInt(67,67,67,255);
                col = ProjectUtil.GetColorFromInt(67,67,67,255);
            }
            ProjectUtil.findObj(spr.transform,"img_yaji_up").gameObject.SetActive(cntUp > 0 && cntDw <= 0);
            ProjectUtil.findObj(spr.transform,"img_yaji_down").gameObject.SetActive(cntUp <= 0 && cntDw > 0);
            ProjectUtil.findObj(spr.transform,"img_yaji_updown").gameObject.SetActive(cntUp > 0 && cntDw > 0);

            // Only the first two changes, taken in HP, physical attack, physical defence, magic
            // attack, magic defence order, reach the two labels. Any later changes are not shown,
            // and unused labels are cleared.
            for(int j=0; j<2; ++j)
            {
                UILabel lbl = ProjectUtil.GetComponentFromObj<UILabel>(spr.transform, "txt_eff0"+(j+1));
                lbl.effectColor = col;
                lbl.text = j < txts.Count ? txts[j] : string.Empty;
            }
        }

        dispTactical();
    }

    /// <summary>
    /// Totals the deck's stats under the formation and compares each total with the label already
    /// shown in mScnDeckStat. A higher value is blue with the up arrow, a lower one red with the
    /// down arrow, and an equal one white with neither.
    /// </summary>
    private void dispTactical()
    {
        // The preset panel shows only in PARTY and RELICS modes, and its Lock object is active
        // while mTacticalOld is negative.
        mScnPositionPreset.SetActive(mMode == MODE.PARTY || mMode == MODE.RELICS);
        ProjectUtil.findObj(mScnPositionPreset.transform, "Lock").gameObject.SetActive(mTacticalOld < 0);

        // The deck is chosen by mode from the tower, relics or single lists. In PVPPARTY the
        // character ids come from the current PvP deck instead, so deck is not used for them.
        UserDeck deck = mMode == MODE.TOWER ? mDeckTower[DataManager.CurrentDeckTower]
                      : mMode == MODE.RELICS ? mDeckRelics[DataManager.CurrentDeckRelics]
                      : mDeckSingle[DataManager.CurrentDeck];
        List<int> hero = new List<int>(mMode == MODE.PVPPARTY ? (IEnumerable<int>)mDeckPvp[DataManager.CurrentDeckPvp].charaId : deck.charaId);
        // PVPPARTY decides with mChgTactical and other modes with mTacticalOld; a negative value
        // means no TacticalForm is passed. When one is passed, it is always built from
        // mChgTactical, the position index and that form's current level.
        int form = mMode == MODE.PVPPARTY ? mChgTactical : mTacticalOld;

        int total = 0;
        int hp = 0;
        int pa = 0;
        int ma = 0;
        int pd = 0;
        int md = 0;
        for(int i=0; i<5; ++i)
        {
            // mPositionSingle holds a one-based slot for each position. slot−1 indexes the
            // character list, and that entry indexes mHeroList. Heroes without data, or whose
            // model isn't a CharBaseData, add nothing.
            heroInfo hero_data = mHeroList[hero[mPositionSingle[i]-1]];
            if(hero_data.data == null) continue;
            CharBaseData cbd = ItemUtil.GetItemModel(hero_data.data.id) as CharBaseData;
            if(cbd == null) continue;
            CharData cd = new CharData(cbd, hero_data.user, mCity, form < 0 ? null: new TacticalForm(mChgTactical, i, TacticalForm.GetNowLevel(mChgTactical)), true);
            total += cd.totalPoint;
            hp += cd.totalCharParam.hp;
            // Float stats are rounded to whole numbers through ToString("0") before summing, so
            // each total is a sum of rounded values.
            pa += int.Parse(cd.totalCharParam.physicsAttack.ToString("0"));
            ma += int.Parse(cd.totalCharParam.magicAttack.ToString("0"));
            pd += int.Parse(cd.totalCharParam.physicsDefence.ToString("0"));
            md += int.Parse(cd.totalCharParam.magicDefence.ToString("0"));
        }

        Color colPl = ProjectUtil.GetColorFromInt(85,210,255,255);
        Color colMi = ProjectUtil.GetColorFromInt(255,121,84,255);

        Transform disp = ProjectUtil.findObj(mScnPositionSingle.transform,"CurrentDeck_Status");

        UILabel lbl = ProjectUtil.GetComponentFromObj<UILabel>(disp,"num_total");
        // Padding to six characters here, and five for the other stats, right-aligns the figures.
        lbl.text = total.ToString().PadLeft(6);
        GameObject objUp = ProjectUtil.findObj(ProjectUtil.findObj(disp,"txt_total"),"img_up").gameObject;
        GameObject objDw = ProjectUtil.findObj(ProjectUtil.findObj(disp,"txt_total"),"img_down").gameObject;
        // The baseline is parsed from mScnDeckStat's label, so those labels must hold plain
        // integers when this runs.
        int val = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(mScnDeckStat.transform,"num_total").text);
        if(val < total)
        {
            lbl.color = colPl;
            objUp.SetActive(true);
            objDw.SetActive(false);
        }
        else if(val > total)
        {
            lbl.color = colMi;
            objUp.SetActive(false);
            objDw.SetActive(true);
        }
        else
        {
            lbl.color = Color.white;
            objUp.SetActive(false);
            objDw.SetActive(false);
        }

        lbl = ProjectUtil.GetComponentFromObj<UILabel>(disp, "num_hp");
        lbl.text = hp.ToString().PadLeft(5);
        objUp = ProjectUtil.findObj(ProjectUtil.findObj(disp,"txt_hp"),"img_up").gameObject;
        objDw = ProjectUtil.findObj(ProjectUtil.findObj(disp,"txt_hp"),"img_down").gameObject;
        val = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(mScnDeckStat.transform,"num_hp").text);
        if(val < hp)
        {
            lbl.color = colPl;
            objUp.SetActive(true);
            objDw.SetActive(false);
        }
        else if(val > hp)
        {
            lbl.color = colMi;
            objUp.SetActive(false);
            objDw.SetActive(true);
        }
        else
        {
            lbl.color = Color.white;
            objUp.SetActive(false);
            objDw.SetActive(false);
        }

        // Attack, guard, magic attack and magic guard repeat the HP comparison using pa, pd, ma
        // and md in turn.
        lbl = ProjectUtil.GetComponentFromObj<UILabel>(disp,"num_atk");
        int intVal = pa;
        lbl.text = intVal.ToString().PadLeft(5);
        objUp = ProjectUtil.findObj(ProjectUtil.findObj(disp,"txt_atk"),"img_up").gameObject;
        objDw = ProjectUtil.findObj(ProjectUtil.findObj(disp,"txt_atk"),"img_down").gameObject;
        val = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(mScnDeckStat.transform,"num_atk").text);
        if(val < intVal)
        {
            lbl.color = colPl;
            objUp.SetActive(true);
            objDw.SetActive(false);
        }
        else if(val > intVal)
        {
            lbl.color = colMi;
            objUp.SetActive(false);
            objDw.SetActive(true);
        }
        else
        {
            lbl.color = Color.white;
            objUp.SetActive(false);
            objDw.SetActive(false);
        }

        lbl = ProjectUtil.GetComponentFromObj<UILabel>(disp,"num_guard");
        intVal = pd;
        lbl.text = intVal.ToString().PadLeft(5);
        objUp = ProjectUtil.findObj(ProjectUtil.findObj(disp,"txt_guard"),"img_up").gameObject;
        objDw = ProjectUtil.findObj(ProjectUtil.findObj(disp,"txt_guard"),"img_down").gameObject;
        val = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(mScnDeckStat.transform,"num_guard").text);
        if(val < intVal)
        {
            lbl.color = colPl;
            objUp.SetActive(true);
            objDw.SetActive(false);
        }
        else if(val > intVal)
        {
            lbl.color = colMi;
            objUp.SetActive(false);
            objDw.SetActive(true);
        }
        else
        {
            lbl.color = Color.white;
            objUp.SetActive(false);
            objDw.SetActive(false);
        }

        lbl = ProjectUtil.GetComponentFromObj<UILabel>(disp,"num_m_atk");
        intVal = ma;
        lbl.text = intVal.ToString().PadLeft(5);
        objUp = ProjectUtil.findObj(ProjectUtil.findObj(disp,"txt_m_atk"),"img_up").gameObject;
        objDw = ProjectUtil.findObj(ProjectUtil.findObj(disp,"txt_m_atk"),"img_down").gameObject;
        val = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(mScnDeckStat.transform,"num_m_atk").text);
        if(val < intVal)
        {
            lbl.color = colPl;
            objUp.SetActive(true);
            objDw.SetActive(false);
        }
        else if(val > intVal)
        {
            lbl.color = colMi;
            objUp.SetActive(false);
            objDw.SetActive(true);
        }
        else
        {
            lbl.color = Color.white;
            objUp.SetActive(false);
            objDw.SetActive(false);
        }

        lbl = ProjectUtil.GetComponentFromObj<UILabel>(disp,"num_m_guard");
        intVal = md;
        lbl.text = intVal.ToString().PadLeft(5);
        objUp = ProjectUtil.findObj(ProjectUtil.findObj(disp,"txt_m_guard"),"img_up").gameObject;
        objDw = ProjectUtil.findObj(ProjectUtil.findObj(disp,"txt_m_guard"),"img_down").gameObject;
        val = int.Parse(ProjectUtil.GetComponentFromObj<UILabel>(mScnDeckStat.transform,"num_m_guard").text);
        if(val < intVal)
        {
            lbl.color = colPl;
            objUp.SetActive(true);
            objDw.SetActive(false);
        }
        else if(val > intVal)
        {
            lbl.color = colMi;
            objUp.SetActive(false);
            objDw.SetActive(true);
        }
        else
        {
            lbl.color = Color.white;
            objUp.SetActive(false);
            objDw.SetActive(false);
        }
    }
}
