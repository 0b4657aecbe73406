/*
 * Builds a four-tab options window, with each tab paired to a page, and maps OptionData fields to
 * page controls. Initialize creates tabs and pages, registers choice rows and volume steppers, and
 * shows tab 0. SetGui loads OptionData into the controls. Reflect reads them back, writes only
 * changed fields, and if anything changed applies and saves the options. Volume steppers also
 * apply volume at once through callbacks and play a sample sound. On/off options are two-item rows
 * where item 0 means on.
 */
using UnityEngine;
using System.Collections.Generic;

//*********************************************************
// オプションマネージャ.
//*********************************************************
public class MenuOptionManager : ProjectBehaviour {
    private List<NGUIToggle>                 tabList  = null;
    /// <summary>
    /// Each page is keyed by the tab that shows it.
    /// </summary>
    private Dictionary<NGUIToggle, MenuOptionPageObj> pageList = null;

    private readonly static string[] voiceTbl = {
        "srb_cv_0019_atk01"
        , "srb_cv_0019_atk02"
        , "srb_cv_0019_atk03"
    };
    /// <summary>
    /// Handle of the last sample sound, so a new volume change stops it first.
    /// </summary>
    private CriAtomExPlayback sndHn;

    /// 初期化
    public override void Initialize() {
        // 初期化用パラメータ取得
        Transform transWindowAll = transform.Find("WindowAll");

        // タブ
        tabList = new List<NGUIToggle>();
        pageList = new Dictionary<NGUIToggle, MenuOptionPageObj>();
        // Children are named Tabbtn01 to Tabbtn04 and Page01 to Page04.
        for(int i = 0; i < 4; ++i) {
            // タブ
            NGUIToggle tab = transWindowAll.Find( "Tabbtn"+(i+1).ToString("D2") ).gameObject.AddComponent<NGUIToggle>();
            tab.add(ClickTab);
            tabList.Add( tab );

            // ページ
            MenuOptionPageObj page = transWindowAll.Find( "Page"+(i+1).ToString("D2") ).gameObject.AddComponent<MenuOptionPageObj>();
            page.Initialize();
            page.gameObject.SetActive( true );
            pageList.Add( tab, page );
        }

        // 表示位置
        pageList[tabList[0]].AddRow(0,3);

        // テクスチャ品質
        if(QualitySettings.GetQualityLevel() == 0) { // 0:Kirin以下
            // Rows with -1 items are hidden and left out of the page's row list, so later SetRow
            // and GetRow indices are list positions. At level 0 index 1 matches no row: SetRow
            // ignores it, GetRow returns 0, and Reflect writes 0 to dispQuality if it differed.
            // Above level 0, index 1 means the third row.
            pageList[tabList[0]].AddRow(1,-1);
            pageList[tabList[0]].AddRow(2,-1);
        }
        else {
            pageList[tabList[0]].AddRow(1,-1);
            pageList[tabList[0]].AddRow(2,2);
        }

        // プッシュ通知
        pageList[tabList[1]].AddRow(0,2);// スタミナ通知有無
        pageList[tabList[1]].AddRow(1,2);// 施設の収集も完了通知有無
        pageList[tabList[1]].AddRow(2,2);// ゲリラクエスト開催通知有無
        pageList[tabList[1]].AddRow(3,2);// イベント開催通知有無
        pageList[tabList[1]].AddRow(4,2);// インフォメーション有無

        // 音量
        pageList[tabList[2]].AddVariable( 0, new MenuOptionVariableObj.CbChangeVal(ReflectBgmVol) );
        pageList[tabList[2]].AddVariable( 1, new MenuOptionVariableObj.CbChangeVal(ReflectSeVol) );
        pageList[tabList[2]].AddVariable( 2, new MenuOptionVariableObj.CbChangeVal(ReflectVoiceVol) );

        // シナリオ
        pageList[tabList[3]].AddRow(0,3);// テキスト表示速度
        pageList[tabList[3]].AddRow(1,2);// ログインボーナス全スキップ有無

        // タブ初期状態
        ClickTabInternal( tabList[0] );
        // Default handle before any sample sound has played.
        sndHn = new CriAtomExPlayback();
    }

    //===================================================================
    // GUIセット
    //===================================================================
    public void SetGui() {
        OptionData optData = DataManager.GetOptionData();

        // 表示位置
        pageList[tabList[0]].SetRow( 0, optData.dispPosition );

        // テクスチャ品質
        pageList[tabList[0]].SetRow( 1, optData.dispQuality<2 ? optData.dispQuality : 2 );

        // プッシュ通知
        pageList[tabList[1]].SetRow( 0, (optData.notifyStamina == true )? 0 : 1 );// スタミナ通知有無
        pageList[tabList[1]].SetRow( 1, (optData.notifyFacility == true )? 0 : 1 );// 施設の収集も完了通知有無
        pageList[tabList[1]].SetRow( 2, (optData.notifyGuerrillaQuest == true )? 0 : 1 );// ゲリラクエスト開催通知有無
        pageList[tabList[1]].SetRow( 3, (optData.notifyEvent == true )? 0 : 1 );// イベント開催通知有無
        pageList[tabList[1]].SetRow( 4, (optData.notifyInformation == true )? 0 : 1 );// インフォメーション有無

        // 音量
        pageList[tabList[2]].SetVariable( 0, optData.volumeBgm, 0, OptionData.VOLUME_MAX );
        pageList[tabList[2]].SetVariable( 1, optData.volumeSe, 0, OptionData.VOLUME_MAX );
        pageList[tabList[2]].SetVariable( 2, optData.volumeVoice, 0, OptionData.VOLUME_MAX );

        // シナリオ
        pageList[tabList[3]].SetRow( 0, optData.senarioText );// テキスト表示速度
        pageList[tabList[3]].SetRow( 1, (optData.loginBonusAllSkip == true )? 0 : 1 );// ログインボーナス全スキップ有無
    }

