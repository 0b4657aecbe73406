/*
 * Fills one exchange row of a medal shop UI from an ItemShopOneData. The row shows the price, the
 * remaining exchange count, the time until the sale ends, the item or character card, the payment
 * item icon and a reset-interval badge. UpdateTexts does all the work. Start calls it only when
 * OneData was assigned before Start and showSetupFlag is true, and callers can also call it
 * directly to refresh the row. For character items, a clicked card icon leads to
 * ClickCharaIconDetailInfo, which reads the id that UpdateTexts stored on the icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MedalBarData : ProjectBehaviour
{
    /// <summary>
    /// Root of the row's UI; every label and icon lookup in UpdateTexts searches under this
    /// transform.
    /// </summary>
    [SerializeField]
    GameObject mMedalBar;
    /// <summary>
    /// Prefab that is instantiated under icon_card when that container has no child yet.
    /// </summary>
    public GameObject mCardIcon;

    private ItemShopOneData oneData;
    /// <summary>
    /// Controls whether the exchange button is shown and whether a card icon gets a detail-click
    /// handler; Start passes it to UpdateTexts.
    /// </summary>
    public bool btnFlag = true;
    /// <summary>
    /// When false, Start skips the automatic fill, so the row stays blank until UpdateTexts is
    /// called directly.
    /// </summary>
    public bool showSetupFlag = true;
    public ItemShopOneData OneData {
        get {
            return oneData;
        }
        set {
            oneData = value;
        }
    }
    public override void Initialize()
    {
    }

    void Start()
    {
        // OneData is null unless it was set before Start ran; in that case nothing is filled here.
        if (null != oneData && showSetupFlag)
        {
            UpdateTexts(oneData, btnFlag);
        }
    }

    void Update()
    {
    }

    public void UpdateTexts(ItemShopOneData data, bool btnFlag)
    {
        // 交換に必要な枚数を反映
        ProjectUtil.findObj(mMedalBar.transform, "num_medal").GetComponent<UILabel>().text = data.price.ToString();

        // An exchangeable count of -1 is shown as unlimited instead of as a number.
        if (data.getExchangeableNum() == -1)
        {
            mMedalBar.transform.Find("all_change").Find("num_itemtime").GetComponent<UILabel>().text = "無制限";
        }
        else
        {
            mMedalBar.transform.Find("all_change").Find("num_itemtime").GetComponent<UILabel>().text = data.getExchangeableNum().ToString() + "回";
        }
        if (ItemUtil.GetItemKind(data.itemId) == ItemKind.PRESET)
        {
            List<ItemData> presetItemList = ItemUtil.CreateItemListByPreset(data.itemId, 1);
            // The stack badge appears only when the preset expands to exactly one item whose count
            // is above 1. For example, one entry with num 5 shows "5", while two entries or a
            // single entry of 1 hide the badge.
            if (presetItemList.Count == 1 && presetItemList[0].num > 1)
            {
                mMedalBar.transform.Find("ItemIconStack").gameObject.SetActive(true);
                mMedalBar.transform.Find("ItemIconStack").Find("num_stack").GetComponent<UILabel>().text = presetItemList[0].num.ToString();

            }
            else
            {
                mMedalBar.transform.Find("ItemIconStack").gameObject.SetActive(false);
            }
        }
        else
        {
            mMedalBar.transform.Find("ItemIconStack").gameObject.SetActive(false);
        }
        // 終了期限。秒指定は考慮しない。
        DateTime now = TimeManager.Now;
        // sellEndTime is read as a DateTime.ToBinary encoding, and the difference from
        // TimeManager.Now drives the remaining-time text.
        DateTime sellEndTime = DateTime.FromBinary((long)data.sellEndTime);
        TimeSpan timeSpan = sellEndTime - now;
        // Only the largest nonzero unit is shown, and smaller units are truncated. For example, 1
        // day 23 hours gives time_d=1 and shows "1日". 0 days 3 hours 20 minutes shows "3時間", and 0
        // days 0 hours 45 minutes shows "45分".
        int time_d = timeSpan.Days;
        int time_h = 0;
        if (time_d <= 0)
        {
            time_h = timeSpan.Hours;
        }
        int time_m = 0;
        if (time_h <= 0)
        {
            time_m = timeSpan.Minutes;
        }
        // End times in the year 2030 or later hide the countdown label and number and show the
        // unlimited text instead.
        if (sellEndTime.Year >= 2030)
        {
            mMedalBar.transform.Find("all_time").Find("txt_itemtime_at").gameObject.SetActive(false);
            mMedalBar.transform.Find("all_time").Find("num_itemtime").gameObject.SetActive(false);
            mMedalBar.transform.Find("all_time").Find("txt_nondead").gameObject.SetActive(true);
            mMedalBar.transform.Find("all_time").Find("txt_nondead").GetComponent<UILabel>().text = "無制限";
        }
        else
        {
            mMedalBar.transform.Find("all_time").Find("txt_itemtime_at").gameObject.SetActive(true);
            mMedalBar.transform.Find("all_time").Find("num_itemtime").gameObject.SetActive(true);
            mMedalBar.transform.Find("all_time").Find("txt_nondead").gameObject.SetActive(false);
            if (time_d > 0)
            {
                mMedalBar.transform.Find("all_time").Find("num_itemtime").GetComponent<UILabel>().text = time_d.ToString() + "日";
            }
            else if (time_d <= 0 && time_h > 0)
            {
                mMedalBar.transform.Find("all_time").Find("num_itemtime").GetComponent<UILabel>().text = time_h.ToString() + "時間";
            }
            else if (time_d <= 0 && time_h <= 0)
            {
                mMedalBar.transform.Find("all_time").Find("num_itemtime").GetComponent<UILabel>().text = time_m.ToString() + "分";
            }
        }
        // Character items are shown as a card icon instead of an item sprite, so the item frame
        // and sprite are hidden.
        if (ItemUtil.GetItemKind(data.itemId) == ItemKind.CHARA)
        {
            ProjectUtil.findObj(mMedalBar.transform, "txt_itemname").GetComponent<UILabel>().text = ItemUtil.GetItemModel(data.itemId).GetItemName();
            ProjectUtil.findObj(mMedalBar.transform, "Itemframe").gameObject.SetActive(false);
            ProjectUtil.findObj(mMedalBar.transform, "icon_item").gameObject.SetActive(false);
            CharBaseData charBaseData = ItemUtil.GetItemModel(data.itemId) as CharBaseData;
            CharData charData = null;
            // A minimal level-1 character record is built only to feed the card icon's display; it
            // is not the user's own character.
            UserCharaData ucd = new UserCharaData();
            ucd.charaId = data.itemId;
            ucd.level = 1;
            ucd.promoteItem = new bool[1];
            ucd.promoteNum = 1;
            CityRateParam crp = new CityRateParam();
            crp.Clear();
            charData = new CharData(charBaseData, ucd, crp);
            // 表示オブジェクトの準備
            GameObject cardIcon = null;
            {
                ProjectUtil.SetLayer(cardIcon, LayerMask.NameToLayer("CmnWindow"));
                // The first child of icon_card is reused across calls, so repeated UpdateTexts
                // calls on the same row do not pile up card icons.
                if (mMedalBar.transform.Find("icon_card").childCount >= 1)
                {
                    cardIcon = mMedalBar.transform.Find("icon_card").GetChild(0).gameObject;
                    if (cardIcon == null)
                    {
                        cardIcon = Instantiate(mCardIcon);
                        cardIcon.transform.SetParent(mMedalBar.transform.Find("icon_card"));
                        string errorString = "[Error][MedalBarData::UpdateTexts]設定されているはずのアイコン情報取得に失敗しました。";
                        Debug.Log(errorString);
                    }
                    cardIcon.gameObject.SetActive(true);
                }
                else
                {
                    // On first use, a fresh icon from mCardIcon is parented under icon_card with
                    // unit scale and a fixed local offset.
                    cardIcon = Instantiate(mCardIcon);
                    cardIcon.SetActive(true);
                    cardIcon.transform.SetParent(mMedalBar.transform.Find("icon_card"));
                    cardIcon.transform.localScale = new Vector3(1, 1, 1);
                    cardIcon.transform.localPosition = new Vector3(1, 0, 1);
                }
                // カード情報を流し込む
                ProjectUtil.findObj(cardIcon.transform, "Card").GetComponent<CharCardIcon>().info = charData;
                // BsGUIButtonCommonParam and, with btnFlag, the click handler are added once per
                // icon and reused on later calls; GetComponent in the click handler reads this one.
                BsGUIButtonCommonParam param = cardIcon.GetComponent<BsGUIButtonCommonParam>();
                if (param == null)
                {
                    param = cardIcon.AddComponent<BsGUIButtonCommonParam>();
                }
                // The id is overwritten on every call, so a reused icon always opens the details
                // of the character currently shown.
                param.id = charData.id;

                // 詳細表示ボタンの追加
                if (btnFlag && cardIcon.GetComponent<NGUIOnClick>() == null)
                {
                    cardIcon.AddComponent<NGUIOnClick>().addLong(ClickCharaIconDetailInfo);
                }
                cardIcon.name = charBaseData.charName;
                ProjectUtil.findObj(mMedalBar.transform, "txt_iteminfo").GetComponent<UILabel>().text = "英霊を獲得することができます";
                // アイコンのレイヤーを戻す
                ProjectUtil.SetLayer(cardIcon, LayerMask.NameToLayer("CmnMenu"));


                // The owned-count badge is hidden for characters.
                ProjectUtil.findObj(mMedalBar.transform, "ItemIconhave").gameObject.SetActive(false);
            }
        }
        else
        {
            // 詳細表示のアイテム情報の入力を行う
            if (ItemUtil.GetItemKind(data.itemId) == ItemKind.PVP_LOTTERY_CARD)
            {
                // PVPカードのくじを販売時は所持数を表示しない
                ProjectUtil.findObj(mMedalBar.transform, "txt_itemname").GetComponent<UILabel>().text = ItemUtil.GetItemModel(data.itemId).GetItemName();
                // The owned-count badge is also hidden for PVP lottery cards.
                ProjectUtil.findObj(mMedalBar.transform, "ItemIconhave").gameObject.SetActive(false);
            }
            else
            {
                ProjectUtil.findObj(mMedalBar.transform, "txt_itemname").GetComponent<UILabel>().text = ItemUtil.GetItemModel(data.itemId).GetItemName();

                // アイテムIDが70000以上、80000未満であればアイテムの所持数を表示しない。
                bool hiddenItemHaveIndicator = (data.itemId >= 70000 && data.itemId < 80000);

                ProjectUtil.findObj(mMedalBar.transform, "ItemIconhave").gameObject.SetActive(!hiddenItemHaveIndicator);

                // Items the user does not own show a count of 0.
                int userItemNum = (null != DataManager.GetUserItem(data.itemId)) ? DataManager.GetUserItem(data.itemId).num : 0;
                ProjectUtil.findObj(mMedalBar.transform, "ItemIconhave").Find("num_stack").GetComponent<UILabel>().text = "所持数 " + userItemNum.ToString();
            }
            ProjectUtil.findObj(mMedalBar.transform, "Itemframe").gameObject.SetActive(true);
            ProjectUtil.findObj(mMedalBar.transform, "icon_item").gameObject.SetActive(true);
            if (mMedalBar.transform.Find("icon_card").childCount >= 1)
            {
                // A card icon left from an earlier character row is hidden, not destroyed, so a
                // later character call can reuse it.
                mMedalBar.transform.Find("icon_card").GetChild(0).gameObject.SetActive(false);
            }
            // アイテムSpriteの作成
            {
                Transform target = ProjectUtil.findObj(mMedalBar.transform, "icon_item");
                ItemIcon.setItemIcon(target, ItemUtil.GetItemModel(data.itemId));

                // HsDragScroll is added only if missing, so repeated refreshes keep a single
                // component on the icon.
                if (target.GetComponent<HsDragScroll>() == null)
                {
                    target.gameObject.AddComponent<HsDragScroll>();
                }
                ProjectUtil.findObj(mMedalBar.transform, "txt_iteminfo").GetComponent<UILabel>().text = ItemUtil.GetItemModel(data.itemId).GetItemInfo();
            }
        }
        // 交換に利用するアイテムの画像をセット
        ItemIcon.setItemIcon(ProjectUtil.findObj(mMedalBar.transform, "img_medal"), ItemUtil.GetItemModel(data.price_item_id));

        // btnFlag hides the exchange button entirely, for example for display-only rows.
        mMedalBar.transform.Find("Btn_change").gameObject.SetActive(btnFlag);
        if (mMedalBar.transform.Find("Btn_change").GetComponent<HsDragScroll>() == null)
        {
            mMedalBar.transform.Find("Btn_change").gameObject.AddComponent<HsDragScroll>();
        }

        // reset表示
        GameObject icon_reset = ProjectUtil.findObj(mMedalBar.transform, "icon_reset").gameObject;
        // A resetType not listed here leaves icon_reset in whatever state an earlier call set.
        switch (data.resetType)
        {
            case (int)ItemShopData.RESET_INTERVAL.NONE:
                icon_reset.SetActive(false);
                break;
            case (int)ItemShopData.RESET_INTERVAL.DAY:
                icon_reset.SetActive(true);
                icon_reset.GetComponent<UISprite>().spriteName = "shop_icon_day";
                break;
            case (int)ItemShopData.RESET_INTERVAL.WEEK:
                icon_reset.SetActive(true);
                icon_reset.GetComponent<UISprite>().spriteName = "shop_icon_week";


                break;
            case (int)ItemShopData.RESET_INTERVAL.MONTH:
                icon_reset.SetActive(true);
                icon_reset.GetComponent<UISprite>().spriteName = "shop_icon_month";
                break;
        }
    }


    /// <summary>
    /// Opens the hero info screen in view mode for the clicked card. It reads the character id that
    /// UpdateTexts stored in BsGUIButtonCommonParam on the same icon.
    /// </summary>
    private void ClickCharaIconDetailInfo(GameObject obj)
    {
        int charaId = obj.GetComponent<BsGUIButtonCommonParam>().id;
        // 詳細に必要な粗製データの準備
        SceneHeroInfoParam param = new SceneHeroInfoParam();
        CharBaseData charBaseData = ItemUtil.GetItemModel(charaId) as CharBaseData;
        UserCharaData userSoulData = new UserCharaData();
        userSoulData.charaId = charaId;
        // The preview is built as a maxed-out showcase: the level is the MaxLv for limit-over 4,
        // with four promotions and all skill levels at 1, independent of anything the user owns.
        userSoulData.level = CharBaseData.MaxLv(charBaseData.rarelity, charBaseData.charType, 4);
        userSoulData.limitOverNum = 4;
        userSoulData.promoteItem = new bool[6];
        userSoulData.promoteNum = 4;
        userSoulData.soulArtsLevel = 1;
        userSoulData.actionSkillLevel = 1;
        userSoulData.autoAttackLevel = 1;
        CityRateParam crp = new CityRateParam();
        crp.Clear();
        CharData charData = null;
        charData = new CharData(charBaseData, userSoulData, crp);
        param.infoData = charData;
        param.isView = true;
        // 詳細画面の開始
        SceneManager.GetInstance().ActiveScene(typeof(SceneHeroInfo), param);
    }
}
