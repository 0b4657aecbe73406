//
// スゴロクギルド受注画面
//
using UnityEngine;
using System;
using System.Collections.Generic;
using Ionic.Zlib;



/// <summary>
/// 
/// </summary>
public class SuGUIChapterList : ProjectBehaviour
{
    private enum State
    {
        StateNone = -1,
        StateLoad,              // テクスチャロード中
        StateChapterSelect,     // 探索先を選んでいる
        StateChapterDecide,     // 探索先を決定する問い合わせ
        StateConnectWait,       // 通信待ち
        StateMax,
    }

    private SuPhaseManager phaseManager;
    private GameObject scrollObj  = null;               // スクロールオブジェクト
    private GameObject listObj    = null;               // ベースリストオブジェクト
    private List<GameObject> buttonObjs = null;         // ボタンリスト

    /// <summary>
    /// Copied from the master data by LoadTexData and cleared by OnDisable. The index into this
    /// list is the id stored on each button, so list order defines which chapter a button selects.
    /// </summary>
    private List<ProtocolSugorokuChapter> psCapterDataList = null;

    private HsScroll scrollCtrl = null;                 /// スクロール量
    /// <summary>
    /// Lists only the bundle paths that LoadTexData itself started loading. IsLoadFinish waits only
    /// on these, and OnDisable unloads only these.
    /// </summary>
    private List<string> loadTexPathList = null;        /// 更新したテクスチャパス
    private GameObject gameObjYajiL = null;             // スクロール左矢印
    private GameObject gameObjYajiR = null;             // スクロール右矢印
    private NGUIOnClick nguiOnClickYajiL = null;        // スクロール左矢印
    private NGUIOnClick nguiOnClickYajiR = null;        // スクロール右矢印

    /// <summary>
    /// Set to 360 x 420 in Initialize. Its width is the spacing between cards and the unit used for
    /// scroll size and arrow thresholds.
    /// </summary>
    private Vector2 mCardSize;                          // カードくんのサイズ

    /// <summary>
    /// Holds the server chapterId of the chosen entry, not its list position: SelectChapter maps
    /// the button's index to psCapterDataList[index].chapterId, and InitStateConnectWait sends this
    /// value in RequestLotteryMap.
    /// </summary>
    private int selectChapterId;                        // 選択チャプターidが何番目なのかを取得する
    /// <summary>
    /// Set by CreateChapterDataList to true when any chapter has isEvent equal to 1; while it is
    /// true, DispUpdate does nothing and the single EventOpen banner is shown instead of the scroll
    /// list.
    /// </summary>
    private bool isEvent;                               // 動的バナー表示

    private StateManager stateManager;