    //===================================================================
    // GUIリフレクト
    //===================================================================
    public void Reflect() {
        OptionData optionData = DataManager.GetOptionData();
        int tempVal;
        bool tempBl;
        bool reflectFlg = false;// データ内に反映がある

        // 表示位置
        tempVal = pageList[tabList[0]].GetRow( 0 );
        if( tempVal != optionData.dispPosition ) {
            // Row and stepper values are stored as bytes.
            optionData.dispPosition = (byte)tempVal;
            reflectFlg = true;
        }

        // テクスチャ品質
        tempVal = pageList[tabList[0]].GetRow( 1 );
        if( tempVal != optionData.dispQuality ) {
            optionData.dispQuality = (byte)tempVal;
            reflectFlg = true;
        }

        // プッシュ通知
        tempBl = ( pageList[tabList[1]].GetRow( 0 ) == 0 )? true : false ;
        if( tempBl != optionData.notifyStamina ) {
            optionData.notifyStamina = tempBl;
            reflectFlg = true;
        }
        tempBl = ( pageList[tabList[1]].GetRow( 1 ) == 0 )? true : false ;
        if( tempBl != optionData.notifyFacility ) {
            optionData.notifyFacility = tempBl;
            reflectFlg = true;
        }
        tempBl = ( pageList[tabList[1]].GetRow( 2 ) == 0 )? true : false ;
        if( tempBl != optionData.notifyGuerrillaQuest ) {
            optionData.notifyGuerrillaQuest = tempBl;
            reflectFlg = true;
        }
        tempBl = ( pageList[tabList[1]].GetRow( 3 ) == 0 )? true : false ;
        if( tempBl != optionData.notifyEvent ) {
            optionData.notifyEvent = tempBl;
            reflectFlg = true;
        }
        tempBl = ( pageList[tabList[1]].GetRow( 4 ) == 0 )? true : false ;
        if( tempBl != optionData.notifyInformation ) {
            optionData.notifyInformation = tempBl;
            reflectFlg = true;
        }

        // 音量
        tempVal = pageList[tabList[2]].GetVariable( 0 );
        if( tempVal != optionData.volumeBgm ) {
            optionData.volumeBgm = (byte)tempVal;
            reflectFlg = true;
        }
        tempVal = pageList[tabList[2]].GetVariable( 1 );
        if( tempVal != optionData.volumeSe ) {
            optionData.volumeSe = (byte)tempVal;
            reflectFlg = true;
        }
        tempVal = pageList[tabList[2]].GetVariable( 2 );
        if( tempVal != optionData.volumeVoice ) {
            optionData.volumeVoice = (byte)tempVal;
            reflectFlg = true;
        }

        // シナリオ
        tempVal = pageList[tabList[3]].GetRow( 0 );
        if( tempVal != optionData.senarioText ) {
            optionData.senarioText = (byte)tempVal;
            reflectFlg = true;
        }
        tempBl = ( pageList[tabList[3]].GetRow( 1 ) == 0 )? true : false ;
        if( tempBl != optionData.loginBonusAllSkip ) {
            optionData.loginBonusAllSkip = tempBl;
            reflectFlg = true;
        }

        // オプションデータに反映があったので、オプションデータのリフレクトを行う
        if(reflectFlg == true) {
            // Applying and saving happen only when at least one field changed.
            optionData.Reflect();
            DataManager.SaveOptionNotify();
        }
    }

    //===================================================================
    // タブ変更 に関して
    //===================================================================
    private void ClickTabInternal( NGUIToggle inToggle ) {
        // タブの　ON/OFF
        inToggle.set(true);
        // The chosen page is shown, then every other tab is turned off and its page hidden.
        pageList[inToggle].gameObject.SetActive( true );

        foreach(NGUIToggle tab in tabList) {
            if(tab != inToggle) {
                tab.set(false);
                pageList[tab].gameObject.SetActive( false );
            }
        }
    }

    private void ClickTab( NGUIToggle inToggle ) {
        // 状態に変化している場合
        if( inToggle.get() == false ) {
            ClickTabInternal( inToggle );

            // 決定ボタンSE.
            SoundManager.Play("srb_se_click");
        }
    }

    //===================================================================
    // 音量 に関して
    //===================================================================
    private void ReflectBgmVol(int inVal) {
        // Applied live here; the value is stored in OptionData only by Reflect.
        OptionData.ReflectVolume( SoundCategory.BGM, inVal );
    }

    private void ReflectSeVol(int inVal) {
        OptionData.ReflectVolume( SoundCategory.SE, inVal );

        // Stopping the previous sample keeps only one playing.
        SoundManager.Stop( sndHn );
        sndHn = SoundManager.Play("srb_se_decide");
    }

    private void ReflectVoiceVol(int inVal) {
        OptionData.ReflectVolume( SoundCategory.VOICE, inVal );

        SoundManager.Stop( sndHn );
        // The integer Random.Range excludes its upper bound, so any of the three voices can play.
        sndHn = SoundManager.Play(voiceTbl[Random.Range(0,voiceTbl.Length)]);
    }


}
