/*
 * Fills in the gacha screen from the selected gacha's data, runs the step-by-step gacha tutorial,
 * and shows the remaining time on timed gacha banners. ShowGachaLabel reads gachaDataList_show,
 * gachaParamSingle and gachaParamMultiple. It sets the banner, the campaign timer and the campaign
 * marks, and calls ShowUserAssets for the owned-currency panel. It then chooses which play buttons
 * are active and writes their prices and icons. GachaTutorial is a phase machine over
 * mTutorialPhase that advances on touches. Both ShowGachaLabel and the tutorial's first phase do
 * nothing while the scene's asset bundles are loading, so they take effect only on a call made
 * after loading ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// ガチャメニュー クラス
/// </summary>
public partial class SceneGacha : AbstractScene {

    /// <summary>
    /// 割り込みガチャバナーの残り時間表示。
    /// </summary>
    /// <param name="btn">Button.</param>
    void UpdateTimeCountGachaBtn(SceneGachaSelectButton btn) {
        // The span is negative once endTime has passed, which the TotalSeconds check below relies
        // on.
        TimeSpan span = btn.endTime - TimeManager.Now;
        string timeString = string.Empty;
        // The label is written only while time remains, so an expired banner keeps the text it was
        // last given.
        if (span.TotalSeconds > 0) {
            // Shows only the largest nonzero unit and truncates the rest. For example, 1 day 23
            // hours gives "あと1日", and 2 hours 59 minutes gives "あと2時間".
            if (span.Days > 0) {
                timeString = "あと" + span.Days.ToString() + "日";
            } else if (span.Hours > 0) {
                timeString = "あと" + span.Hours.ToString() + "時間";
            } else if (span.Minutes > 0) {
                timeString = "あと" + span.Minutes.ToString() + "分";
            } else {
                // Reached only when between zero and sixty seconds remain; for example, 45 seconds
                // shows "あと0分".
                timeString = "あと0分";
            }
            // The label is looked up by name under the button's own object, so each banner button
            // needs a child named txt_time.
            ProjectUtil.findObj(btn.thisObj.transform, "txt_time").GetComponent<UILabel>().text = timeString;
        }
    }

    /// <summary>
    /// Runs one step of the tutorial per call. Each mTutorialPhase++ moves to the next
    /// TUTORIAL_MODE value, so the phase sequence follows the enum's declaration order.
    /// </summary>
    void GachaTutorial() {
        switch (mTutorialPhase) {
            case TUTORIAL_MODE.PREPARE_WINDOW:
                // Stays in this phase until the scene's asset bundles have loaded, so the window
                // never opens over unloaded content.
                if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.SceneGacha)) {
                    break;
                }
                // Opens the tutorial window and writes its first prompt, then advances at once
                // without waiting for a touch.
                mTutorialWindow.SetActive(true);
                mTutorialWindow.transform.FindChild("Window_info").Find("txt_window_info").GetComponent<UILabel>().text = "より強い英霊を召喚しましょう";
                mTutorialPhase++;
                break;
            case TUTORIAL_MODE.WAIT_BUTTON_PUSH:
                // On the first touch, the info window is hidden and the real Btn_gacha_many is
                // cloned into the tutorial window.
                if (InputManager.GetAnyTouchDown()) {
                    mTutorialWindow.transform.FindChild("Window_info").gameObject.SetActive(false);
                    GameObject gachaBtn = (mGachaAll.transform.FindChild("Btn_gacha_many")).gameObject;
                    // The clone is parented with worldPositionStays false and then given the
                    // original's world position, so it sits exactly over the real button.
                    GameObject centerGachaBtn = (GameObject)GameObject.Instantiate(gachaBtn);
                    centerGachaBtn.transform.SetParent(mTutorialWindow.transform,false);
                    centerGachaBtn.name = "CenterBtn";
                    centerGachaBtn.transform.position = gachaBtn.transform.position;
                    // The clone takes the tutorial window's layer so it is drawn together with
                    // that window rather than with the scene behind it.
                    ProjectUtil.SetLayer(centerGachaBtn, mTutorialWindow.layer);
                    // A click on the cloned button runs ClickGachaFew, the same handler the scene
                    // uses for the small play count.
                    EventDelegate.Add(centerGachaBtn.GetComponent<UIButton>().onClick, ClickGachaFew);
                    mTutorialPhase++;
                }
                break;
            // Nothing in this method advances out of DESTOROY_BTN or WAIT_GACHA_RESULT, so
            // mTutorialPhase has to be moved past them from elsewhere.
            case TUTORIAL_MODE.DESTOROY_BTN:
                if (InputManager.GetAnyTouchDown()) {
                }
                break;
            case TUTORIAL_MODE.WAIT_GACHA_RESULT:
                break;
            case TUTORIAL_MODE.SUCCESS_GACHA:
                // Waits here while a scene fade is active, so the success message appears only
                // after the fade ends.
                if (SceneManager.GetInstance().Fade) {
                    break;
                } else {
                    SceneManager.GetInstance().Fade = false;
                }
                // The overlay and info window are shown again with the success text, and this is
                // repeated on every call until a touch advances the phase.
                mTutorialWindow.transform.FindChild("BlackOver").gameObject.SetActive(true);
                mTutorialWindow.transform.FindChild("Window_info").gameObject.SetActive(true);
                mTutorialWindow.transform.FindChild("Window_info").Find("txt_window_info").GetComponent<UILabel>().text = "召喚に成功しました";
                if (InputManager.GetAnyTouchDown()) {
                    mTutorialPhase++;
                }
                break;
            case TUTORIAL_MODE.GO_HERO_PARTY_MAKE:
                // Shows the prompt that leads to party building and advances on the next touch.
                mTutorialWindow.transform.FindChild("Window_info").Find("txt_window_info").GetComponent<UILabel>().text = "さっそく召喚した英霊たちを編成して戦いに備えましょう";
                if (InputManager.GetAnyTouchDown()) {
                    mTutorialPhase++;
                }
                break;
            case TUTORIAL_MODE.GACHA_TUTORIAL_FINISH:
                // Marks this tutorial finished, sets the hero menu as the next screen and ends the
                // scene. It then resets mTutorialPhase to 0.
                DataManager.GetUserData().EndThisTutrial();
                mNext = CmnMenu.MENU.HERO_SPIRIT;
                IsEnd(true);
                mTutorialPhase = 0;
                break;
            default:
                break; ;
        }
    }

    /// <summary>
    /// ガチャ情報を表示する
    /// </summary>
	void ShowGachaLabel(int orderId){
        // Nothing is updated while the scene's bundles are loading, so a call made during loading
        // leaves the previous gacha's labels in place.
        if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.SceneGacha)) {
            return;
        }

        //現在表示中ガチャの支払いアイテム
        int priceItemId = gachaParamSingle[mSelectGachaOrder].priceItemId;

        //ガチャのバナー設定
        Banner gachaBanner = mGachaAll.transform.FindChild("GachaImage").FindChild("bunner").GetComponent<Banner>();
        // Adds a Banner component if the bunner object lacks one, so the assignment below always
        // has a target.
        if (gachaBanner == null) {
            gachaBanner = mGachaAll.transform.FindChild("GachaImage").FindChild("bunner").gameObject.AddComponent<Banner>();
        }
        // The banner and title texts use mSelectGachaOrder, while the play buttons further down
        // index the parameter lists with orderId.
        gachaBanner.banner = gachaDataList_show[mSelectGachaOrder].titleTexName;

        //支払いアイテムの画像パス設定
        string iconPath = "icon_s_" + priceItemId.ToString();
        //※【本当は特定のアイテムIDのアイコンを指定したくないので、リソースサーバにダミーをおいてDBから変更できるようにするのが理想】
        if (priceItemId == 20002 || priceItemId == 20005 || priceItemId == 20006) {
            // Items 20002, 20005 and 20006 share the icon icon_s_20005. Every other item uses
            // icon_s_ plus its id; for example, 20007 gives icon_s_20007.
            iconPath = "icon_s_20005";
        }

		//所持金講演
        ShowUserAssets(orderId, priceItemId);

        //キャンペーンガチャの残り時間。
        //ビギナーキャンペーンのときしか出ない部品なので、ビギナーキャンペーン時以外は表示しない
        if (DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_SpiritGacha) {
            // During the spirit gacha tutorial, the campaign timer is hidden whatever campaigns
            // are active.
            ProjectUtil.findObj(mGachaAll.transform, "Campaign_time").gameObject.SetActive(false);
        }else if (DataManager.GetLoginBonus().rookieCampEnable != 0) {
            // The rookie campaign's gacha id is resolved through the step-up search, and the timer
            // is shown only when that id matches the displayed gacha.
            int gachaId = DataManager.GetGachaLineupData().SearchCurrentIDByStepup(DataManager.GetLoginBonus().rookieCampGachaId);
            if (gachaDataList_show[mSelectGachaOrder].id == gachaId) {
                ProjectUtil.findObj(mGachaAll.transform, "Campaign_time").gameObject.SetActive(true);
                // rookieCampEnd is passed to the DateTime(long) constructor, so it is read as a
                // tick count.
                TimeSpan span = new DateTime(DataManager.GetLoginBonus().rookieCampEnd) - TimeManager.Now;
                string timeString = "00:00:00";
                if (span.TotalSeconds > 0) {
                    // Days are folded into hours, so 1 day 2 hours 3 minutes 4 seconds gives
                    // "26:03:04". An expired campaign keeps the "00:00:00" default.
                    timeString = (span.Days * 24 + span.Hours).ToString() + ":" + 
                        span.Minutes.ToString("D2") + ":" + span.Seconds.ToString("D2");
                }
                ProjectUtil.findObj(mGachaAll.transform, "Campaign_time").Find("num_time").GetComponent<UILabel>().text = timeString;
            } else {
                // The shown gacha is not the rookie campaign gacha, so its timer is hidden.
                ProjectUtil.findObj(mGachaAll.transform, "Campaign_time").gameObject.SetActive(false);
            }
        } else {
            ProjectUtil.findObj(mGachaAll.transform, "Campaign_time").gameObject.SetActive(false);
        }

        //キャンペーンバナー
        if(gachaParamSingle[mSelectGachaOrder].campaignType == GachaData.CampaignType.DAY_HIDE_CHANGE_COST) {
            // For DAY_HIDE_CHANGE_COST campaigns, one day sprite is tinted according to the
            // single-play price. A price of 8 tints day_01, 7 tints day_02, and any other price
            // tints day_03.
            mGachaAll.transform.FindChild("Campaign").gameObject.SetActive(true);
            if (gachaParamSingle[mSelectGachaOrder].price == 8) {
                mGachaAll.transform.FindChild("Campaign").FindChild("day_01").GetComponent<UISprite>().color = new Color(1,0.93f,0.6f,1);
            } else if (gachaParamSingle[mSelectGachaOrder].price == 7) {
                mGachaAll.transform.FindChild("Campaign").FindChild("day_02").GetComponent<UISprite>().color = new Color(1, 0.93f, 0.6f, 1);
            } else {
                mGachaAll.transform.FindChild("Campaign").FindChild("day_03").GetComponent<UISprite>().color = new Color(1, 0.93f, 0.6f, 1);
            }
        } else {
            // Any other campaign type hides the day panel entirely.
            mGachaAll.transform.FindChild("Campaign").gameObject.SetActive(false);
        }

        //闘宝ガチャボタンを設定
        ProjectUtil.findObj(mScnGacha.transform, "Btn_gacha_touen").gameObject.SetActive(gachaDataList_show[mSelectGachaOrder].isPvpCardGacha);

        //ガチャの名前表示
        mGachaAll.transform.FindChild("GachaImage").FindChild("txt_gachakind").GetComponent<UILabel>().text = gachaDataList_show[mSelectGachaOrder].titleName;

        //英位爆誕ガチャorトークンガチャか
        if (priceItemId == 20003 || priceItemId == 20015) {
            // For price items 20003 and 20015, both the more-info button and the lineup button are
            // hidden.
            mGachaAll.transform.FindChild("GachaImage").FindChild("Btn_moreinfo").gameObject.SetActive(false);
            mGachaAll.transform.FindChild("GachaImage").FindChild("Btn_LineupInfo").gameObject.SetActive(false);

        }//BINGOガチャだったら、ラインナップだけ表示
        else if(priceItemId == 20007) {
            // For price item 20007, only Btn_moreinfo is shown and Btn_LineupInfo is hidden.
            mGachaAll.transform.FindChild("GachaImage").FindChild("Btn_moreinfo").gameObject.SetActive(true);
            mGachaAll.transform.FindChild("GachaImage").FindChild("Btn_LineupInfo").gameObject.SetActive(false);

        }//それ以外の普通ガチャだったら、両方表示
        else {
            // Every other price item shows both information buttons.
            mGachaAll.transform.FindChild("GachaImage").FindChild("Btn_moreinfo").gameObject.SetActive(true);
            mGachaAll.transform.FindChild("GachaImage").FindChild("Btn_LineupInfo").gameObject.SetActive(true);
        }
        //ここまで処理したらガチャ確率とラインナップを表示できる
        //以下ガチャ回数ボタン表示処理

        //チュートリアル中はガチャ回数ボタンを固定表示
        if ((DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_SpiritGacha)) {
            // In the spirit gacha tutorial, only mButtonMany is shown. It is moved to a fixed
            // local position and given a price of "0". Its tens digit is hidden and its ones digit
            // is drawn as 3.
            mButtonFew.SetActive(false);
            mButtonMany.SetActive(true);
            mButtonSingle.SetActive(false);
            mButtonMany.transform.localPosition = new Vector3(-165f, -205f, 0.0f);
            // This text is written under many_special, which the next line hides, so it does not
            // show during the tutorial.
            mButtonMany.transform.FindChild("many_special").FindChild("mark_special").FindChild("txt_dayonly").GetComponent<UILabel>().text = "初回";
            ProjectUtil.findObj(mButtonMany.transform, "many_special").gameObject.SetActive(false);

            mButtonMany.transform.FindChild("many_normal").FindChild("num_use_many").GetComponent<UILabel>().text ="0"+ ItemDef.ItemId2UnitString(priceItemId);
            mButtonMany.transform.FindChild("fnt_num01").gameObject.SetActive(false);
            mButtonMany.transform.FindChild("fnt_num02").GetComponent<UISprite>().spriteName = "fnt_num_3";
            // The tutorial icon is set to icon_s_20005 directly, not taken from the iconPath
            // mapping above.
            mButtonMany.transform.FindChild("many_normal").FindChild("Icon_item").GetComponent<UISprite>().spriteName = "icon_s_20005";
        } else {
            //表示中のガチャがステップアップガチャかどうかでバルーンを表示
            if (gachaDataList_show[mSelectGachaOrder].isStepupGacha) {
                //バルーン
                mStepupBalloon.SetActive(true);
                //説明文
                ProjectUtil.findObj(mStepupBalloon.transform, "num_step").GetComponent<UILabel>().text = gachaDataList_show[mSelectGachaOrder].stepupNumerator.ToString();
                //回数
                ProjectUtil.findObj(mStepupBalloon.transform, "num_round").GetComponent<UILabel>().text = gachaDataList_show[mSelectGachaOrder].stepupLapNum.ToString() + "周目";
            } else {
                //バルーン
                mStepupBalloon.SetActive(false);
            }

            //複数プレイのみ可能なガチャのとき。
            if (gachaParamSingle[orderId].isEnable == false && gachaParamMultiple[orderId].isEnable == true) {
                // When only multi-play is enabled, all three side buttons are hidden and
                // mButtonCenterMany alone shows the multi-play price.
                mButtonFew.SetActive(false);
                mButtonMany.SetActive(false);
                mButtonSingle.SetActive(false);
                mButtonCenterMany.SetActive(true);
                mButtonCenterMany.transform.Find("many_special").gameObject.SetActive(false);
                mButtonCenterMany.transform.Find("many_normal").gameObject.SetActive(true);

                mButtonCenterMany.transform.Find("many_normal").FindChild("num_use_many").GetComponent<UILabel>().text =
                    gachaParamMultiple[orderId].price.ToString() + ItemDef.ItemId2UnitString(priceItemId);
                mButtonCenterMany.transform.Find("many_normal").FindChild("Icon_item").GetComponent<UISprite>().spriteName = iconPath;
            
                // The play count is drawn as two digit sprites. For example, playNum 10 gives
                // fnt_num_1 and fnt_num_0, while playNum 5 hides the tens sprite and shows
                // fnt_num_5.
                if (gachaParamMultiple[orderId].playNum / 10 <= 0) {
                    mButtonCenterMany.transform.Find("fnt_num01").gameObject.SetActive(false);
                } else {
                    mButtonCenterMany.transform.Find("fnt_num01").gameObject.SetActive(true);
                    mButtonCenterMany.transform.Find("fnt_num01").GetComponent<UISprite>().spriteName = "fnt_num_" + (gachaParamMultiple[orderId].playNum / 10).ToString();
                }
                mButtonCenterMany.transform.Find("fnt_num02").GetComponent<UISprite>().spriteName = "fnt_num_" + (gachaParamMultiple[orderId].playNum % 10).ToString();
            }//単体パラメータのみ
            else if (gachaParamSingle[orderId].isEnable == true && gachaParamMultiple[orderId].isEnable == false) {
                // When only single play is enabled, mButtonSingle is the only play button.
                mButtonFew.SetActive(false);
                mButtonMany.SetActive(false);
                mButtonSingle.SetActive(true);
                mButtonCenterMany.SetActive(false);
                // With a campaign, few_special replaces few_normal.
                if (gachaParamSingle[orderId].isCampaignEnable == true) {
                    ProjectUtil.findObj(mButtonSingle.transform, "few_special").gameObject.SetActive(true);
                    ProjectUtil.findObj(mButtonSingle.transform, "few_normal").gameObject.SetActive(false);
                    // ONCE_HIDE shows only the new price in yellow. Other campaign types show the
                    // old and new prices; for example, beforePrice 50 and price 30 with unit U
                    // give "50U→[ffff00]30U[-]", where [ffff00]…[-] is NGUI color markup.
                    if (gachaParamSingle[orderId].campaignType == GachaData.CampaignType.ONCE_HIDE) {
                        //初回ガチャ、本番期間ガチャで割引、金額が変わる
                        mButtonSingle.transform.Find("few_special").FindChild("num_use_few_sp").GetComponent<UILabel>().text =
                            string.Format("[ffff00]{0}{1}[-]", gachaParamSingle[orderId].price.ToString(), ItemDef.ItemId2UnitString(priceItemId));
                    } else {
                        //初回ガチャ、金額は変わらずに割り引くガチャ
                        //数字カラフルに
                        mButtonSingle.transform.Find("few_special").FindChild("num_use_few_sp").GetComponent<UILabel>().text =
                            string.Format("{0}{1}→[ffff00]{2}{1}[-]", gachaParamSingle[orderId].beforePrice.ToString(),
                            ItemDef.ItemId2UnitString(priceItemId), gachaParamSingle[orderId].price.ToString());
                    }
                    mButtonSingle.transform.Find("few_special").FindChild("Icon_item").GetComponent<UISprite>().spriteName = iconPath;

                    // DAY_CHANGE and DAY_HIDE get the once-a-day mark "１日１回". ONCE_HIDE and
                    // ONCE_CHANGE get the first-time mark "初回". Any other campaign type hides the
                    // mark.
                    if (gachaParamSingle[orderId].campaignType == GachaData.CampaignType.DAY_CHANGE ||
                        gachaParamSingle[orderId].campaignType == GachaData.CampaignType.DAY_HIDE) {
                        mButtonSingle.transform.Find("few_special").FindChild("mark_special").gameObject.SetActive(true);
                        mButtonSingle.transform.Find("few_special").FindChild("mark_special").FindChild("txt_dayonly").GetComponent<UILabel>().text = "１日１回";

                    } else if (gachaParamSingle[orderId].campaignType == GachaData.CampaignType.ONCE_HIDE ||
                        gachaParamSingle[orderId].campaignType == GachaData.CampaignType.ONCE_CHANGE) {
                        mButtonSingle.transform.Find("few_special").FindChild("mark_special").gameObject.SetActive(true);
                        mButtonSingle.transform.Find("few_special").FindChild("mark_special").FindChild("txt_dayonly").GetComponent<UILabel>().text = "初回";

                    } else {
                        //表示系以外のキャンペーンはdefault:ここで設定
                        mButtonSingle.transform.Find("few_special").FindChild("mark_special").gameObject.SetActive(false);
                    }
                } else {
                    // Without a campaign, few_normal shows the plain single price and the mapped
                    // icon.
                    ProjectUtil.findObj(mButtonSingle.transform, "few_special").gameObject.SetActive(false);
                    ProjectUtil.findObj(mButtonSingle.transform, "few_normal").gameObject.SetActive(true);
                    mButtonSingle.transform.Find("few_normal").FindChild("num_use_few").GetComponent<UILabel>().text =
                       gachaParamSingle[orderId].price.ToString() + ItemDef.ItemId2UnitString(priceItemId);
                    mButtonSingle.transform.Find("few_normal").FindChild("Icon_item").GetComponent<UISprite>().spriteName = iconPath;
                }
            }
            else {
                //10連可能な通常ガチャはこっち
                mButtonFew.SetActive(true);
                // Reached for every other combination of the two isEnable flags, including both
                // false. Here both the few and many buttons are shown.
                mButtonMany.SetActive(true);
                mButtonSingle.SetActive(false);
                mButtonCenterMany.SetActive(false);
                // NUM_BY_PRICE campaigns are drawn as normal prices even when the campaign is
                // enabled.
                if (gachaParamSingle[orderId].isCampaignEnable == true && gachaParamSingle[orderId].campaignType != GachaData.CampaignType.NUM_BY_PRICE) {
                    ProjectUtil.findObj(mButtonFew.transform, "few_special").gameObject.SetActive(true);
                    ProjectUtil.findObj(mButtonFew.transform, "few_normal").gameObject.SetActive(false);
                    //数字がカラフル
                    mButtonFew.transform.Find("few_special").FindChild("num_use_few_sp").GetComponent<UILabel>().text =
                        string.Format("{0}{1}→[ffff00]{2}{1}[-]", gachaParamSingle[orderId].beforePrice.ToString(),
                        ItemDef.ItemId2UnitString(priceItemId), gachaParamSingle[orderId].price.ToString());

                    // The icon uses the single-play price item, which was mapped before the
                    // branches.
                    mButtonFew.transform.Find("few_special").FindChild("Icon_item").GetComponent<UISprite>().spriteName = iconPath;

                    if (gachaParamSingle[orderId].campaignType == GachaData.CampaignType.DAY_CHANGE || 
                        gachaParamSingle[orderId].campaignType == GachaData.CampaignType.DAY_HIDE) {
                        mButtonFew.transform.Find("few_special").FindChild("mark_special").gameObject.SetActive(true);
                        // The same mark rules as the single-only button, applied to the few
                        // button.
                        mButtonFew.transform.Find("few_special").FindChild("mark_special").FindChild("txt_dayonly").GetComponent<UILabel>().text = "１日１回";

                    } else if (gachaParamSingle[orderId].campaignType == GachaData.CampaignType.ONCE_HIDE || 
                        gachaParamSingle[orderId].campaignType == GachaData.CampaignType.ONCE_CHANGE) {
                        mButtonFew.transform.Find("few_special").FindChild("mark_special").gameObject.SetActive(true);
                        mButtonFew.transform.Find("few_special").FindChild("mark_special").FindChild("txt_dayonly").GetComponent<UILabel>().text = "初回";

                    } else {
                        // Campaign types other than the day and once kinds show no mark.
                        mButtonFew.transform.Find("few_special").FindChild("mark_special").gameObject.SetActive(false);
                    }

                } else {
                    // Without a campaign, or with NUM_BY_PRICE, the plain single price is shown.
                    ProjectUtil.findObj(mButtonFew.transform, "few_special").gameObject.SetActive(false);
                    ProjectUtil.findObj(mButtonFew.transform, "few_normal").gameObject.SetActive(true);
                    mButtonFew.transform.Find("few_normal").FindChild("num_use_few").GetComponent<UILabel>().text =
                        gachaParamSingle[orderId].price.ToString() + ItemDef.ItemId2UnitString(priceItemId);
                    mButtonFew.transform.Find("few_normal").FindChild("Icon_item").GetComponent<UISprite>().spriteName = iconPath;
                }

                //ガチャ支払いアイテム
                priceItemId = gachaParamMultiple[orderId].priceItemId;

                //表示する画像
                iconPath = "icon_s_" + priceItemId.ToString();
                // The multi-play price item can differ from the single one, so priceItemId and
                // iconPath are rebuilt here before the many button is filled.
                if (priceItemId == 20002 || priceItemId == 20005 || priceItemId == 20006) {
                    iconPath = "icon_s_20005";
                }

                //回数ボタンの表示
                if (gachaParamMultiple[orderId].isCampaignEnable == true && gachaParamMultiple[orderId].campaignType != GachaData.CampaignType.NUM_BY_PRICE) {
                    ProjectUtil.findObj(mButtonMany.transform, "many_special").gameObject.SetActive(true);
                    ProjectUtil.findObj(mButtonMany.transform, "many_normal").gameObject.SetActive(false);
                    // Shows the old multi-play price and then the new one in yellow, both with the
                    // unit of the multi-play price item.
                    mButtonMany.transform.Find("many_special").FindChild("num_use_many_sp").GetComponent<UILabel>().text =
                        string.Format("{0}{1}→[ffff00]{2}{1}[-]", gachaParamMultiple[orderId].beforePrice.ToString(),
                        ItemDef.ItemId2UnitString(priceItemId), gachaParamMultiple[orderId].price.ToString());
                    mButtonMany.transform.Find("many_special").FindChild("Icon_item").GetComponent<UISprite>().spriteName = iconPath;

                    // Sets the day, first-time or no mark for the many button from the multi-play
                    // campaign type.
                    if (gachaParamMultiple[orderId].campaignType == GachaData.CampaignType.DAY_CHANGE ||
                        gachaParamMultiple[orderId].campaignType == GachaData.CampaignType.DAY_HIDE) {
                        mButtonMany.transform.Find("many_special").FindChild("mark_special").gameObject.SetActive(true);
                        mButtonMany.transform.Find("many_special").FindChild("mark_special").FindChild("txt_dayonly").GetComponent<UILabel>().text = "１日１回";

                    } else if (gachaParamMultiple[orderId].campaignType == GachaData.CampaignType.ONCE_HIDE ||
                        gachaParamMultiple[orderId].campaignType == GachaData.CampaignType.ONCE_CHANGE) {
                        mButtonMany.transform.Find("many_special").FindChild("mark_special").gameObject.SetActive(true);
                        mButtonMany.transform.Find("many_special").FindChild("mark_special").FindChild("txt_dayonly").GetComponent<UILabel>().text = "初回";

                    } else {
                        mButtonMany.transform.Find("many_special").FindChild("mark_special").gameObject.SetActive(false);
                    }
                } else {
                    // Without a campaign, the plain multi-play price is shown.
                    ProjectUtil.findObj(mButtonMany.transform, "many_special").gameObject.SetActive(false);
                    ProjectUtil.findObj(mButtonMany.transform, "many_normal").gameObject.SetActive(true);

                    mButtonMany.transform.Find("many_normal").FindChild("num_use_many").GetComponent<UILabel>().text =
                        gachaParamMultiple[orderId].price.ToString() + ItemDef.ItemId2UnitString(priceItemId);
                    mButtonMany.transform.Find("many_normal").FindChild("Icon_item").GetComponent<UISprite>().spriteName = iconPath;
                }

                //プレイ回数の数字の配置調整
                if (gachaParamMultiple[orderId].playNum / 10 <= 0) {
                    mButtonMany.transform.Find("fnt_num01").gameObject.SetActive(false);
                } else {
                    mButtonMany.transform.Find("fnt_num01").gameObject.SetActive(true);
                }
                // For example, playNum 11 gives fnt_num_1 for both sprites.
                mButtonMany.transform.Find("fnt_num01").GetComponent<UISprite>().spriteName = "fnt_num_" + (gachaParamMultiple[orderId].playNum / 10).ToString();
                mButtonMany.transform.Find("fnt_num02").GetComponent<UISprite>().spriteName = "fnt_num_" + (gachaParamMultiple[orderId].playNum % 10).ToString();

                // Scans all of gachaDataList, not just the shown list, for any gacha whose single
                // play costs item 20015 with an enabled DAY_CHANGE campaign.
                bool isBingoCampEnable = false;
                foreach (GachaData gd in gachaDataList) {
                    GachaData.PlayParam tmpCost = gd.GetPlayParam(GachaData.PlayType.SINGLE);
                    if (tmpCost.priceItemId != 20015) {
                        continue;
                    }
                    if (tmpCost.isCampaignEnable == false) {
                        continue;
                    }
                    if (tmpCost.campaignType != GachaData.CampaignType.DAY_CHANGE) {
                        continue;
                    }
                    isBingoCampEnable = true;
                    break;
                }
                // When no such gacha exists, the ENABLE_DISCOUNT_SOUL_COIN_GACHA entry is removed
                // from the shared home badge dictionary, which changes the badge state outside
                // this scene.
                if (isBingoCampEnable == false) {
                    if (DataManager.GetHomeBadge() != null && DataManager.GetHomeBadge().ContainsKey(HomeBadgeType.ENABLE_DISCOUNT_SOUL_COIN_GACHA)) {
                        DataManager.GetHomeBadge().Remove(HomeBadgeType.ENABLE_DISCOUNT_SOUL_COIN_GACHA);
                    }
                }
                // The free-gacha mark needs the badge entry to exist with a value of exactly 1. It
                // also needs the first PvP-open single tutorial to be finished.
                bool markFlag = DataManager.GetHomeBadge() != null
                    && DataManager.GetHomeBadge().ContainsKey(HomeBadgeType.ENABLE_DISCOUNT_SOUL_COIN_GACHA)
                && DataManager.GetHomeBadge()[HomeBadgeType.ENABLE_DISCOUNT_SOUL_COIN_GACHA] == 1;
                markFlag &= DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstPvpOpen);
                // This mark is updated only on the normal multi-button path; the tutorial and
                // single-only paths leave it as it was.
                ProjectUtil.findObj(this.mGachaAll.transform.Find("RightButtons"), "mark_freegacha").gameObject.SetActive(markFlag);

            }
        }
	}

    /// <summary>
    /// 所持ゲーム内通貨の表示
    /// </summary>
    void ShowUserAssets(int orderId, int priceItemId) {
        // Uses the same icon mapping as ShowGachaLabel, so items 20002, 20005 and 20006 all show
        // icon_s_20005.
        string iconPath = "icon_s_" + priceItemId.ToString();
        if (priceItemId == 20002 || priceItemId == 20005 || priceItemId == 20006) {
            iconPath = "icon_s_20005";
        }

        // With more than one original price item, the two-slot own2 panel replaces own1. Index 1
        // fills the left slot and index 0 fills the right.
        if (gachaParamSingle[mSelectGachaOrder].originalPriceItemId.Count > 1 ) {
            mGachaAll.transform.FindChild("Userown").FindChild("own2").gameObject.SetActive(true);
            mGachaAll.transform.FindChild("Userown").FindChild("own1").gameObject.SetActive(false);

            //左・単発枠
            Transform tmpOwnRight =  mGachaAll.transform.FindChild("Userown").FindChild("own2");
            // An item the user does not own counts as 0 instead of being read from a null entry.
            int tmpNum = DataManager.GetUserItem(gachaParamSingle[mSelectGachaOrder].originalPriceItemId[1]) == null ? 0 : DataManager.GetUserItem(gachaParamSingle[mSelectGachaOrder].originalPriceItemId[1]).num;
            string tmpIconPath = "icon_s_" + gachaParamSingle[mSelectGachaOrder].originalPriceItemId[1].ToString();
            //アイテム名
            tmpOwnRight.FindChild("txt_itemname_l").GetComponent<UILabel>().text = ItemUtil.GetItemModel(gachaParamSingle[mSelectGachaOrder].originalPriceItemId[1]).GetItemName();
            // The left count turns red through [ff0000] markup only when the single price is
            // strictly greater than it. For example, price 10 with 10 owned stays plain.
            if (gachaParamSingle[orderId].price > tmpNum) {
                tmpOwnRight.FindChild("num_own_l").GetComponent<UILabel>().text = "[ff0000]" + tmpNum.ToString() + "[-]" + ItemDef.ItemId2UnitString(gachaParamSingle[mSelectGachaOrder].originalPriceItemId[1]);
            } else {
                tmpOwnRight.FindChild("num_own_l").GetComponent<UILabel>().text = tmpNum.ToString()+ ItemDef.ItemId2UnitString(gachaParamSingle[mSelectGachaOrder].originalPriceItemId[1]);
            }
            tmpOwnRight.FindChild("ItemIcon_l").GetComponent<UISprite>().spriteName = tmpIconPath;

            //右・複数枠
            tmpIconPath = "icon_s_" + gachaParamSingle[mSelectGachaOrder].originalPriceItemId[0].ToString();
            if (gachaParamSingle[mSelectGachaOrder].originalPriceItemId[0] == 20002 
                || gachaParamSingle[mSelectGachaOrder].originalPriceItemId[0] == 20005
                || gachaParamSingle[mSelectGachaOrder].originalPriceItemId[0] == 20006) {
                tmpIconPath = "icon_s_20005";
            }
            int tmpNumRight = DataManager.GetUserItem(gachaParamSingle[mSelectGachaOrder].originalPriceItemId[0]) == null ? 0 : DataManager.GetUserItem(gachaParamSingle[mSelectGachaOrder].originalPriceItemId[0]).num;
            //アイテム名
            tmpOwnRight.FindChild("txt_itemname_r").GetComponent<UILabel>().text = ItemUtil.GetItemModel(gachaParamSingle[mSelectGachaOrder].originalPriceItemId[0]).GetItemName();
            //所持数
            if (tmpNum != 0) {
                if (gachaParamMultiple[orderId].price > tmpNumRight) {
                    tmpOwnRight.FindChild("num_own_r").GetComponent<UILabel>().text = "[ff0000]" + tmpNumRight.ToString() + "[-]" + ItemDef.ItemId2UnitString(gachaParamMultiple[mSelectGachaOrder].priceItemId);
                } else {
                    tmpOwnRight.FindChild("num_own_r").GetComponent<UILabel>().text = tmpNumRight.ToString() + ItemDef.ItemId2UnitString(gachaParamMultiple[mSelectGachaOrder].priceItemId);
                }
            } else {
                if (gachaParamSingle[orderId].price > tmpNumRight) {
                    tmpOwnRight.FindChild("num_own_r").GetComponent<UILabel>().text = "[ff0000]" + tmpNumRight.ToString() + "[-]" + ItemDef.ItemId2UnitString(gachaParamSingle[mSelectGachaOrder].originalPriceItemId[0]);
                } else {
                    tmpOwnRight.FindChild("num_own_r").GetComponent<UILabel>().text = tmpNumRight.ToString() + ItemDef.ItemId2UnitString(gachaParamSingle[mSelectGachaOrder].originalPriceItemId[0]);
                }
            }
            // The right icon is set last, after both count branches have written the label.
            tmpOwnRight.FindChild("ItemIcon_r").GetComponent<UISprite>().spriteName = tmpIconPath;
        } else {
            // With one price item, only the own1 panel is used.
            mGachaAll.transform.FindChild("Userown").FindChild("own2").gameObject.SetActive(false);
            mGachaAll.transform.FindChild("Userown").FindChild("own1").gameObject.SetActive(true);

            // The item name comes from gachaParamSingle[orderId].priceItemId, while the icon comes
            // from the mapped priceItemId argument.
            mGachaAll.transform.FindChild("Userown").FindChild("own1").FindChild("txt_itemname").GetComponent<UILabel>().text = ItemUtil.GetItemModel(gachaParamSingle[orderId].priceItemId).GetItemName();
            mGachaAll.transform.FindChild("Userown").FindChild("own1").FindChild("ItemIcon").GetComponent<UISprite>().spriteName = iconPath;
            int pocessionItemNum = 0;	//所持数
            //命の石はアイテムじゃないので例外で判定
            if (priceItemId == 20002) {
                // For item 20002, the count comes from GetHeroStone rather than from the item
                // inventory.
                pocessionItemNum = DataManager.GetUserData().GetHeroStone();
            } else {
                //所持していないアイテムだといままで通りnullで落ちてたので対策2015/3/6
                pocessionItemNum = DataManager.GetUserItem(priceItemId) == null ? 0 : DataManager.GetUserItem(priceItemId).num;
            }
            // The count is compared with the price of the enabled play type. Single-only uses the
            // single price, and multi-only uses the multi price. Every other combination uses the
            // single price, and the count turns red only when that price exceeds it.
            if (gachaParamSingle[orderId].isEnable == true && gachaParamMultiple[orderId].isEnable == false) {
                if (gachaParamSingle[orderId].price > pocessionItemNum == true) {
                    mGachaAll.transform.FindChild("Userown").FindChild("own1").FindChild("num_own").GetComponent<UILabel>().text =
                        "[ff0000]" + pocessionItemNum.ToString() + "[-]" + ItemDef.ItemId2UnitString(priceItemId);
                } else {
                    mGachaAll.transform.FindChild("Userown").FindChild("own1").FindChild("num_own").GetComponent<UILabel>().text =
                        pocessionItemNum.ToString() + ItemDef.ItemId2UnitString(priceItemId);
                }
            } else if (gachaParamSingle[orderId].isEnable == false && gachaParamMultiple[orderId].isEnable == true) {
                // Multi-play only: a price of 10 with 9 owned shows the 9 in red.
                if (gachaParamMultiple[orderId].price > pocessionItemNum == true) {
                    mGachaAll.transform.FindChild("Userown").FindChild("own1").FindChild("num_own").GetComponent<UILabel>().text =
                        "[ff0000]" + pocessionItemNum.ToString() + "[-]" + ItemDef.ItemId2UnitString(priceItemId);
                } else {
                    mGachaAll.transform.FindChild("Userown").FindChild("own1").FindChild("num_own").GetComponent<UILabel>().text =
                        pocessionItemNum.ToString() + ItemDef.ItemId2UnitString(priceItemId);
                }
            } else {
                // Both enabled or both disabled: the single price decides the red color.
                if (gachaParamSingle[orderId].price > pocessionItemNum == true) {
                    mGachaAll.transform.FindChild("Userown").FindChild("own1").FindChild("num_own").GetComponent<UILabel>().text =
                                "[ff0000]" + pocessionItemNum.ToString() + "[-]" + ItemDef.ItemId2UnitString(priceItemId);
                } else {
                    mGachaAll.transform.FindChild("Userown").FindChild("own1").FindChild("num_own").GetComponent<UILabel>().text =
                        pocessionItemNum.ToString() + ItemDef.ItemId2UnitString(priceItemId);
                }
            }
        }
    }
}
