/*
 * Runs the pause menu as a state machine on proc. The four-argument Initialize attaches a
 * PauseWinAnim to the pause window and another to the confirm dialog, wires the button clicks and
 * sets a caution text for some game types. Open and Close are called from outside, and the click
 * handlers move proc to RESTART, CONFIRM, ABORT or back to OPEN for callers to poll through
 * IsRestart and IsAbort. ProjectUpdate also shows a skill-info panel while a character button is
 * held: in OPEN at once, and while not paused after 0.5 s, by reactivating this object. Both
 * animations advance only through ProjectUpdate.
 */
using UnityEngine;

/// <summary>
/// ポーズウィンドウ
/// </summary>
public class PauseWindow : ProjectBehaviour
{
    /// <summary>
    /// Delay given to the incoming window so that the outgoing one starts closing first. On retire,
    /// the pause window closes at once and the confirm dialog opens 0.2 s later.
    /// </summary>
    const float crossFadeDelayTime = 0.2f;

    enum Proc
    {
        NONE,       // なし
        OPEN,       // 開く
        OPTION,     // オプションを開く
        INFO,       // 情報を開く
        CONFIRM,    // 確認ダイアログを開いている
        RESTART,    // 「やり直す」を押した
        ABORT       // 「リザルトへ」を押した
    }

    // リファレンス
    GameManager gameManager;
    CharButtonManager charButtonManager;
    CharAtlasManager charAtlasManager;
    UnityStandardAssets.ImageEffects.Blur mainCameraBlur;

