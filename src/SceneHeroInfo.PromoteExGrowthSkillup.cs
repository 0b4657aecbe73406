
/*
 * Drives the hero screen's item-spending dialogs: the category-based extra promotion cost window,
 * the growth (limit break or level up) item selection with its confirmation list, and the skill
 * slot-up confirmation. Clicks fill per-item bar rows whose UILabel texts ("num_own", "num_use",
 * "num_need", a hidden "icon_card" label) act as the state; later handlers parse that text back
 * into numbers. The extra promotion flow runs ClickInfoPromoteEx to build the list, then the
 * plus/minus/max/min handlers with SetInfoPromoteExCost after each change, then
 * ClickInfoPromoteExRelease to send the request. The growth and slot-up flows build a five-per-row
 * confirmation list and set mGrowthConfirm, which ClickGrowthOk needs before it sends requests
 * through DataManager.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;


using AEAuth3;

public partial class SceneHeroInfo : AbstractScene
{
  //  再誕の代償
  void ClickInfoPromoteEx(GameObject obj)
  {
    // Every guard below returns silently, so a click while another promotion window, pending
    // request or animation is active does nothing.
    if(btnOk() == false) return;
    //  他の処理中は無視
    if(mInfoPromote || mInfoPromoteStone || mInfoPromoteBuy != 0 || mInfoPromoteEx != 0) return;
    //  再誕アイテム処理中は無視
    if(mPromoteReq.Count > 0 || mPromoteDone.Count > 0 || mPromoteExDone.Count > 0) return;
    //  再誕演出中は無視
    if(mPromoteStep != SceneHeroInfo.PROMOTE.NONE) return;
    //  カテゴリ（オブジェクト名の末尾）
    int year = obj.name[obj.name.Length - 1] - '0';
    // The category is the last character of the clicked object's name as a digit: a name ending in
    // '3' gives 3, and only 1 through 5 are accepted.
    if(year < 1 || year > 5) return;
    //  現在値/最大値
    string value = obj.GetComponentFromObj<UILabel>("num_status").text;
    // Rejects text with no slash or with the slash first, so values below always has a current
    // part before the slash.
    if(value.IndexOf("/") <= 0) return;
    // The first character is dropped before splitting, so values[0] is the current value and
    // values[1] the maximum; both are parsed as integers later in SetInfoPromoteExCost.
    string[] values = value.Substring(1).Split('/');

    //  プロセスの初期化
    mInfoPromoteEx = year;
    // A positive mInfoPromoteEx marks the cost window as open for that category; the other
    // promotion modes are cleared so only this one is active.
    mPromoteNo = -1;
    mInfoPromote = false;
    mInfoPromoteStone = false;
    mInfoPromoteBuy = 0;
    mInfoPromoteAll = 0;
    mInfoItem = false;
    //  必要代償の情報
    mHeroInfoWinUseEx.transform.GetComponentFromObj<UISprite>("Icon").spriteName = obj.GetComponent<UISprite>().spriteName;
    UILabel label = obj.GetComponentFromObj<UILabel>("txt_status");
    mHeroInfoWinUseEx.transform.GetComponentFromObj<UILabel>("txt_kind").text = label.text;
    // Fills the window header from the clicked row; the current and maximum labels set just below
    // are what SetInfoPromoteExCost reads back.
    mHeroInfoWinUseEx.transform.GetComponentFromObj<UILabel>("txt_codename").text = label.text + "のコード";
    mHeroInfoWinUseEx.transform.GetComponentFromObj<UILabel>("num_before").text = values[0];    //  現在値
    mHeroInfoWinUseEx.transform.GetComponentFromObj<UILabel>("WindowAll").text = values[1];    //  最大値
    //  代償リストのクリア
    List<Transform> children = new List<Transform>();
    // Children are copied into a list first so destroying them does not change the transform
    // collection while it is being walked.
    foreach(Transform child in mHeroInfoWinUseExList.transform)
    {
      children.Add(child);
    }
    foreach(Transform child in children)
    {
      ProjectUtil.destroyObj(child.gameObject);
    }

    //  所持している代償アイテムのリストアップ
    Dictionary<int, ProtocolMstItemPromoteExtra> ItemPromoteExtra = CloneMstManager.GetInstance().GetItemPromoteExtra();
    List<ItemData> item = new List<ItemData>(DataManager.GetUserItemPromote().Values);
    foreach(ItemData data in item)
    {
      // Only items of the extra-promotion kind are listed, and only if they have master data, at
      // least one owned, and a category matching the clicked one.
      if(data.GetKind() != ItemKind.PROMOTE_EXTRA) continue;
      if(!ItemPromoteExtra.ContainsKey(data.itemId)) continue;
      if(data.num <= 0) continue;
      ItemPromoteParamExtra model = (ItemPromoteParamExtra)data.model;
      if(model.GetCategory() != mInfoPromoteEx) continue;

      //  代償バーの生成
      Transform trans = UnityEngine.Object.Instantiate(mScnGrowthBar).transform;
      trans.SetParent(mHeroInfoWinUseExList.transform, false);
      // The bar's name is the item id; ClickInfoPromoteExRelease parses it back when building the
      // request.
      trans.name = data.itemId.ToString();
      trans.GetComponentFromObj<UILabel>("txt_itemname").text = model.GetItemName();  //  名前
      ItemIcon.setItemIcon(trans.findObj("icon_item"), model);
      trans.GetComponentFromObj<UILabel>("num_own").text = data.num.ToString();   //  所持数
      trans.GetComponentFromObj<UILabel>("num_use").text = "0";       //  使用数0
      UIButton btn;
      btn = trans.GetComponentFromObj<UIButton>("btn_plus");
      // All four buttons call the shared ClickPromoExNum, which finds this bar through the pressed
      // button's parent.
      EventDelegate.Add(btn.onClick, ClickPromoExPlus);
      btn = trans.GetComponentFromObj<UIButton>("btn_minus");
      EventDelegate.Add(btn.onClick, ClickPromoExMinus);
      btn = trans.GetComponentFromObj<UIButton>("btn_max");
      EventDelegate.Add(btn.onClick, ClickPromoExMax);
      btn = trans.GetComponentFromObj<UIButton>("btn_min");
      EventDelegate.Add(btn.onClick, ClickPromoExMin);
      // A disabled label added at runtime stores "upParam,usePrice" as text, for example "10,500";
      // sortPromoExPrm and SetInfoPromoteExCost split it on the comma to get both numbers.
      label = trans.findObj("icon_card").gameObject.AddComponent<UILabel>();      //  上昇値と価格を保持するラベル
      label.enabled = false;         //  非表示
      label.text = ItemPromoteExtra[data.itemId].upParam.ToString() + "," + ItemPromoteExtra[data.itemId].usePrice.ToString();
    }
    mHeroInfoWinUseExList.Reset();               //  リストの再配置
    // The caution text is shown only when no matching item produced a bar.
    mHeroInfoWinUseEx.transform.findObj("txt_caution").gameObject.SetActive(mHeroInfoWinUseExList.transform.childCount <= 0);     //  代償アイテムがない場合の注意文

    //  必要代償の再計算
    SetInfoPromoteExCost();

    //  効果音
    SoundManager.Play("srb_se_click");
  }

  //  上昇値の降順ソート
  int sortPromoExPrm(Transform t1, Transform t2)
  {
    // Compares the first number of each bar's hidden "upParam,usePrice" label with the arguments
    // reversed, so larger increases sort first.
    char[] t = {','};
    string[] s1 = t1.GetComponentFromObj<UILabel>("icon_card").text.Split(t);
    string[] s2 = t2.GetComponentFromObj<UILabel>("icon_card").text.Split(t);
    return int.Parse(s2[0]).CompareTo(int.Parse(s1[0]));
  }

  //  代償の使用数と必要金額の設定
  private void SetInfoPromoteExCost()
  {
    // Sums the gold cost of the chosen items while trimming each use count to what is still
    // needed, then updates buttons, gold display and the after value.
    int total = 0;
    //  上昇値の大きい順に並べる
    List<Transform> trans = new List<Transform>();
    foreach(Transform child in mHeroInfoWinUseExList.transform)
    {
      trans.Add(child);
    }
    // Sorting by increase, largest first, lets the bigger items fill the gap before smaller ones
    // are trimmed.
    trans.Sort(sortPromoExPrm);
    //  それぞれアイテム集計する
    int current = int.Parse(mHeroInfoWinUseEx.transform.GetComponentFromObj<UILabel>("num_before").text);
    int max = int.Parse(mHeroInfoWinUseEx.transform.GetComponentFromObj<UILabel>("WindowAll").text);
    int current_tmp = 0;
    foreach(Transform child in trans)
    {
      UILabel label = child.GetComponentFromObj<UILabel>("num_use");
      int num = int.Parse(label.text);
      char[] ct = {','};
      string[] s = child.GetComponentFromObj<UILabel>("icon_card").text.Split(ct);
      //  不足分に必要な数
      int nd = max - current - current_tmp;
      int np = int.Parse(s[0]);
      if(nd > 0 && np > 0)
      {
        nd = (nd + np - 1)/ np;
      }
      else
      {
        // Once the gap is closed or the increase is not positive, no more of this item is needed
        // and its count is cut to 0.
        nd = 0;
      }
      //  所有数の確認
      int own = int.Parse(child.GetComponentFromObj<UILabel>("num_own").text);
      if(nd > own) nd = own;
      //  再計算
      if(num > nd) num = nd;
      current_tmp += int.Parse(s[0]) * num;
      total += int.Parse(s[1]) * num;
      //  画面を反映する1 
      label.text = num.ToString();
    }
    //  上昇後の値
    current = current + current_tmp;
    // The displayed result is clamped to the maximum even if the last item overshoots it.
    if(current > max) current = max;
    foreach(Transform child in trans)
    {
      int num = int.Parse(child.GetComponentFromObj<UILabel>("num_use").text);
      int own = int.Parse(child.GetComponentFromObj<UILabel>("num_own").text);
      //  画面を反映する2 
      child.GetComponentFromObj<UIButton>("btn_plus").isEnabled = (num < own) && (current < max);
      child.GetComponentFromObj<UIButton>("btn_minus").isEnabled = (num > 0);
      child.GetComponentFromObj<UIButton>("btn_max").isEnabled = (num < own) && (current < max);
      child.GetComponentFromObj<UIButton>("btn_min").isEnabled = (num > 0);
    }
    //  金額画面
    bool enough_gold = total <= DataManager.GetUserData().gold;
    // When the cost exceeds the gold held, the gold amount is prefixed with an NGUI red color tag.
    mHeroInfoWinUseEx.transform.GetComponentFromObj<UILabel>("num_own").text = (enough_gold ? string.Empty : "[ff0000ff]") + DataManager.GetUserData().gold.ToString();
    mHeroInfoWinUseEx.transform.GetComponentFromObj<UILabel>("num_use").text = total.ToString();
    //  決定ボタン
    mBtnInfoWinUseEx.transform.findObj("txt_caution").gameObject.SetActive(!enough_gold);
    // Confirming needs enough gold and a positive total increase.
    mBtnInfoWinUseEx.isEnabled = enough_gold && (current_tmp > 0);
    //  上昇後の値表示
    mHeroInfoWinUseEx.transform.GetComponentFromObj<UILabel>("num_after").text = current.ToString() + "(+" + current_tmp.ToString() + ")";
  }

  //  代償選択をキャンセル
  void ClickInfoPromoteExClose()
  {
    // Only an open window is closed; the -1 success value set by ClickInfoPromoteExRelease is left
    // unchanged.
    if(mInfoPromoteEx > 0)
    {
      mInfoPromoteEx = 0;
    }
  }

  //  代償の使用決定
  void ClickInfoPromoteExRelease()
  {
    // The category is read before mInfoPromoteEx is cleared, so the window counts as closed even
    // if nothing is sent.
    if(mInfoPromoteEx <= 0) return;
    int year = mInfoPromoteEx;
    mInfoPromoteEx = 0;
    //  代償アイテムリストの作成
    List<ProtocolItemData> items = new List<ProtocolItemData>();
    foreach(Transform child in mHeroInfoWinUseExList.transform)
    {
      int num = int.Parse(child.GetComponentFromObj<UILabel>("num_use").text);
      if(num <= 0) continue;
      // Each bar's name is the item id given to it when the list was built in ClickInfoPromoteEx.
      items.Add(new ProtocolItemData(int.Parse(child.name), num));  //  アイテムID
    }
    // With no item in use, nothing is sent and mInfoPromoteEx stays 0 rather than -1.
    if(items.Count <= 0) return;       //  使用アイテムなし
    // The category number goes to SetPromoteExtra; ClickGrowthOk passes 6, 7 or 8 in the same
    // position.
    DataManager.SetPromoteExtra(mInfoData.id, year, items, getProtocolUserCharaData(mInfoData));
    mInfoPromoteEx = -1;     //  成功フラグ
    //  効果音
    SoundManager.Play("srb_se_decide");
  }

  //  代償使用通信のためのキャラデータ作成
  private ProtocolUserCharaData getProtocolUserCharaData(CharData data)
  {
    // Copies the hero's level, experience, skill levels, promotion flags, accessories, colors and
    // extra parameters into a new protocol object.
    UserCharaData ucd = data.userData;
    ProtocolUserCharaData upcd = new ProtocolUserCharaData();
    upcd.charaId = ucd.charaId;
    upcd.level = data.levelOrg;
    upcd.exp = ucd.exp;
    upcd.limitOverNum = ucd.limitOverNum;
    upcd.promoteNum = ucd.promoteNum;
    upcd.actionLevel = data.actionSkillLevelBase;
    upcd.autoAttackLevel = data.autoAttackLevelBase;
    upcd.soulArtsLevel = data.soulArtsLevelBase;
    if(ucd.promoteItem == null)
    {
      // When the stored flags are null, a six-entry array is created on the hero's own data.
      ucd.promoteItem = new bool[6];
    }
    else
    {
      upcd.promoteItem = new bool[ucd.promoteItem.Length];
      if(ucd.promoteItem.Length > 0) ucd.promoteItem.CopyTo(upcd.promoteItem, 0);
    }
    upcd.insertTime = ProjectUtil.ConvertTicksToTime(ucd.insertTimeTick);
    upcd.acsId = new int[UserCharaData.MAX_ACS_FRAME_NUM];
    for(int i = 0; i < UserCharaData.MAX_ACS_FRAME_NUM; i++)
    {
      // A sealed accessory slot is sent as -1 instead of its equipped id.
      upcd.acsId[i] = ucd.isAccessoryEquipSeal[i] ? -1 : ucd.equipAccessory[i];
    }
    upcd.colorType = ucd.colorType;
    upcd.colorEnableBitFlag = ucd.colorEnableBitFlag;
    upcd.cvn = ucd.colorViewNum;
    upcd.extraHpParam = ucd.extraHpParam;
    upcd.extraPAtkParam = ucd.extraPAtkParam;
    upcd.extraMAtkParam = ucd.extraMAtkParam;
    upcd.extraPDefParam = ucd.extraPDefParam;
    upcd.extraMDefParam = ucd.extraMDefParam;
    upcd.isAllExtra = ucd.isAllExtra;
    return upcd;
  }

  //  使用代償 使用数を1つ増やす
  void ClickPromoExPlus()
  {
    // Steps of 1 and -1 move by one; 2 and -2 are taken by ClickPromoExNum as set-to-owned and
    // set-to-zero.
    ClickPromoExNum(1);
  }

  //  使用代償 使用数を1つ減らす
  void ClickPromoExMinus()
  {
    ClickPromoExNum(-1);
  }

  //  代償を最大数使用
  void ClickPromoExMax()
  {
    ClickPromoExNum(2);
  }

  //  0に代償のリセット
  void ClickPromoExMin()
  {
    ClickPromoExNum(-2);
  }

  //  代償の使用数変更
  void ClickPromoExNum(int n)
  {
    // UIButton.current is the button that fired the click; without it the bar row cannot be found.
    if(UIButton.current == null) return;
    if(mInfoPromoteEx <= 0) return;
    //  押されたボタンのバー
    Transform trans = UIButton.current.transform.parent;
    int own = int.Parse(trans.GetComponentFromObj<UILabel>("num_own").text);
    int num = int.Parse(trans.GetComponentFromObj<UILabel>("num_use").text);
    if(n > 1)
    {
      // Max sets the count to the full owned amount; SetInfoPromoteExCost then trims it to what
      // the gap needs.
      num = own;
    }
    else if(n < -1)
    {
      num = 0;
    }
    else if((num += n) > own)
    {
      // Single steps are clamped to the range 0 through owned: 3 owned, 3 used, plus 1 stays at 3.
      num = own;
    }
    else if(num < 0)
    {
      num = 0;
    }
    //  使用数表示
    trans.GetComponentFromObj<UILabel>("num_use").text = num.ToString();
    //  必要代償の再計算
    SetInfoPromoteExCost();
    //  効果音
    SoundManager.Play("srb_se_click");
  }

  //  情報
  void ClickInfoRebirthInfo()
  {
    // Acts only while the rebirth info window's animation is looping; stopping the loop and
    // setting playOutTime to its duration starts its exit.
    if(mPromoteStep == PROMOTE.INFO)
    {
      if(mAnmRebirthWin.playLoop)
      {
        mAnmRebirthWin.playOutTime = mAnmRebirthWin.duration;
        mAnmRebirthWin.autoPlay = true;
        mAnmRebirthWin.playLoop = false;
        //  効果音
        SoundManager.Play("srb_se_click");
      }
    }
  }

  //  続行
  void ClickInfoRebirthCont()
  {
    // Same as the info handler but for the shared continue window, and only in the continue step.
    if(mPromoteStep == PROMOTE.CONT)
    {
      if(mAnmRebirthWinCmn.playLoop)
      {
        mAnmRebirthWinCmn.playOutTime = mAnmRebirthWinCmn.duration;
        mAnmRebirthWinCmn.autoPlay = true;
        mAnmRebirthWinCmn.playLoop = false;
        //  効果音
        SoundManager.Play("srb_se_click");
      }
    }
  }

  //  突破/成長アイテムを選択した後、確認状態に切り替える
  void ClickGrowthConfirm()
  {
    // A confirmation already open is left untouched.
    if(mGrowthConfirm) return;

    //  使用確認画面
    mScnGrowthInfo.transform.GetComponentFromObj<UILabel>("txt_title").text = mInfoType == SceneHeroInfo.TYPE.LIMIT ? "限界突破" : "レベルアップ";
    //  使用リストのクリア
    List<Transform> children = new List<Transform>();
    foreach(Transform child in mScrGrowthInfo.transform)
    {
      children.Add(child);
      }
    foreach(Transform child in children)
    {
      ProjectUtil.destroyObj(child.gameObject);
      }
    //  使用アイテムリストのリストアップ
    int items = 10;
      Transform bar = null;
    foreach(Transform child in mScrGrowth.transform)
    {
      int num = int.Parse(child.GetComponentFromObj<UILabel>("num_use").text);
      // Only bars with a positive use count go into the confirmation list.
      if(num <= 0) continue;
      UILabel label = child.GetComponentFromObj<UILabel>("num_need");
      //  1行5つ
      if(items >= 5)
      {
        bar = UnityEngine.Object.Instantiate(mScnGrowthChkBar).transform;
        bar.SetParent(mScrGrowthInfo.transform, false);
        items = 0;
      }
      items++;
      //  アイコン生成
      Transform trans = UnityEngine.Object.Instantiate(mScnGrowthItem).transform;
      trans.name = child.name;           //  アイテムID
      ItemIcon ii = child.GetComponentFromObj<ItemIcon>("icon_item");
      if(ii != null)
      {
        // The icon sprite is copied from the selection bar's ItemIcon when one is present.
        ItemIcon.setItemIcon(trans, ii.Item);    //  アイテムスプライト
      }
      GameObject go_base = trans.findObj("base").gameObject;
      GameObject go_num = trans.findObj("num_stack").gameObject;
      // The "num_need" text minus its last character is stored as the required count per use;
      // without that label it is "1". ClickGrowthOk reads it back from this label.
      trans.GetComponent<UILabel>().text = label == null ? "1" : label.text.Substring(0, label.text.Length - 1);  //  必要数
      go_num.GetComponent<UILabel>().text = num.ToString();
      // The stack count and its base are shown only when more than one item is used.
      if(num > 1)
      {
        go_base.SetActive(true);
        go_num.SetActive(true);
      }
      else
      {
        go_base.SetActive(false);
        go_num.SetActive(false);
      }
      //  行内の配置位置 Item01～05
      trans.SetParent(bar.findObj("Item" + items.ToString("D2")), false);
    }
    //  使用リストソート配置変更
    mScrGrowthInfo.Reset();
    // The confirmation counts as open only if at least one item was listed.
    mGrowthConfirm = bar != null;
    //  現在のステータス
    mGrowthHp  = mInfoData.totalCharParam.hp;
    // Attack and defence are formatted with no decimals and parsed back to integers, rounding them
    // for display.
    mGrowthAtk = int.Parse(mInfoData.totalCharParam.physicsAttack.ToString("0"));
    mGrowthAtkM  = int.Parse(mInfoData.totalCharParam.magicAttack.ToString("0"));
    mGrowthDef = int.Parse(mInfoData.totalCharParam.physicsDefence.ToString("0"));
    mGrowthDefM  = int.Parse(mInfoData.totalCharParam.magicDefence.ToString("0"));
    mGrowthTtl = mInfoData.totalPoint;
    mScnGrowthRsltInfo.GetComponentFromObj<UILabel>("num_hp_current").text     = mGrowthHp.ToString();
    mScnGrowthRsltInfo.GetComponentFromObj<UILabel>("num_atk_current").text     = mGrowthAtk.ToString();
    mScnGrowthRsltInfo.GetComponentFromObj<UILabel>("num_m_atk_current").text   = mGrowthAtkM.ToString();
    mScnGrowthRsltInfo.GetComponentFromObj<UILabel>("num_guard_current").text     = mGrowthDef.ToString();
    mScnGrowthRsltInfo.GetComponentFromObj<UILabel>("num_m_guard_current").text   = mGrowthDefM.ToString();
    mScnGrowthRsltInfo.GetComponentFromObj<UILabel>("num_total").text       = mGrowthTtl.ToString();
    // The increase and maximum labels are cleared here.
    mScnGrowthRsltInfo.GetComponentFromObj<UILabel>("num_hp_up").text       = null;
    mScnGrowthRsltInfo.GetComponentFromObj<UILabel>("num_atk_max").text     = null;
    mScnGrowthRsltInfo.GetComponentFromObj<UILabel>("num_m_atk_max").text     = null;
    mScnGrowthRsltInfo.GetComponentFromObj<UILabel>("num_guard_max").text     = null;
    mScnGrowthRsltInfo.GetComponentFromObj<UILabel>("num_m_guard_max").text     = null;
    mScnGrowthRsltInfo.GetComponentFromObj<UILabel>("num_total_up").text    = null;
    //  効果音
    SoundManager.Play("srb_se_click");
  }

  //  アイテム使用通信
  void ClickGrowthOk()
  {
    // Clearing the flag first makes a second click do nothing until a new confirmation is built.
    if(mGrowthConfirm == false) return;
    mGrowthConfirm = false;
    if(mInfoType == SceneHeroInfo.TYPE.LIMIT)
    {
      int limitOverNum = mInfoData.userData.limitOverNum;
      //  限界突破を限界突破値に加え
      List<ProtocolItemData> items = new List<ProtocolItemData>();
      // The list is walked as row bar, then slot, then the item icon as the slot's only child;
      // empty slots are skipped.
      foreach(Transform child in mScrGrowthInfo.transform)
      {
        foreach(Transform grand in child)
        {
          if(grand.childCount <= 0) continue;
          Transform itemTrans = grand.GetChild(0);
          int num = int.Parse(itemTrans.GetComponentFromObj<UILabel>("num_stack").text);
          int val = int.Parse(itemTrans.GetComponent<UILabel>().text);
          // Each item adds its used count divided by its required count: 6 used with 3 needed adds
          // 2; a required count of 0 adds the whole count.
          limitOverNum += val > 0 ? (num / val) : (num);
          items.Add(new ProtocolItemData(int.Parse(itemTrans.name), num));//  アイテムIDと使用数
        }
      }
      DataManager.SetHeroLimitOver(mGrowth, limitOverNum, items);
      // mGrowthAuth set to 1 marks a sent limit break or level-up request.
      mGrowthAuth = 1;
      //  効果音
      SoundManager.Play("srb_se_decide");
    }
    else if(mInfoType == SceneHeroInfo.TYPE.LVUP)
    {
      List<ProtocolItemData> items = new List<ProtocolItemData>();
      foreach(Transform child in mScrGrowthInfo.transform)
      {
        foreach(Transform grand in child)
        {
          if(grand.childCount <= 0) continue;
          Transform itemTrans = grand.GetChild(0);
          items.Add(new ProtocolItemData(int.Parse(itemTrans.name), int.Parse(itemTrans.GetComponentFromObj<UILabel>("num_stack").text)));
        }
      }
      DataManager.SetHeroGrowItem(mGrowth, items);
      mGrowthAuth = 1;
      SoundManager.Play("srb_se_decide");
    }
    else if(mInfoType == SceneHeroInfo.TYPE.SKLUP)
    {
      // Any bit still set in mSklup means slot-up requests are already outstanding.
      if(mSklup != 0) return;
      //  スロットアップ
      ProtocolUserCharaData pu = getProtocolUserCharaData(mInfoData);
      foreach(Transform child in mScrGrowthInfo.transform)
      {
        foreach(Transform grand in child)
        {
          if(grand.childCount <= 0) continue;
          Transform itemTrans = grand.GetChild(0);
          int id = int.Parse(itemTrans.name);
          int item = 0;
          // Only these three item ids are sent; each maps to category 8, 6 or 7 for
          // SetPromoteExtra, and any other id is skipped.
          if(id == 125003)
          {
            item = 8;   //  奥義スロットアップ
          }
          else if(id == 125001)
          {
            item = 6;   //  必殺スロットアップ
          }
          else if(id == 125002)
          {
            item = 7;   //  連撃スロットアップ
          }
          else
          {
            continue;
          }
          // Each slot-up item is sent as its own request with a one-entry list.
          List<ProtocolItemData> items = new List<ProtocolItemData>();
          items.Add(new ProtocolItemData(id, int.Parse(itemTrans.GetComponentFromObj<UILabel>("num_stack").text)));
          DataManager.SetPromoteExtra(mInfoData.id, item, items, pu);
          // Category 6, 7 or 8 sets bit 0, 1 or 2 of mSklup, so each pending request has its own
          // flag.
          mSklup |= (1 << ((item - 6)&0x1f));
        }
      }

      //  効果音
      SoundManager.Play("srb_se_decide");
    }
  }

  //  アイテム使用通信のキャンセル
  void ClickGrowthCancel()
  {
    // Only an open confirmation is closed; otherwise no sound plays.
    if(mGrowthConfirm)
    {
      mGrowthConfirm = false;
      //  効果音
      SoundManager.Play("srb_se_cancel");
    }
  }

  // 使用アイテムを1つ増やす
  void ClickGrowthPlus()
  {
    ClickGrowthNum(1);
  }

  //  使用アイテムを1つ減らす
  void ClickGrowthMinus()
  {
    ClickGrowthNum(-1);
  }

  //  使用アイテムを最大数で
  void ClickGrowthMax()
  {
    ClickGrowthNum(2);
  }

  //  0に使用アイテムのリセット
  void ClickGrowthMin()
  {
    ClickGrowthNum(-2);
  }

  //  使用アイテム数の変更
  void ClickGrowthNum(int n)
  {
    if(UIButton.current == null) return;
    // The changed bar is kept in mScrGrowthUse, a field shared with the rest of the class.
    mScrGrowthUse = UIButton.current.transform.parent;
    int own = int.Parse(mScrGrowthUse.GetComponentFromObj<UILabel>("num_own").text);
    int num = int.Parse(mScrGrowthUse.GetComponentFromObj<UILabel>("num_use").text);
    UILabel label = mScrGrowthUse.GetComponentFromObj<UILabel>("num_need");
    // The per-use requirement is the "num_need" text minus its last character, or 1 when the label
    // is missing.
    int need = label == null ? 1 : int.Parse(label.text.Substring(0, label.text.Length - 1));
    //  最大/最小
    if(n > 1)
    {
      num = own;
    }
    else if(n < -1)
    {
      num = 0;
    }
    //  それぞれ該当処理がなければ、加算減算
    else if((num += n * need) > own)
    {
      num = own;
    }
    else if(num < 0)
    {
      num = 0;
    }
    //  使用数表示
    mScrGrowthUse.GetComponentFromObj<UILabel>("num_use").text = num.ToString();
    //  効果音
    SoundManager.Play("srb_se_click");
  }

  //  突破/成長アイテム使用演出のクリック
  void ClickGrowthAuth(GameObject obj)
  {
    // Only the first click is recorded and plays the sound; later clicks do nothing until the flag
    // is cleared.
    if(!mGrowthAuthClick)
    {
      mGrowthAuthClick = true;
      SoundManager.Play("srb_se_click");
    }
  }

  //  スロットアップ
  void ClickSklupOk()
  {
    // Refused while btnOk rejects input, outside the slot-up view, while requests are pending or
    // while a confirmation is open.
    if(btnOk() == false) return;
    if(mInfoType != SceneHeroInfo.TYPE.SKLUP) return;
    if(mSklup != 0) return;
    if(mGrowthConfirm) return;

    //  使用確認画面
    mScnGrowthInfo.transform.GetComponentFromObj<UILabel>("txt_title").text = "スキルアップ";
    //  使用リストのクリア
    List<Transform> children = new List<Transform>();
    foreach(Transform child in mScrGrowthInfo.transform)
    {
      children.Add(child);
    }
    foreach(Transform child in children)
    {
      ProjectUtil.destroyObj(child.gameObject);
    }
    //  使用アイテムリストのアップ
    Dictionary<int, int> use = new Dictionary<int, int>();
    UILabel label;
    int num;
    int own;
    num = int.Parse(mScnGrowthSklupSoul.GetComponentFromObj<UILabel>("num_use").text);
    label = mScnGrowthSklupSoul.GetComponentFromObj<UILabel>("num_ownuse");
    // The owned count is the part of "num_ownuse" before the slash; when it is above 0 the whole
    // owned amount is listed.
    own = int.Parse(label.text.Substring(0, label.text.IndexOf("/")));
    if(num > mInfoData.soulArtsLevelBase && own > 0) use[125003] = own;
    num = int.Parse(mScnGrowthSklupAct.GetComponentFromObj<UILabel>("num_use").text);
    label = mScnGrowthSklupAct.GetComponentFromObj<UILabel>("num_ownuse");
    own = int.Parse(label.text.Substring(0, label.text.IndexOf("/")));
    if(num > mInfoData.actionSkillLevelBase && own > 0) use[125001] = own;
    num = int.Parse(mScnGrowthSklupAuto.GetComponentFromObj<UILabel>("num_use").text);
    label = mScnGrowthSklupAuto.GetComponentFromObj<UILabel>("num_ownuse");
    own = int.Parse(label.text.Substring(0, label.text.IndexOf("/")));
    if(num > mInfoData.autoAttackLevelBase && own > 0) use[125002] = own;
    int items = 10;
    Transform bar = null;
    // Rows and slots are laid out the same way as in ClickGrowthConfirm.
    foreach(KeyValuePair<int, int> u in use)
    {
      //  1行5つ
      if(items >= 5)
      {
        bar = UnityEngine.Object.Instantiate(mScnGrowthChkBar).transform;
        bar.SetParent(mScrGrowthInfo.transform, false);
        items = 0;
      }
      items++;
      //  アイコン生成
      Transform trans = UnityEngine.Object.Instantiate(mScnGrowthItem).transform;
      trans.name = u.Key.ToString();           //  アイテムID
      ItemIcon.setItemIcon(trans, ItemUtil.GetItemModel(u.Key));
      GameObject go_base = trans.findObj("base").gameObject;
      GameObject go_num = trans.findObj("num_stack").gameObject;
      go_num.GetComponent<UILabel>().text = u.Value.ToString();
      //  アイテム数表示
      if(u.Value > 1)
      {
        go_base.SetActive(true);
        go_num.SetActive(true);
      }
      else
      {
        go_base.SetActive(false);
        go_num.SetActive(false);
      }
      //  行内の配置位置 Item01～05
      trans.SetParent(bar.findObj("Item" + items.ToString("D2")), false);
    }
    // The confirmation opens only if at least one skill raised its level and has items owned.
    mGrowthConfirm = bar != null;
    //  使用リストソート配置変更
    mScrGrowthInfo.Reset();
    //  効果音
    SoundManager.Play("srb_se_decide");
  }

  //  アイテムスロットアップ項目増減
  void ClickSklupPlus()
  {
    ClickSklupNum(1);
  }
  void ClickSklupMinus()
  {
    ClickSklupNum(-1);
  }

  //  アイテムスロットアップ項目最大最小化
  void ClickSklupMax()
  {
    ClickSklupNum(2);
  }
  void ClickSklupMin()
  {
    ClickSklupNum(-2);
  }

  //  スロットアップ使用数の変更
  void ClickSklupNum(int n)
  {
    if(UIButton.current == null) return;
    // The panel whose level changes is the pressed button's grandparent; either missing parent
    // stops the handler.
    Transform trans = UIButton.current.transform.parent;
    if(trans == null) return;
    trans = trans.parent;
    if(trans == null) return;
    setSklupNum(trans, n);

    // The slot-up button is enabled when any of the three skills has a use value above its base
    // level, and disabled when none does.
    if(int.Parse(mScnGrowthSklupSoul.GetComponentFromObj<UILabel>("num_use").text) > mInfoData.soulArtsLevelBase)
    {
      mBtnGrowthSklup.enabled = true;
    }
    else if(int.Parse(mScnGrowthSklupAct.GetComponentFromObj<UILabel>("num_use").text) > mInfoData.actionSkillLevelBase)
    {
      mBtnGrowthSklup.enabled = true;
    }
    else if(int.Parse(mScnGrowthSklupAuto.GetComponentFromObj<UILabel>("num_use").text) > mInfoData.autoAttackLevelBase)
    {
      mBtnGrowthSklup.enabled = true;
    }
    else
    {
      mBtnGrowthSklup.enabled = false;
    }
    //  効果音
    SoundManager.Play("srb_se_click");
  }
}