    /// <summary>
    /// 有効になった時呼ばれる
    /// </summary>
    public void OnEnable()
    {
        // stateManager is created in Initialize, so an enable that happens before Initialize skips
        // this. Later enables restart at StateLoad so that chapter data and textures are fetched
        // again after OnDisable cleared them. The three containers stay hidden until
        // CreateChapterDataList decides which of them to show.
        if (stateManager != null)
        {
            stateManager.StateInit();
            stateManager.SetNextState((int)State.StateLoad);
            ProjectUtil.findObj( transform, "EventOpen").gameObject.SetActive(false);
            ProjectUtil.findObj( transform, "Scroll_yajirushi").gameObject.SetActive(false);
            ProjectUtil.findObj( transform, "ScrollView").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 無効になった時呼ばれる
    /// </summary>
    public void OnDisable()
    {
        if( stateManager != null )
        {
            stateManager.StateInit();
        }

        // ボタンオブジェクトの削除
        if( buttonObjs != null )
        {
            foreach( GameObject obj in buttonObjs )
            {
                // Destroying the clones here, together with nulling psCapterDataList below, means
                // every list must be rebuilt through StateLoad on the next enable.
                Destroy( obj );
            }
            buttonObjs.Clear();
        }
        buttonObjs = null;
        // テクスチャリソース開放
        if (loadTexPathList != null)
        {
            foreach (string path in loadTexPathList)
            {
                // Uses the same owner as LoadTexData, and covers only paths this component
                // started, so bundles loaded elsewhere are left alone.
                AssetUtil.UnloadAssetBundle(path, AssetManager.OWNER.SceneBattleSelector, true);
            }
            loadTexPathList.Clear();
        }
        loadTexPathList = null;
        psCapterDataList = null;
    }

    /// <summary>
    /// ボタンを表示しているかの判定
    /// </summary>
    private void DispUpdate()
    {
        // In event mode no scroll cards exist, so the whole layout and arrow update is skipped.
        if( !isEvent )
        {
            int objIndex = 0;
            float objPos = 0f;
            float cardStartPos = objPos;
            if ( buttonObjs == null )
            {
                return;
            }
            // objIndex always equals i here, so card i sits at x = i * 360. For example, the third
            // card is at 720. The range check only guards against buttonObjs being shorter than
            // the chapter list.
            for ( int i = 0; i < psCapterDataList.Count; i++ )
            {
                if( objIndex < 0 || objIndex >= buttonObjs.Count)
                {
                    string tmpErrorMessage = "[Error][SuGUIChapterList::DispUpdate]objIndexがbuttonObjsの範囲外です";
                    Debug.LogError( tmpErrorMessage );
                    break;
                }
                buttonObjs[ objIndex ].transform.localPosition = new Vector3( objPos, 0f, 0f );
                objPos += mCardSize.x;

                // Cards outside the range HsScroll reports for the current scroll are deactivated,
                // so only cards in view are drawn and clickable.
                bool lookIn = scrollCtrl.chkIn( buttonObjs[ objIndex ].transform.localPosition.x, 0.0f );

                if ( lookIn )
                {
                    buttonObjs[ objIndex ].SetActive( true );
                }
                else
                {
                    buttonObjs[ objIndex ].SetActive( false );
                }

                objIndex++;
            }
            // スクロールボタンが押されていればスクロールをかける( 端まで行ったらボタンの矢印の表示を送る表示する
            if ( nguiOnClickYajiL != null && nguiOnClickYajiR != null )
            {
                // Holding only the left arrow forces a positive scroll and holding only the right
                // arrow forces a negative one. If both are held, neither branch scrolls.
                if ( nguiOnClickYajiL.IsPress )
                {
                    if( nguiOnClickYajiR.IsPress == false )
                    {
                        scrollCtrl.forceScroll( 5000f );
                    }
                }
                else if ( nguiOnClickYajiR.IsPress )
                {
                    scrollCtrl.forceScroll( -5000f );
                }

                //  矢印のアクティブ
                float now_pos = scrollCtrl.getPos();
                // Each threshold is pulled half a card inward from the scroll limits. An arrow is
                // shown only while the position has not reached its threshold, and both arrows are
                // hidden when min_pos is not greater than max_pos, that is, when the content does
                // not leave more than one card width of travel.
                float max_pos = scrollCtrl.getMin() + mCardSize.x * 0.5f;
                float min_pos = scrollCtrl.getMax() - mCardSize.x * 0.5f;
                gameObjYajiL.gameObject.SetActive( (now_pos < min_pos && min_pos > max_pos) );
                gameObjYajiR.gameObject.SetActive((now_pos > max_pos && min_pos > max_pos) );
            }
        }
    }
    /// <summary>
    /// スクロール範囲内にあるボタンの当たり判定の処理
    /// </summary>
    /// <param name="inActive">true:当たり判定を表示する / false:当たり判定を表示しない</param>
    private void SetScrollCollisionActive( bool inActive )
    {
        if( buttonObjs == null )
        {
            return;
        }

        // Only buttons with a Collider are toggled. In event mode buttonObjs is empty, so this
        // does nothing.
        foreach( GameObject objBtn in buttonObjs )
        {
            Collider tmpCollider = objBtn.GetComponent<Collider>();
            if( tmpCollider != null )
            {
                tmpCollider.enabled = inActive;
            }
        }
    }

    /// <summary>
    /// ステートマシン初期化
    /// </summary>
    public override void Initialize()
    {
        // ステートマシン生成
        stateManager = new StateManager();
        // Each entry pairs a state id with its init, end and update callbacks. The flow runs Load,
        // then ChapterSelect once textures are ready, then ChapterDecide after a card is clicked,
        // and from there ConnectWait on YES or back to ChapterSelect on NO.
        StateManager.StateInfo[] stateInfoArray = 
            { 
                new StateManager.StateInfo((int)State.StateLoad,            InitStateLoad,              EndStateLoad,               UpdateStateLoad),
                new StateManager.StateInfo((int)State.StateChapterSelect,   InitStateChapterSelect,     EndStateChapterSelect,      UpdateStateChapterSelect),
                new StateManager.StateInfo((int)State.StateChapterDecide,   InitStateChapterDecide,     EndStateChapterDecide,      UpdateStateChapterDecide),
                new StateManager.StateInfo((int)State.StateConnectWait,     InitStateConnectWait,       EndStateConnectWait,        UpdateStateConnectWait),
            }; 

        // ステート配列の数とStateの数が違うのはバグ
        if( stateInfoArray.Length != (int)State.StateMax )
        {
            // With a mismatch, no state is registered at all, and the method returns before
            // StateInit runs.
            string tmpErrorMessage = "[Error][SuGUIChapterList::SuGUIChapterList]Stateの数とstateInfoArrayの数が一致していません。" ;
            Debug.LogError( tmpErrorMessage );
            return;
        }

        foreach( StateManager.StateInfo stateInfo in stateInfoArray )
        {
            stateManager.AddState( stateInfo.StateId, stateInfo.InitFunc, stateInfo.EndFunc, stateInfo.UpdateFunc );
        }

        // ステート初期化
        stateManager.StateInit();
        stateManager.SetNextState( (int)State.StateLoad );
    }

    /// <summary>
    /// 初期化(何個もいらない)
    /// </summary>
    public void Initialize( SuPhaseManager inPhaseManager, Camera inCamera )
    {
        // Builds the state machine first so that stateManager exists before any OnEnable logic
        // depends on it.
        Initialize();

        phaseManager = inPhaseManager;

        // スクロールビュー
        scrollObj = ProjectUtil.findObj( gameObject.transform, "ScrollView").gameObject;
        if(scrollObj == null)
        {
            string errorMessage = "[Error][SuGUIChapterList::Initialize]scrollObjがnullになっています";
            Debug.LogError( errorMessage );
            return;
        }

        // リストGUIのベースオブジェクト
        {
            // These dimensions drive card spacing in DispUpdate, scroll size in
            // CreateChapterDataList and the arrow thresholds.
            mCardSize = new Vector2( 360f, 420f );
        }
        
        // スクロール矢印
        gameObjYajiR = ProjectUtil.findObj( gameObject.transform, "yaji_01" ).gameObject;
        gameObjYajiL = ProjectUtil.findObj( gameObject.transform, "yaji_02" ).gameObject;
        if( gameObjYajiL == null )
        {
            string errorMessage = "[Error][SuGUIChapterList::Initialize]gameObjYajiLがnullになっています";
            Debug.LogError( errorMessage );
            return;
        }
        if( gameObjYajiR == null )
        {
            string errorMessage = "[Error][SuGUIChapterList::Initialize]gameObjYajiRがnullになっています";
            Debug.LogError( errorMessage );
            return;
        }
        // The arrows get press tracking only; DispUpdate polls IsPress every frame instead of
        // using callbacks.
        nguiOnClickYajiL = gameObjYajiL.AddComponent<NGUIOnClick>();
        nguiOnClickYajiR = gameObjYajiR.AddComponent<NGUIOnClick>();

        // スクロールクラス管理
        scrollCtrl = scrollObj.gameObject.AddComponent<HsScroll>();
        // HsScroll replaces the NGUI scrolling components removed just below. It is given the
        // negated card width, -360.
        scrollCtrl.setSizOff( -mCardSize.x );

        // 不要なコンポーネントの削除
        ProjectUtil.destroyComponent<UIScrollView>( scrollObj.transform );
        ProjectUtil.destroyComponent<UIGrid>( scrollObj.transform );
        ProjectUtil.destroyComponent<UICenterOnChild>( scrollObj.transform );

        // 表示オフ
        gameObject.SetActive( false );

        // Instantiated once as a template: it is hidden and parked at (-1000, -1000), and
        // CreateChapterDataList clones it for each chapter and reactivates the clones.
        listObj = AssetUtil.InstantiateAssetBundle( "Melmelsearch_chapter", this.transform );
        if ( listObj == null )
        {
            string errorMessage = "[Error][SuGUIChapterList::Initialize]listObjがnullになっています";
            Debug.LogError( errorMessage );
            return;
        }
        listObj.SetActive( false );
        listObj.transform.position = new Vector3( -1000, -1000 );

        // 初期化時は動的バナーを非表示にする
        ProjectUtil.findObj(transform,"EventOpen").gameObject.SetActive(false);
        ProjectUtil.findObj( transform, "Scroll_yajirushi").gameObject.SetActive(false);
        ProjectUtil.findObj( transform, "ScrollView" ).gameObject.SetActive( false );
    }

    /// <summary>
    /// チャプターリストを作成
    /// </summary>
    public void CreateChapterDataList()
    {
        // The scroll is reset and a fresh button list is created before any early return, so
        // DispUpdate never sees a stale list.
        scrollCtrl.Reset();

        buttonObjs = new List<GameObject>();

        if ( listObj == null )
        {
            string errorMessage = "[Error][SuGUIChapterList::CreateChapterDataList]listObjがnullになっています";
            Debug.LogError( errorMessage );
            return;
        }

        // With no chapters, nothing is built and all three containers stay as OnEnable or
        // Initialize left them.
        if( psCapterDataList.Count <= 0 )
        {
            return;
        }

        // イベント中かの判定
        isEvent = false;
        int eventIndex = 0;
        // The loop keeps the last flagged entry. For example, if entries 1 and 3 both have isEvent
        // 1, eventIndex ends as 3 and only entry 3 is shown in the banner.
        for ( int i = 0; i < psCapterDataList.Count; i++ )
        {
            if( psCapterDataList[ i ].isEvent == 1 )
            {
                isEvent = true;
                eventIndex =  i ;
            }
        }

        // スクロール表示するかの判定
        if( isEvent == true )
        {
            // イベント中はリストをやめる
            buttonObjs.Clear();

            Transform tempEvent = ProjectUtil.findObj(this.transform,"EventOpen" );
            // The banner reuses a child of EventOpen instead of a clone. Its id is the chapter's
            // list index, so the click path through SelectChapter works the same as for list
            // cards.
            Transform eventObjBase = ProjectUtil.findObj(tempEvent.transform,"Melmelsearch_chapter" );

            tempEvent.gameObject.SetActive(isEvent);
            ProjectUtil.findObj(transform,"Scroll_yajirushi").gameObject.SetActive(!isEvent);

            ProjectUtil.findObj(transform,"ScrollView").gameObject.SetActive(!isEvent);
            SetChapterdata( eventObjBase, psCapterDataList[ eventIndex ], eventIndex,isEvent );
            eventObjBase.gameObject.AddComponent<NGUIOnClick>().add( new NGUIOnClick.Callback(ClickButton) );
        }
        else
        {
            // スクロールビューをアクティブにする
            ProjectUtil.findObj(this.transform,"EventOpen" ).gameObject.SetActive(isEvent);
            ProjectUtil.findObj(transform,"Scroll_yajirushi").gameObject.SetActive(!isEvent);

            ProjectUtil.findObj(transform,"ScrollView").gameObject.SetActive(!isEvent);
            for ( int i = 0; i < psCapterDataList.Count; i++ )
            {
                // objIndex is read before Add, so it is the index of the clone just added. The
                // range check therefore passes on every iteration.
                int objIndex = this.buttonObjs.Count;

                this.buttonObjs.Add( Instantiate(listObj) as GameObject );

                if( objIndex < 0 || objIndex >= buttonObjs.Count)
                {
                    string tmpErrorMessage = "[Error][SuGUIChapterList::CreateChapterDataList]tmpIndexがbuttonObjsの範囲外です";
                    Debug.LogError( tmpErrorMessage );
                    break;
                }

                // Names start at Chapter_1, one-based, while the id given to SetChapterdata is the
                // zero-based list index.
                buttonObjs[ objIndex ].name = "Chapter_" + (( objIndex + 1 )).ToString();
                buttonObjs[ objIndex ].transform.localPosition = Vector3.zero;
                buttonObjs[ objIndex ].transform.localScale = Vector3.one;
                buttonObjs[ objIndex ].SetActive( true );

                // クリック判定
                buttonObjs[ objIndex ].AddComponent<NGUIOnClick>().add( new NGUIOnClick.Callback( ClickButton ) );
                // スクロール
                buttonObjs[ objIndex ].AddComponent<HsDragScroll>();
                // カードくんなのでデプスを弄る
                var widget = buttonObjs[ objIndex ].AddComponent<UIWidget>();
                widget.depth = 2;

                // Data is filled in before reparenting. SetParent with false keeps the zeroed
                // local transform relative to the scroll object; DispUpdate then assigns each
                // card's x position.
                SetChapterdata( buttonObjs[ objIndex ].transform, psCapterDataList[ i ], i ,isEvent  );

                // スクロール対象にする
                buttonObjs[ objIndex ].transform.SetParent( scrollCtrl.transform, false );
            }

            // スクロールの最大サイズを決める
            float tmpSize = mCardSize.x * buttonObjs.Count + ( 1640f );
            // The scroll extent is the total card width plus a fixed 1640. With 4 chapters this is
            // 360 * 4 + 1640 = 3080. The scroll position is then returned to 0.
            scrollCtrl.setSize( tmpSize );
            scrollCtrl.resetScroll( 0f );
        }
    }

    /// <summary>
    /// SugorokuChapterのデータを切り分けるだけの便利関数
    /// </summary>
    /// <param name="_Transform">取得したChapter_Dummyのトランスフォーム</param>
    /// <param name="_SugorokuChapter">通信上のデータ</param>
    /// <param name="_Id">配列の添え字をボタンに教えていくデータ</param>
    /// <param name="_IsEvent">イベントかどうかの判定</param>
    private void SetChapterdata( Transform _Transform, ProtocolSugorokuChapter _SugorokuChapter,int _Id ,bool _IsEvent)
    {
        
        var btnCommonParam = _Transform.gameObject.AddComponent<BsGUIButtonCommonParam>();

        // The id is the index into psCapterDataList; ClickButton reads it back to find the
        // chapter.
        _Transform.GetComponent<BsGUIButtonCommonParam>().id = _Id;

        // 探索先名を取得
        Transform tempName = ProjectUtil.findObj( _Transform, "txt_title" );
        // A missing child stops the rest of the setup, so later labels, texture and day info stay
        // unset for that card.
        if ( tempName == null )
        {
            string tmpErrorMessage = "[Error][SuGUIChapterList::CreateChapterDataList]Melmelsearch_chapterにtxt_titleがありません。";
            Debug.LogError( tmpErrorMessage );
            return;
        }
        tempName.gameObject.SetActive(true);
        tempName.GetComponent<UILabel>().text = _SugorokuChapter.chapterName;

        // 探索先の説明を取得
        Transform tempInfo = ProjectUtil.findObj( _Transform, "txt_info" );
        if ( tempInfo == null )
        {
            string tmpErrorMessage = "[Error][SuGUIChapterList::CreateChapterDataList]Melmelsearch_chapterにtxt_infoがありません。";
            Debug.LogError( tmpErrorMessage );
            return;
        }
        tempInfo.gameObject.SetActive(true);
        tempInfo.GetComponent<UILabel>().text = _SugorokuChapter.explanation;
        // 背景の画像を指定
        Transform tempTexture = ProjectUtil.findObj( _Transform, "Tex_map" );
        if ( tempTexture == null )
        {
            string tmpErrorMessage = "[Error][SuGUIChapterList::CreateChapterDataList]Melmelsearch_chapterにTex_mapがありません。";
            Debug.LogError( tmpErrorMessage );

            return;
        }

        // The bundle was requested by LoadTexData, or was already loaded. If it is unavailable,
        // the error is logged and the card keeps its existing texture.
        UnityEngine.Object asset = AssetUtil.GetAssetBundle( _SugorokuChapter.imagePath );
        if ( asset != null )
        {
            tempTexture.GetComponent<UITexture>().mainTexture = asset as Texture;
        }
        else
        {
            string tmpErrorMessage = "[Error][SuGUIChapterList::CreateChapterDataList]設定しようとしたテクスチャがありませんでした。";
            Debug.LogError( tmpErrorMessage );
        }

        // イベント中のみイベント終了までの日数表記
        Transform tempDayInfo = ProjectUtil.findObj( _Transform, "DayInfo" );
        if ( tempDayInfo != null )
        {
            // ターム開催中の動的バナー
            if(!_IsEvent)
            { 
                tempDayInfo.gameObject.SetActive(false);
            }
            else
            {
                tempDayInfo.gameObject.SetActive(true);

                // 日付計測
                SugorokuDataManager tmpSugorokuDataManager = DataManager.GetSugorokuDataManager();
                SugorokuDataManager.MasterData tmpMasterData = tmpSugorokuDataManager.getMasterData();
                SugorokuActionCmd.ProtocolSugorokuDataPack tmpSugorokuDataPack = tmpMasterData.sugorokuDataPack;

                // スゴロク終了時間をを月日時間分秒みたいな形にし、
                DateTime epochD = new DateTime( ProjectUtil.ConvertTimeToTicks( tmpSugorokuDataPack.sugorokuInfo.endTime ) );    

                // 現在の時間からスゴロク終了時間を引いた結果を、
                TimeSpan spanTime = epochD - TimeManager.Now;

                // それぞれの単位ごとに表示する
                int dayCount = (int)spanTime.TotalDays;
                // Each count is truncated toward zero and the largest positive unit wins. For 1
                // day 5 hours the text shows 1日. For 5 hours 30 minutes, days are 0, so it shows
                // 5時間. For 45 minutes it shows 45分. After the end time, all counts are zero or
                // negative and the minute branch shows that value.
                int hourCount = (int)spanTime.TotalHours;
                int minuteCount = (int)spanTime.TotalMinutes;

                string strTime = string.Empty;
                strTime += "開催中　";
                strTime += "あと";
                if( dayCount > 0 )
                {
                    strTime += dayCount.ToString() + "日";
                }
                else if ( hourCount > 0 )
                {
                    strTime += hourCount.ToString() + "時間";
                }
                else
                {
                    strTime += minuteCount.ToString() + "分";
                }
                

                var tempDayInfoString = tempDayInfo.Find("txt_day");
                tempDayInfoString.GetComponent<UILabel>().text = strTime;
            }
        }
        else
        {
            string tmpErrorMessage = "[Error][SuGUIChapterList::CreateChapterDataList]tempDayInfoがnullです";
            Debug.LogError( tmpErrorMessage );
        }
    }

    /// <summary>
    /// ギルド画面で使用するテクスチャの読み込み
    /// </summary>
    public void LoadTexData()
    {
        loadTexPathList = new List<string>();

        // マスターデータ
        SugorokuDataManager tmpSugorokuDataManager = DataManager.GetSugorokuDataManager();
        SugorokuDataManager.MasterData tmpMasterData = tmpSugorokuDataManager.getMasterData();
        SugorokuActionCmd.ProtocolSugorokuDataPack tmpSugorokuDataPack = tmpMasterData.sugorokuDataPack;

        // スゴロク情報から何個か取得
        psCapterDataList = new List<ProtocolSugorokuChapter>( tmpSugorokuDataPack.sugorokuChapterList );

        foreach( ProtocolSugorokuChapter chapter in psCapterDataList )
        {
            string path = chapter.imagePath;
            // Paths already loaded or already loading are skipped and not recorded, so this
            // component neither waits for them in IsLoadFinish nor unloads them in OnDisable.
            if( AssetUtil.CheckAssetBundleLoaded( path ) == false && AssetUtil.IsLoadingAssetBundle( path ) == false )
            {
                AssetUtil.LoadAssetBundle( path, AssetManager.OWNER.SceneBattleSelector, 3 );
                loadTexPathList.Add( path );
            }
        }
    }

    /// <summary>
    /// 画像の読み込みが終了している判定
    /// </summary>
    /// <returns></returns>
    public bool IsLoadFinish()
    {
        bool isLoadFinish = true;
        // All recorded paths are checked with no early exit. An empty list returns true, so
        // StateLoad advances on its first update when every image was already present.
        foreach ( string path in loadTexPathList )
        {
            if ( AssetUtil.CheckAssetBundleLoaded( path  ) == false )
            {
                isLoadFinish = false;
            }
        }

        return isLoadFinish;
    }

    /// <summary>
    /// 毎フレーム呼ばれる
    /// </summary>
    public void ProjectUpdate()
    {
        // The state machine only advances when this is called from outside; the class has no
        // Update of its own.
        stateManager.StateUpDate();
    }

    /// <summary>
    /// 毎フレーム呼ばれる
    /// </summary>
    private void UpdateDungeonStamina()
    {
        // タイマートリガーにて、スタミナゲージは表示させること
        StaminaInfo sta = DataManager.GetUserData().getStaminaDungeonInfo();
        Int32 curSta = sta.stamina;
        Int32 curMaxSta = sta.max;
        Int32 decrementTime = sta.time;
        // スタミナゲージをセットする
        Transform tmpTransform = ProjectUtil.findObj( this.transform, "base_dungeonpoint" );
        if( tmpTransform == null )
        {
            string tmpErrorMessage = "[Error][SuGUIChapterList::ProjectUpdate]baseDungeonPointがnullになっています";
            Debug.LogError( tmpErrorMessage );
            return;
        }
        // Five icons, icon_point01 to icon_point05, are updated by index. An icon is shown when
        // its index is below max and drawn white when its index is below stamina, otherwise grey.
        // For example, stamina 2 with max 4 gives 01 and 02 white, 03 and 04 grey, and 05 hidden.
        for( Int32 point = 0; point < 5; ++point )
        {
            Transform tmpTransform2 = ProjectUtil.findObj( tmpTransform, "icon_point" + (point + 1).ToString( "D2" ) );
            tmpTransform2.gameObject.SetActive( point < curMaxSta );

            Color grey;
            ColorUtility.TryParseHtmlString( "#646464", out grey );

            tmpTransform2.GetComponent<UISprite>().color = ( point < curSta )? Color.white: grey;
        }
    }

    /// <summary>
    /// ステート(チャプター読み込み)の初期化処理
    /// </summary>
    private void InitStateLoad()
    {
        string tmpTitleStr = "メルメル探索";
        string tmpTextStr = "行先を選んでください";
        CmnMenu.GetInstance().setTitle( tmpTitleStr );
        CmnMenu.GetInstance().setInfo( tmpTextStr );


        // Starting the loads here lets UpdateStateLoad poll IsLoadFinish. The list itself is built
        // in EndStateLoad once loading is done.
        LoadTexData();
    }

    /// <summary>
    /// ステート(マップ選択)の初期化処理
    /// </summary>
    private void InitStateChapterSelect()
    {
        UserData user = DataManager.GetUserData();

        // 一度も依頼受注していなければチュートリアルを見せる
        if ( false == user.IsFinishSingleTutorial2( UserData.SingleTutorial2.ST2_MelMelSearch ) )
        {
            CmnWindow.GetInstance().SetCmnWindowInfoOpen( true, CmnWindowInfoOpen.NOW_SCENE.MELMEL_SEARCH );

            user.EndSingleTutorial2( UserData.SingleTutorial2.ST2_MelMelSearch );
        }

        // Positions the cards as soon as selection starts, so the first frame shows the laid-out
        // list.
        DispUpdate();
    }

    /// <summary>
    /// ステート(マップ選択確認)の初期化処理
    /// </summary>
    private void InitStateChapterDecide()
    {

    }

    /// <summary>
    /// ステート(通信待ち)の初期化処理
    /// </summary>
    private void InitStateConnectWait()
    {
        SugorokuDataManager tmpSugorokuDataManager = DataManager.GetSugorokuDataManager();
        // Sends the chapterId chosen in SelectChapter. UpdateStateConnectWait then waits for
        // DataManager to finish updating.
        tmpSugorokuDataManager.RequestLotteryMap( selectChapterId, DataManager.GetUserData() );
    }

    /// <summary>
    /// ステート(チャプター読み込み)の終了処理
    /// </summary>
    private void EndStateLoad()
    {
        // テクスチャ読み込み完了

        CreateChapterDataList();
    }

    /// <summary>
    /// ステート(マップ選択)の終了処理
    /// </summary>
    private void EndStateChapterSelect()
    {
        
        // ボタンが押されている状態にする
        SetScrollCollisionActive( false );
    }

    /// <summary>
    /// ステート(マップ選択確認)の終了処理
    /// </summary>
    private void EndStateChapterDecide()
    {
        CmnWindow cmnWindow = CmnWindow.GetInstance();
        // Mirrors the call in SelectChapter, but with false as the first argument and fixed
        // placeholder text.
        cmnWindow.SetWindowContents(
                false,
                "null_title",
                "null_text",
                CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO,
                true );
    }

    /// <summary>
    /// ステート(通信待ち)の終了処理
    /// </summary>
    private void EndStateConnectWait()
    {

    }

    /// <summary>
    /// ステート(チャプター読み込み)の更新処理
    /// </summary>
    private void UpdateStateLoad()
    {
        // チャプターの画像読み込みが終了していたら、次の段階へ進む
        if( IsLoadFinish() == true )
        {
            // This is the only transition out of StateLoad, so an image that never loads keeps the
            // screen in this state.
            stateManager.SetNextState( (int)State.StateChapterSelect );
        }
    }

    /// <summary>
    /// ステート(マップ選択)の更新処理
    /// </summary>
    private void UpdateStateChapterSelect()
    {
        // ボタンが押されていなければ場合はスクロール範囲内の当たり判定を有効にする
        SetScrollCollisionActive( gameObject.activeSelf );

        // スクロール範囲内の判定
        DispUpdate();

        UpdateDungeonStamina();
    }

    /// <summary>
    /// ステート(マップ選択確認)の更新処理
    /// </summary>
    private void UpdateStateChapterDecide()
    {
        // ウィンドウ操作
        CmnWindow cmnWindow = CmnWindow.GetInstance();
        // YES is checked first, so if both flags are set, the request path wins.
        if( cmnWindow.BtnYES == true )
        {
            stateManager.SetNextState( (int)State.StateConnectWait );
        }
        else if( cmnWindow.BtnNO == true )
        {
            stateManager.SetNextState( (int)State.StateChapterSelect );
        }
        UpdateDungeonStamina();
    }

    /// <summary>
    /// ステート(通信待ち)の更新処理
    /// </summary>
    private void UpdateStateConnectWait()
    {
        // スゴロク発動通信待ち
        if ( DataManager.IsUpdating() == false )
        {
            // This is checked every frame, and the call is made on each frame in which DataManager
            // reports no update in progress.
            phaseManager.StartMain();
        }
        UpdateDungeonStamina();
    }

    /// <summary>
    /// ボタンをクリックした時の処理
    /// </summary>
    /// <param name="obj"></param>
    public void ClickButton( GameObject obj )
    {
        // The id is the list index stored by SetChapterdata on this same object.
        Int32 tmpButtonId = obj.GetComponent<BsGUIButtonCommonParam>().id;
        SelectChapter( tmpButtonId );
    }

    /// <summary>
    /// ボタンのチャプターIDを指定したのを選択した場合の処理
    /// </summary>
    /// <param name="itemListId">ボタンに設定されたリストのID</param>
    private void SelectChapter( Int32 itemListId )
    {
        // Out-of-range ids are ignored: no window opens and the state does not change.
        if ( itemListId >= 0 && itemListId < psCapterDataList.Count )
        {
            string titleStr = "探索を始めます";
            string textStr = psCapterDataList[ itemListId ].chapterName + "の\n探索を始めますがよろしいですか？\n\n※一度探索を始めるとゴールするまで\n　他の場所を選択できません。";
            CmnWindow.GetInstance().SetWindowContents( true, titleStr, textStr, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true );
            SoundManager.Play( "srb_se_click", false, null, false );

            // The list index is converted here to the server chapter id that InitStateConnectWait
            // sends.
            selectChapterId = psCapterDataList[ itemListId ].chapterId;
            stateManager.SetNextState( (int)State.StateChapterDecide );

        }
    }

    /// <summary>
    /// このギルドにて触る場所を描画しないフラグを決める
    /// </summary>
    /// <param name="isActive">true=描画する, false=描画しない</param>
    public void SetActive( bool isActive )
    {
        // Toggling the object triggers OnEnable or OnDisable, which reload or release the list and
        // its textures.
        gameObject.SetActive( isActive );
    }

}