    Proc proc;
    /// <summary>
    /// State to return to when the skill info closes. INFO is entered only from NONE or OPEN, so it
    /// holds one of those.
    /// </summary>
    Proc procPrev;
    PauseWinAnim pauseWinAnim;      // ポーズウィンドウのアニメ
    PauseWinAnim confirmWinAnim;    // 確認ダイアログのアニメ
    GameObject skillInfoObj;        // スキル詳細ウィンドウ
    GameObject ctrlInfoObj;         // 操作説明
    /// <summary>
    /// Button whose info is on screen. It is set before every entry into INFO, which lets the INFO
    /// case read it without a null check, and Close clears it.
    /// </summary>
    CharButtonBase holdButton;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PauseWindow()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(GameManager inGameManager, CharButtonManager inCharButtonManager, CharAtlasManager inCharAtlasManager, Camera inMainCamera)
    {
        gameManager = inGameManager;
        charButtonManager = inCharButtonManager;
        charAtlasManager = inCharAtlasManager;
        mainCameraBlur = inMainCamera.GetComponent<UnityStandardAssets.ImageEffects.Blur>();

        // ポーズのアニメーション
        pauseWinAnim = transform.Find("window_pause01").gameObject.AddComponent<PauseWinAnim>();
        // Initialize then Stop puts both animations in NONE, so IsClosed is true for both until
        // Open is called.
        pauseWinAnim.Initialize();
        pauseWinAnim.Stop();

        // 確認ダイアログのアニメーション
        confirmWinAnim = transform.Find("window_pause02").gameObject.AddComponent<PauseWinAnim>();
        confirmWinAnim.Initialize();
        confirmWinAnim.Stop();

        // 各アニメーションのオブジェクト
        Transform pauseTrans = pauseWinAnim.transform.Find("All");
        Transform confirmTrans = confirmWinAnim.transform.Find("All");

        // スキル情報
        skillInfoObj = transform.Find("Window_SkillInfo").gameObject;

        // 操作説明
        ctrlInfoObj = transform.Find("base_info").gameObject;
        // In PVP the control-info object is hidden and dropped; every later use checks it for
        // null.
        if (gameManager.GameType == GameManager.GAME_TYPE.PVP) {
            ctrlInfoObj.SetActive(false);
            ctrlInfoObj = null;
        }

        // ポーズウィンドウのボタン
        GameObject btnObj = pauseTrans.Find("Btn_start").gameObject;
        EventDelegate.Add(btnObj.GetComponent<UIButton>().onClick, ClickRestart);
        btnObj = pauseTrans.Find("Btn_retire").gameObject;
        EventDelegate.Add(btnObj.GetComponent<UIButton>().onClick, ClickRetire);
        btnObj = transform.Find("Btn_option").gameObject;
        btnObj.SetActive(false);

        // 確認ダイアログのボタン
        btnObj = confirmTrans.Find("Btn_yes").gameObject;
        EventDelegate.Add(btnObj.GetComponent<UIButton>().onClick, ClickYes);
        btnObj = confirmTrans.Find("Btn_no").gameObject;
        EventDelegate.Add(btnObj.GetComponent<UIButton>().onClick, ClickNo);

        // Selects the game types whose retire dialog gets a caution text. Within that set, PROVE
        // and PVP each have their own text, and the raid types and CHALLENGE share the last one.
        bool isCaution = (gameManager.GameType == GameManager.GAME_TYPE.PROVE || gameManager.GameType == GameManager.GAME_TYPE.PVP || gameManager.GameType.IsRaidType() || gameManager.GameType == GameManager.GAME_TYPE.CHALLENGE);
        if (isCaution) {
            UILabel txtCaution = ProjectUtil.GetComponentFromObj<UILabel>(confirmTrans.Find("txt_q"), "txt_caution");
            // The caution label is optional; when it is absent, the dialog keeps its existing
            // text.
            if (txtCaution != null) {
                if (gameManager.GameType == GameManager.GAME_TYPE.PROVE) {
                    txtCaution.text = "現在の獲得スコアは記録されません。\nよろしいですか？\n※再挑戦することはできません";
                } else if (gameManager.GameType == GameManager.GAME_TYPE.PVP) {
                    txtCaution.text = "リタイアすると敗北扱いとなります。\nよろしいですか？";
                } else {
                    txtCaution.text = "現在までに与えたダメージは記録されません。\nよろしいですか？";
                }
            }
        }

        // 非アクティブにして初期化完了
        skillInfoObj.SetActive(false);
        // Starts idle and with the object still active. The NONE branch of the first update then
        // deactivates it, because both animations are already closed.
        holdButton = null;
        proc = Proc.NONE;
        procPrev = Proc.NONE;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void ProjectUpdate()
    {
        // The state logic runs before the animations are updated at the end, so a state changed
        // here takes effect in this frame's animation step.
        switch(proc) {

        // 普段
        case Proc.NONE:
            // ポーズ表示中に非アクティブになったとき
            if(this.gameObject.activeSelf) {
                // アニメーションが両方閉じ終わっていたら非アクティブになる
                if(pauseWinAnim.IsClosed && confirmWinAnim.IsClosed) {
                    // Reached after Close: the object stays active until both close animations
                    // have finished, and only then hides.
                    if(ctrlInfoObj != null) {
                        ctrlInfoObj.SetActive(false);
                    }
                    this.gameObject.SetActive(false);
                }

            // それ以外のとき
            } else {
                // 長押しされているボタンがあればスキル情報を表示
                holdButton = charButtonManager.GetHoldCharButton();
                // When not paused, a hold must exceed 0.5 s before the info shows. This path
                // activates the object without opening the pause window or enabling the blur.
                if (holdButton != null && charButtonManager.HoldTime > 0.5f) {
                    if (SetSkillInfo(holdButton)) {
                        holdButton.Current = true;
                        if (ctrlInfoObj != null) {
                            ctrlInfoObj.SetActive(false);
                        }
                        this.gameObject.SetActive(true);
                        // When the hold ends, proc returns to NONE while the object is still
                        // active, so the next update hides it again.
                        procPrev = proc;
                        proc = Proc.INFO;
                    }
                }
            }
            break;

        // 開いている
        case Proc.OPEN:
            // 長押しされているボタンがあればスキル情報を表示
            holdButton = charButtonManager.GetHoldCharButton();
            // While paused, info shows as soon as a held button is reported, with no hold-time
            // threshold.
            if(holdButton != null) {
                if(SetSkillInfo(holdButton)) {
                    holdButton.Current = true;
                    procPrev = proc;
                    proc = Proc.INFO;
                }
            }
            break;

        // 情報表示中
        case Proc.INFO:
            // 長押しが離されたとき
            if(!holdButton.IsHold) {
                holdButton.Current = false;
                holdButton = null;
                skillInfoObj.SetActive(false);
                // Restores the state the info was opened from, NONE or OPEN.
                proc = procPrev;
            }
            break;

        // オプション選択中
        case Proc.OPTION:
            break;

        }

        // Runs every frame whatever proc is, so close animations still finish after proc has
        // returned to NONE.
        pauseWinAnim.ProjectUpdate();
        confirmWinAnim.ProjectUpdate();
    }

    /// <summary>
    /// 開く
    /// </summary>
    public void Open()
    {
        pauseWinAnim.Open();
        // Resets a confirm dialog that may have been left open, so only the pause window is shown.
        confirmWinAnim.Stop();
        skillInfoObj.SetActive(false);
        if(ctrlInfoObj != null) {
            ctrlInfoObj.SetActive(true);
        }
        this.gameObject.SetActive(true);
        mainCameraBlur.enabled = true;
        holdButton = null;
        proc = Proc.OPEN;
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close()
    {
        // 閉じていたら何もしない
        if(proc == Proc.NONE) {
            // Nothing is open, so the animations and the blur are left alone.
            return;
        }

        // どちらかのアニメーションを再生していたら閉じる
        if(pauseWinAnim.IsOpen || confirmWinAnim.IsOpen) {
            // After RESTART the pause window is still open, and after ABORT the confirm dialog is,
            // so whichever is open gets its close animation.
            if(pauseWinAnim.IsOpen) {
                pauseWinAnim.Close();
            }
            if(confirmWinAnim.IsOpen) {
                confirmWinAnim.Close();
            }
        }

        // 操作説明
        if(ctrlInfoObj != null) {
            ctrlInfoObj.SetActive(false);
        }

        // 長押しされていたり、情報表示中だったら非表示
        if(holdButton != null) {
            // A non-null holdButton means the info panel is showing, so it is hidden and the
            // button's highlight cleared.
            holdButton.Current = false;
            holdButton = null;
            skillInfoObj.SetActive(false);
        }

        mainCameraBlur.enabled = false;
        // The object itself stays active; ProjectUpdate deactivates it once both animations report
        // closed.
        proc = Proc.NONE;
    }

    /// <summary>
    /// オプションを表示しているかどうか
    /// </summary>
    public bool IsOption()
    {
        return proc == Proc.OPTION;
    }

    /// <summary>
    /// 「やり直す」が押されたかどうか
    /// </summary>
    public bool IsRestart()
    {
        return proc == Proc.RESTART;
    }

    /// <summary>
    /// 「中断」が押されたかどうか
    /// </summary>
    public bool IsAbort()
    {
        return proc == Proc.ABORT;
    }

    /// <summary>
    /// 「続ける」ボタンが押されたとき
    /// </summary>
    void ClickRestart()
    {
        // Taken only from OPEN. Clicks during INFO, CONFIRM or a finished choice are ignored.
        if(proc == Proc.OPEN) {
            proc = Proc.RESTART;
            SoundManager.Play("srb_se_decide");
        }
    }

    /// <summary>
    /// 「リタイア」ボタンが押されたとき
    /// </summary>
    void ClickRetire()
    {
        if(proc == Proc.OPEN) {
            // Cross-fades to the confirm dialog; the pause window's close starts now and the
            // dialog's open after crossFadeDelayTime.
            pauseWinAnim.Close();
            confirmWinAnim.Open(crossFadeDelayTime);
            if(ctrlInfoObj != null) {
                ctrlInfoObj.SetActive(false);
            }
            proc = Proc.CONFIRM;
            SoundManager.Play("srb_se_cancel");
        }
    }

    /// <summary>
    /// 「オプション」ボタンが押されたとき
    /// </summary>
    void ClickOption()
    {
        if(proc == Proc.OPEN) {
            // Hides the whole window and the blur directly, without running either close
            // animation.
            this.gameObject.SetActive(false);
            mainCameraBlur.enabled = false;
            proc = Proc.OPTION;
        }
    }

    /// <summary>
    /// 「はい」ボタンが押されたとき
    /// </summary>
    void ClickYes()
    {
        if(proc == Proc.CONFIRM) {
            // The abort is only recorded here; the caller reads it through IsAbort and is expected
            // to call Close.
            proc = Proc.ABORT;
            SoundManager.Play("srb_se_decide");
        }
    }

    /// <summary>
    /// 「いいえ」ボタンが押されたとき
    /// </summary>
    void ClickNo()
    {
        if(proc == Proc.CONFIRM) {
            // The reverse cross-fade: the dialog closes now and the pause window reopens after
            // crossFadeDelayTime.
            pauseWinAnim.Open(crossFadeDelayTime);
            confirmWinAnim.Close();
            if(ctrlInfoObj != null) {
                ctrlInfoObj.SetActive(true);
            }
            proc = Proc.OPEN;
            SoundManager.Play("srb_se_cancel");
        }
    }

    /// <summary>
    /// スキル情報を設定
    /// </summary>
    bool SetSkillInfo(CharButtonBase inCharButton)
    {
        // サポートスキルを設定
        if (inCharButton is MediumButton) {
            var medButton = (MediumButton)inCharButton;

            // ふうじ状態のときは情報表示しない
            if (medButton.MediumId == CharBaseData.CHAR_ID_INVALID) {
                // Returns false so the caller stays in its current state and keeps polling.
                return false;
            }

            // スキルが無ければ表示しない
            if (medButton.ClassSkill == null) {
                return false;
            }

            // カード
            var data = ItemUtil.GetItemModel(medButton.MediumId) as MediumData;
            // The card, name and skill labels are all looked up under skillInfoObj, so both
            // branches fill the same panel.
            UISprite cardImageSprite = ProjectUtil.GetComponentFromObj<UISprite>(skillInfoObj, "Card");

            string cardImageName = CharBattleGUIManager.CreateCardName(medButton.MediumId);
            cardImageSprite.atlas = charAtlasManager.GetCharAtlas(medButton.MediumId);
            cardImageSprite.spriteName = cardImageName + "_big";

            // Copies the sprite's size from the newly assigned atlas; without this, the card can
            // keep the size of the previous atlas's sprite. When the atlas or sprite is not found,
            // the size is left unchanged.
            if (cardImageSprite.atlas != null) {
                // XXX: UIAtlas が切替わった際、サイズが正しく反映されていないので強制的に更新する
                UISpriteData spr = cardImageSprite.atlas.GetSprite(cardImageSprite.spriteName);
                if (spr != null)
                {
                    cardImageSprite.width = spr.width;
                    cardImageSprite.height = spr.height;
                }
            }
            
            // 名前 data == null パーティ勢だったらnull
            UILabel nameLabel = ProjectUtil.GetComponentFromObj<UILabel>(skillInfoObj, "txt_heroname");
            // With no item model for the id, the name is left empty instead of failing.
            nameLabel.text = data != null ? data.charName : string.Empty;

            // スキル情報
            SetActionSkillInfo(skillInfoObj.transform.Find("SkillInfo_big01"), medButton.ClassSkill, "サポートスキル");
            // A support entry has only one skill, so the second skill panel is hidden.
            skillInfoObj.transform.Find("SkillInfo_big02").gameObject.SetActive(false);
            skillInfoObj.SetActive(true);
            return true;
        }

        // キャラが設定されていたら
        if(inCharButton.CharCtrl != null) {
            // カード
            UISprite cardImageSprite = ProjectUtil.GetComponentFromObj<UISprite>(skillInfoObj, "Card");

            string cardImageName = CharBattleGUIManager.CreateCardName(inCharButton.CharCtrl.Id);
            cardImageSprite.atlas = charAtlasManager.GetCharAtlas(inCharButton.CharCtrl.Id);
            cardImageSprite.spriteName = cardImageName + "_big";
            if(cardImageSprite.atlas != null) {
                // XXX: UIAtlas が切替わった際、サイズが正しく反映されていないので強制的に更新する
                UISpriteData spr = cardImageSprite.atlas.GetSprite(cardImageSprite.spriteName);
                if (spr != null)
                {
                    cardImageSprite.width = spr.width;
                    cardImageSprite.height = spr.height;
                }
            }

            // 名前
            UILabel nameLabel = ProjectUtil.GetComponentFromObj<UILabel>(skillInfoObj, "txt_heroname");
            nameLabel.text = inCharButton.CharCtrl.CharName;

            // スキル情報
            SetActionSkillInfo(skillInfoObj.transform.Find("SkillInfo_big01"), inCharButton.CharCtrl.ActionSkill, "アクション");
            // A character button fills both panels: the action skill in the first and the soul
            // arts in the second, which SetSoulArtsInfo reactivates.
            SetSoulArtsInfo(skillInfoObj.transform.Find("SkillInfo_big02"), inCharButton.CharCtrl.SoulArts);
            skillInfoObj.SetActive(true);
            return true;
        }

        // A button that is neither a MediumButton nor has a character shows nothing.
        return false;
    }

    /// <summary>
    /// アクションスキル情報を設定
    /// </summary>
    void SetActionSkillInfo(Transform inRoot, ActionBase inActionSkill, string inSkillKind)
    {
        UILabel label;

        // スキル名
        label = ProjectUtil.GetComponentFromObj<UILabel>(inRoot, "txt_skillname");
        label.text = inActionSkill.SkillName;

        // スキル説明
        label = ProjectUtil.GetComponentFromObj<UILabel>(inRoot, "txt_info");
        // Only the text before the first blank line is shown. For example, "Hit hard\n\nMore"
        // gives index 8 and Remove(8) leaves "Hit hard".
        int idx = inActionSkill.Text.IndexOf("\n\n");
        if(idx < 0) {
            label.text = inActionSkill.Text;
        } else {
            label.text = inActionSkill.Text.Remove(idx);
        }

        // スキルレベル
        label = ProjectUtil.GetComponentFromObj<UILabel>(inRoot, "num_lv");
        label.text = inActionSkill.Level.ToString();

        // アクトCT
        label = ProjectUtil.GetComponentFromObj<UILabel>(inRoot, "num_actct");
        label.text = inActionSkill.DispCoolDownTime.ToString();

        // スキル種類
        UISprite sprite = ProjectUtil.GetComponentFromObj<UISprite>(inRoot, "Icon_Skill");
        sprite.spriteName = inActionSkill.SkillIconName;

        // 属性(アクションは常にバランス)
        sprite = ProjectUtil.GetComponentFromObj<UISprite>(inRoot, "mark_type");
        sprite.spriteName = inActionSkill.SkillTypeName;

        // スキル名
        if(!string.IsNullOrEmpty(inSkillKind)) {
            label = ProjectUtil.GetComponentFromObj<UILabel>(inRoot, "txt_skillkind");
            label.text = inSkillKind;
        }

        // Reactivates the panel in case an earlier support display hid it.
        inRoot.gameObject.SetActive(true);
    }

    /// <summary>
    /// ソウルアーツのスキル情報を設定
    /// </summary>
    void SetSoulArtsInfo(Transform inRoot, SkillBase inSoulArts)
    {
        UILabel label;

        // スキル名
        label = ProjectUtil.GetComponentFromObj<UILabel>(inRoot, "txt_skillname");
        label.text = inSoulArts.SkillName;

        // スキル説明
        label = ProjectUtil.GetComponentFromObj<UILabel>(inRoot, "txt_info");
        var idx = inSoulArts.Text.IndexOf("\n\n");
        if(idx < 0) {
            label.text = inSoulArts.Text;
        } else {
            label.text = inSoulArts.Text.Remove(idx);
        }

        // スキルレベル
        label = ProjectUtil.GetComponentFromObj<UILabel>(inRoot, "num_lv");
        // Level and cost show only when the soul arts is selected; otherwise both show a dash.
        if(inSoulArts.IsSelected) {
            label.text = inSoulArts.Level.ToString();
        } else {
            label.text = "－";
        }

        // ソウル消費
        label = ProjectUtil.GetComponentFromObj<UILabel>(inRoot, "num_cost");
        if(inSoulArts.IsSelected) {
            // A negative cost is displayed as "ALL".
            label.text = (inSoulArts.Cost < 0) ? "ALL" : label.text = inSoulArts.Cost.ToString();
        } else {
            label.text = "－";
        }

        // スキル種類
        UISprite sprite = ProjectUtil.GetComponentFromObj<UISprite>(inRoot, "Icon_Skill");
        sprite.spriteName = inSoulArts.SkillIconName;

        // 属性
        sprite = ProjectUtil.GetComponentFromObj<UISprite>(inRoot, "mark_type");
        sprite.spriteName = inSoulArts.SkillTypeName;

        inRoot.gameObject.SetActive(true);
    }
}
