/*
 * Runs a quest detail popup: SetData fills the quest labels, the clear conditions and the
 * drop-item scroll list, and starts loading one card texture bundle per distinct enemy id.
 * ProjectUpdate, which must be driven from outside every frame, waits until all those bundles are
 * loaded and only then puts the textures on the seven enemy icons. SetActive opens or closes the
 * window; an animated close is finished by ProjectUpdate once the close animation stops, and every
 * close unloads the bundles recorded in monsterId. Initialize(Camera) must run before the other
 * methods, since it builds the texture list, the scroll control and the animation reference they
 * use.
 */
using System.Collections.Generic;

public class BsGUIQuestDetail : ProjectBehaviour
{
    //*************************************************************************************************
    // Constants
    //*************************************************************************************************

    private const int MONSTER_NUM = 7;

    /// <summary>
    /// A bundle path is this prefix plus the enemy id padded to four digits, so id 12 gives
    /// "card_questinfo_0012" and id 0 gives the "0000" card shown in unused slots.
    /// </summary>
    public const string BASE_TEX_PATH = "Textures/CharImage/QuestInfo/card_questinfo_";

    //*************************************************************************************************
    // Variavle
    //*************************************************************************************************

    // for param
    private QuestData questData = null;
    /// <summary>
    /// Indexed the same as the icons, so textures[0] belongs to "enemy_icon01".
    /// </summary>
    private List<UITexture> textures = null;
    /// <summary>
    /// Distinct ids whose bundles were requested by SetData, including 0 for the empty card;
    /// SetActive uses it to unload them on close.
    /// </summary>
    private List<int> monsterId = null;
    /// <summary>
    /// False while icon textures are still waiting for their bundles; ProjectUpdate checks it to
    /// decide whether to try again.
    /// </summary>
    private bool isDispEnemy = false;

    // for NGUI Parts
    private UnityEngine.Transform scrollTrf = null;
    private UnityEngine.Transform nameTrf = null;

    // for control
    private FitsScrollView scrollCtrl = null;

    // for anim
    private UnityEngine.Animation anim = null;
    /// <summary>
    /// Set while the close animation plays, so ProjectUpdate knows to deactivate the object once it
    /// stops.
    /// </summary>
    private bool isOutAnim = false;

    //*************************************************************************************************
    // method
    //*************************************************************************************************
  
    /**
     * Intialize
     */
    public override void Initialize()
    {
        // 何もしない
    }

    /**
     * カメラベースのIntialize
     * @param inCamera カメラ
     */
    public void Initialize(UnityEngine.Camera inCamera)
    {
        // 非表示
        this.gameObject.SetActive(false);

        // とじる用
        EventDelegate.Add(ProjectUtil.findObj(this.gameObject.transform, "Btn_close").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickButton));

        // モンスター画像
        this.monsterId = new List<int>();
        // Starts true so ProjectUpdate does nothing until SetData asks for new textures.
        this.isDispEnemy = true;
        this.textures = new List<UITexture>();
        for (int num = 0; num < BsGUIQuestDetail.MONSTER_NUM; ++num)
        {
            // (num + 1).ToString("D2") turns index 0 into "enemy_icon01".
            UnityEngine.GameObject obj = ProjectUtil.findObj(this.transform, "enemyinfo").Find("enemy_icon" + (num + 1).ToString("D2")).gameObject;

            // キラつける
            this.textures.Add(obj.GetComponent<UITexture>());
            this.textures[num].mainTexture = null;
            // Each icon gets its own material instance, so a change to one icon's material does
            // not reach the others.
            this.textures[num].material = new UnityEngine.Material(UnityEngine.Shader.Find("SRB/CardKira"));
            CharUtil.setTex(this.textures[num], null, null, null);

            // なんかついかごちゃごちゃ
            obj.AddComponent<NGUIOnClick>().add(this.MonsterButton);
            // The stored index lets MonsterButton look up the matching entry of
            // questData.enemyIdList.
            obj.AddComponent<BsGUIButtonCommonParam>().id = num;
        }

        // 名前ようおっくす
        this.nameTrf = ProjectUtil.findObj(this.transform, "enemynameinfo");
        this.nameTrf.gameObject.SetActive(false);

        // アニメーション用
        this.anim = this.GetComponent<UnityEngine.Animation>();
        this.isOutAnim = false;

        // 項目用
        this.scrollTrf = ProjectUtil.findObj(this.transform, "ScrollView");
        this.scrollCtrl = this.scrollTrf.GetComponent<FitsScrollView>();
        this.scrollCtrl.enabled = true;
        this.scrollCtrl.Initialize(inCamera, null);
        UnityEngine.Vector3 col = this.scrollCtrl.GetCollisonSize();
        // Keeps the collider width and depth from the scroll control but sets its height to 150.
        col.y = 150.0f;
        this.scrollCtrl.SetCollisonSize(col);
    }

    /**
     * Update
     **/
    public void ProjectUpdate()
    {
        // アニメーションが終わってるならやり直し
        if (this.isOutAnim && !this.anim.isPlaying)
        {
            // Passing isAnim false deactivates the object at once; the unload loop this triggers
            // finds monsterId already cleared by the animated close.
            this.SetActive(false, false);
            this.isOutAnim = false;
        }

        // アニメーションが終わってるならやり直し
        if (this.isOutAnim && !this.anim.isPlaying)
        {
            this.SetActive(false, false);
            this.isOutAnim = false;
        }

        // モンスター表示してないなら表示判定
        if (!this.isDispEnemy)
        {
            bool isLoaded = true;
            // With an empty list isLoaded stays true, so the icons are filled on the first pass.
            foreach (int id in this.monsterId)
            {
                string path = BsGUIQuestDetail.BASE_TEX_PATH + id.ToString("D4");
                if (!AssetUtil.CheckAssetBundleLoaded(path))
                {
                    isLoaded = false;
                    break;
                }
            }
            if (isLoaded)
            {
                // 表示
                for (int num = 0; num < BsGUIQuestDetail.MONSTER_NUM; ++num)
                {
                    UnityEngine.GameObject obj = ProjectUtil.findObj(this.transform, "enemyinfo").Find("enemy_icon" + (num + 1).ToString("D2")).gameObject;
                    // Slots past the end of enemyIdList take the "0000" card, the same bundle that
                    // SetData records under id 0.
                    if (num < this.questData.enemyIdList.Count)
                    {
                        string path = BsGUIQuestDetail.BASE_TEX_PATH + this.questData.enemyIdList[num].ToString("D4");
                        if (AssetUtil.CheckAssetBundleLoaded(path))
                        {
                            UnityEngine.Object tex = AssetUtil.GetAssetBundle(path);
                            if (tex != null)
                            {
                                CharUtil.setTex(this.textures[num], tex, null, null);
                                obj.SetActive(true);
                                this.textures[num].enabled = true;
                            }
                        }
                    }
                    else
                    {
                        string path = "Textures/CharImage/QuestInfo/card_questinfo_0000";
                        if (AssetUtil.CheckAssetBundleLoaded(path))
                        {
                            UnityEngine.Object tex = AssetUtil.GetAssetBundle(path);
                            if (tex != null)
                            {
                                CharUtil.setTex(this.textures[num], tex, null, null);
                                obj.SetActive(true);
                                this.textures[num].enabled = true;
                            }
                        }
                    }
                }
                // Set only after a full pass, so while any bundle is still loading the check
                // repeats on later frames.
                this.isDispEnemy = true;
            }
        }
    }

    /**
     * ボタンをおした
     **/
    public void ClickButton()
    {
        // Closes with the animation; the object stays active until ProjectUpdate sees the
        // animation end.
        this.SetActive(false, true);
    }

    /**
     * モンスターをおした
     **/
    public void MonsterButton(UnityEngine.GameObject obj)
    {
        int id = obj.GetComponent<BsGUIButtonCommonParam>().id;
        // Icons with no enemy in their slot are ignored.
        if (id < this.questData.enemyIdList.Count)
        {
            float x = obj.transform.localPosition.x;

            // Assumes the item model for an enemy id is a CharBaseData; the name label is read
            // from it.
            CharBaseData charData = ItemUtil.GetItemModel(this.questData.enemyIdList[id]) as CharBaseData;
            nameTrf.Find("txt_enemyname").GetComponent<UILabel>().text = charData.charName;

            // Moves only the x of the name plate, so it sits above the tapped icon at its original
            // height.
            UnityEngine.Vector3 pos = nameTrf.localPosition;
            pos.x = x;
            nameTrf.localPosition = pos;

            this.nameTrf.gameObject.SetActive(true);

            SoundManager.Play("srb_se_click");
        }
    }

    /**
     * 項目ボタンをタッチ
     **/
    public void ItemButton(UnityEngine.GameObject obj)
    {
        int id = obj.GetComponent<BsGUIButtonCommonParam>().id;

        // Shows the "ItemInfo" child of the tapped entry and hides every other one, so at most one
        // description is open. The id is the item's index in itemIdList, which matches its scroll
        // index because SetData adds the entries in that order.
        for (int num = 0; num < this.scrollCtrl.GetObjNum(); ++num)
        {
            UnityEngine.GameObject itemObj = this.scrollCtrl.GetObj(num);
            UnityEngine.Transform infoObj = itemObj.transform.Find("ItemInfo");
            infoObj.gameObject.SetActive(num == id);
        }

        SoundManager.Play("srb_se_click");
    }

    /**
     * アクティブのセット
     * @params isActive Activeにするかどうか
     **/
    public void SetActive(bool isActive, bool isAnim = true)
    {
        // An animated open activates the object before playing; an animated close leaves it
        // active, and ProjectUpdate turns it off later.
        if (isAnim)
        {
            if (isActive)
            {
                this.gameObject.SetActive(true);
                this.anim.Play("cmn_window_open_black");
                SoundManager.Play("srb_se_dialog_disp");
                this.isOutAnim = false;
            }
            else
            {
                this.anim.Play("cmn_window_close_black");
                SoundManager.Play("srb_se_dialog_close");
                this.isOutAnim = true;
            }
        }
        else
        {
            this.gameObject.SetActive(isActive);
        }

        // The scroll control follows the requested state at once, even while the close animation
        // is still playing.
        this.scrollCtrl.SetActive(isActive);

        // テクスチャ放棄する
        if (isActive)
        {
            // 表示した瞬間
            this.scrollCtrl.SetPositionIndex(0);
        }
        else
        {
            // Unloads each bundle SetData requested, then clears the list so the next SetData
            // starts with none recorded.
            foreach (int id in this.monsterId)
            {
                string path = BsGUIQuestDetail.BASE_TEX_PATH + id.ToString("D4");
                AssetUtil.UnloadAssetBundle(path, GetType(), true);
            }
            this.monsterId.Clear();
            this.nameTrf.gameObject.SetActive(false);
        }
    }

    /**
     * 情報を設定
     * @params inData 機能情報
     **/
    public void SetData(QuestData inData, GuildTowerInfo.FloorInfo inFloor = null)
    {
        this.questData = inData;
        // Makes ProjectUpdate fill the icons again once the new bundles are loaded.
        this.isDispEnemy = false;

        UnityEngine.GameObject questObj = ProjectUtil.findObj(this.transform, "questinfo").gameObject;

        // For a tower floor the quest number labels are hidden and the floor's hierarchy name is
        // shown in place of the quest name.
        if (inFloor != null)
        {
            questObj.transform.Find("num_quest").gameObject.SetActive(false);
            questObj.transform.Find("txt_quest").gameObject.SetActive(false);
            questObj.transform.Find("txt_quest_name").GetComponent<UILabel>().text = GuildTowerConfig.getHierarchyName(inFloor.hierarchyNum);
        }
        else
        {
            questObj.transform.Find("num_quest").GetComponent<UILabel>().text = this.questData.questNumberName;
            questObj.transform.Find("txt_quest_name").GetComponent<UILabel>().text = this.questData.questName;
        }

        UnityEngine.GameObject enemyObj = ProjectUtil.findObj(this.transform, "enemyinfo").gameObject;
        // The label is named "num_stamina" but shows waveNum; it turns yellow-green (#E6FF00) when
        // the chapter's isCampaignByStamina is set, otherwise it stays white.
        enemyObj.transform.Find("num_stamina").GetComponent<UILabel>().text = this.questData.waveNum.ToString();
        UnityEngine.Color waveColor = UnityEngine.Color.white;
        if (this.questData.chapter.isCampaignByStamina)
        {
            UnityEngine.ColorUtility.TryParseHtmlString("#E6FF00", out waveColor);
        }
        enemyObj.transform.Find("num_stamina").GetComponent<UILabel>().color = waveColor;

        // フィニッシュする？
        bool isFinish = false;
        if (null != inFloor)
        {
            isFinish = false;
        }
        else
        {
            // Floor data never shows the "fnt_get" mark; a quest shows it only in the CLEAR or
            // COMPLETE state.
            isFinish = this.questData.questState == BsConstans.QUEST_STATE.CLEAR || this.questData.questState == BsConstans.QUEST_STATE.COMPLETE;
        }
        ProjectUtil.findObj(this.transform, "fnt_get").gameObject.SetActive(isFinish);

        ItemModel model = ItemUtil.GetItemModel(this.questData.firstClearItemId);
        // Shows "なし" when no item model is found for firstClearItemId; otherwise "name×count", for
        // example a count of 3 gives "name×3".
        string text = "なし";
        if (model != null)
        {
            text = model.GetItemName();
            text += "×";
            text += this.questData.firstClearItemNum.ToString();
        }
        ProjectUtil.findObj(this.transform, "txt_clearitem").GetComponent<UILabel>().text = text;

        // 条件
        bool isDammyDeck = this.questData.IsDummyDeck();
        bool isOneTime = this.questData.questDisableType != BsConstans.QUEST_DISABLE_TYPE.NONE;
        bool isGuest = this.questData.IsGuest();
        bool isNoContinue = this.questData.disableContinue;
        bool isNoSubMember = this.questData.disableHelper;
        string condition = string.Empty;

        // Each active condition adds its text and a full-width space, so the label keeps a
        // trailing space and is empty when no condition holds.
        if (isDammyDeck) { condition += "パーティ固定　"; }
        if (isOneTime) { condition += "１回限定　"; }
        if (isGuest) { condition += "ゲスト　"; }
        if (isNoContinue) { condition += "コンティニュー不可　"; }
        if (isNoSubMember) { condition += "サブメンバー不可　"; }

        ProjectUtil.findObj(this.transform, "txt_condition").GetComponent<UILabel>().text = condition;

        // モンスター
        for (int num = 0; num < BsGUIQuestDetail.MONSTER_NUM; ++num)
        {
            UnityEngine.GameObject obj = ProjectUtil.findObj(this.transform, "enemyinfo").Find("enemy_icon" + (num + 1).ToString("D2")).gameObject;
            // Every icon starts hidden with its texture off; ProjectUpdate turns them back on once
            // the bundles are loaded.
            obj.SetActive(false);
            this.textures[num].enabled = false;
            if (num < this.questData.enemyIdList.Count)
            {
                int id = this.questData.enemyIdList[num];
                // Repeated ids load one bundle: enemyIdList [5, 5, 9] records 5 and 9 once each,
                // then 0 for the first empty slot.
                if (!this.monsterId.Contains(id))
                {
                    this.monsterId.Add(id);
                    string path = BsGUIQuestDetail.BASE_TEX_PATH + id.ToString("D4");
                    AssetUtil.LoadAssetBundle(path, AssetManager.OWNER.SceneBattleSelector, 0);
                }

                // 当たり判定有効
                obj.GetComponent<UnityEngine.BoxCollider>().enabled = true;
            }
            else
            {
                // なしを読み込む
                if (!this.monsterId.Contains(0))
                {
                    this.monsterId.Add(0);
                    string path = "Textures/CharImage/QuestInfo/card_questinfo_0000";
                    AssetUtil.LoadAssetBundle(path, AssetManager.OWNER.SceneBattleSelector, 0);
                    break;
                }

                // 当たり判定無効
                obj.GetComponent<UnityEngine.BoxCollider>().enabled = false;
            }
        }

        // 項目情報を設定
        this.scrollCtrl.Clear();
        for (int num = 0; num < this.questData.itemIdList.Count; ++num)
        {
            UnityEngine.Transform iconTrf = AssetUtil.InstantiateAssetBundle("ItemIcon_Drag", null).transform;
            iconTrf.Find("ItemInfo").gameObject.SetActive(false);
            UISprite iconSprite = iconTrf.GetComponent<UISprite>();
            ItemModel itemModel = ItemUtil.GetItemModel(this.questData.itemIdList[num]);
            // An entry with no item model is still added to the scroll list, but it gets no click
            // handler or text, so it keeps its place in the indexing ItemButton uses.
            if (itemModel != null)
            {
                ItemIcon.setItemIcon(iconSprite.transform, itemModel, null);
                iconTrf.gameObject.AddComponent<NGUIOnClick>().add(this.ItemButton);
                iconTrf.gameObject.AddComponent<BsGUIButtonCommonParam>().id = num;

                UnityEngine.Transform infoTrf = iconTrf.Find("ItemInfo");
                infoTrf.Find("txt_itemname").GetComponent<UILabel>().text = itemModel.GetItemName();
                infoTrf.Find("txt_iteminfo").GetComponent<UILabel>().text = itemModel.GetItemInfo();
            }
            this.scrollCtrl.Add(iconTrf.gameObject);
        }
    }
}
