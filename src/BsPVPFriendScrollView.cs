/*
 * Shows a PVP user list as a recycling scroll list: objs holds one slot per user, but only
 * LOAD_NUM row objects exist, and Update moves them into the window around CurrentIndex, where
 * SetData(int) refills them from userData. Each created row forwards clicks to the list GUI and
 * carries its current list index in a BsGUIButtonCommonParam. Rows show profile, guild, time since
 * last update, and a power or point figure chosen by sortType.
 */
using UnityEngine;
using System.Collections.Generic;

public class BsPVPFriendScrollView : FitsScrollView {
	public static int LOAD_NUM_BACK = 2;
	public static int LOAD_NUM_FORWARD = 4;
	/// <summary>
	/// 2 + 4 + 1 = 7 rows stay loaded around the current one, and SetData creates at most that many
	/// row objects.
	/// </summary>
	public static int LOAD_NUM = ( BsPVPFriendScrollView.LOAD_NUM_BACK + BsPVPFriendScrollView.LOAD_NUM_FORWARD + 1 );

    public float buttonSpeed = 200.0f;                                      //ボタンによるスクロールのスピード
    public float buttonBrakeRate = 0.2f;

    List<QuestPvpUserData> userData;                                        //PVPの対戦相手等のデータ

    //前回見ていた位置
    int		oldCurrentIndex = 0;
    float   buttonNowSpeed;
    float   buttonSign;
    BsGUIPVPFriendList.SORT_TYPE sortType;                                  //現在ソートしてるやつ

    public void Initialize( Camera inCamera, UIScrollBar inBar )
    {
        base.Initialize( inCamera, inBar );
        oldCurrentIndex = 0;
        buttonNowSpeed = 0.0f;
        buttonSign = 1.0f;
        sortType = BsGUIPVPFriendList.SORT_TYPE.POWER;
    }

    public void Update()
    {
        base.Update();
        // Only lists longer than 7 recycle; this also keeps the shifted window start below at
        // Count - 7, which is 1 or more.
        if( objs.Count > BsPVPFriendScrollView.LOAD_NUM )
        {
            int sa = CurrentIndex - oldCurrentIndex;
            if( sa != 0 )
            {
                // ロードすべきindex
                int idxMin = CurrentIndex - BsPVPFriendScrollView.LOAD_NUM_BACK;

                if( idxMin < 0 )
                {
                    idxMin = 0;
                }

                // With 15 users, CurrentIndex 6 gives slots 4 to 10; CurrentIndex 13 gives idxMax
                // 18, clamped to 15, so the window shifts to 8 to 14.
                int idxMax = idxMin + BsPVPFriendScrollView.LOAD_NUM;

                if( idxMax > objs.Count )
                {
                    idxMax = objs.Count;
                    idxMin = idxMax - BsPVPFriendScrollView.LOAD_NUM;
                }

                // Forward movement frees objects below idxMin, backward movement those at idxMax
                // and above; each freed slot is nulled so it is skipped until refilled.
                List<GameObject> relist = new List<GameObject>( );
                // 移動の向きに応じて、最大-1個のオブジェクトを再利用リストに投げる。
                if( sa > 0 )
                {
                    for( int i = 0; i < objs.Count; i++ )
                    {
                        if( i >= idxMin )
                        {
                            break;
                        }

                        if( objs[ i ] == null )
                        {
                            continue;
                        }

                        relist.Add( objs[ i ] );
                        objs[ i ] = null;
                    }
                }else
                {
                    for( int i = objs.Count - 1; i >= 0; i-- )
                    {
                        if( i < idxMax )
                        {
                            break;
                        }

                        if( objs[ i ] == null )
                        {
                            continue;
                        }

                        relist.Add( objs[ i ] );
                        objs[ i ] = null;
                    }
                }

                //再利用リストから使えるオブジェクトを拾ってくる。
                for( int i = idxMin; i < ( idxMin + BsPVPFriendScrollView.LOAD_NUM ); i++ )
                {
                    if( relist.Count <= 0 )
                    {
                        break;
                    }

                    // Slots still holding an object keep it and are not rewritten; only emptied
                    // slots receive a reused object.
                    if( objs[ i ] != null )
                    {
                        continue;
                    }

                    objs[ i ] = relist[ relist.Count - 1 ];

                    Vector3 pos = Vector3.zero;
                    pos.y = -( GetOffset() * i );
                    objs[ i ].transform.localPosition = pos;
                    relist.RemoveAt( relist.Count - 1 );
                    SetData( i );
                }

                oldCurrentIndex = CurrentIndex;
            }
        }
        
        // An active touch cancels any button scroll.
        if( touchData != null )
        {
            buttonNowSpeed = 0.0f;
        }

        // Button scrolling slows by buttonBrakeRate of its speed each frame until touched, and
        // stops once it drops below one unit per frame.
        if( buttonNowSpeed > 0.0f )
        {
            // With the defaults 200 and 0.2 this runs 24 frames and moves the panel about 995
            // units.
            float now_Y = this.panel.transform.localPosition.y;
            now_Y += buttonNowSpeed * buttonSign;
            this.SetPosition( now_Y );
            buttonNowSpeed -= buttonNowSpeed * buttonBrakeRate;
            if( buttonNowSpeed < 1.0f )
            {
                buttonNowSpeed = 0.0f;
            }
        }
    }

    //データをセットする(スクロール生成時)
    public void SetData( List<QuestPvpUserData> inUserData, Transform inBaseTrf, BsGUIPVPFriendList inGui, BsGUIPVPFriendList.SORT_TYPE inSortType )
    {
        userData = inUserData;
        // sortType only selects the figure and label each row shows; userData is displayed in the
        // order given.
        sortType = inSortType;
        Clear();

        for( int i = 0; i < userData.Count; i++ )
        {
            Transform trf = null;
            if( i < BsPVPFriendScrollView.LOAD_NUM )
            {
                trf = GameObject.Instantiate( inBaseTrf.gameObject ).transform;
                trf.localPosition = Vector3.zero;
                // The click handler and BsGUIButtonCommonParam are added only when a row is
                // created; recycled rows keep both, and SetData(int) rewrites param.id so it
                // matches whichever list index the object now shows.
                trf.gameObject.AddComponent<NGUIOnClick>( ).add( inGui.ClickButton );
                trf.gameObject.AddComponent<BsGUIButtonCommonParam>( );
                Add( trf.gameObject );
                // Relies on Add putting the row at index i; users past the first 7 get null slots
                // so objs.Count equals userData.Count.
                SetData( i );
            }else
            {
                objs.Add( null );
            }
        }
    }

    //全て書き換える
    public void AllUpdate()
    {
        if( objs == null ) { return; }
        for( int loop = 0; loop < objs.Count; loop++ )
        {
            if( objs[ loop ] == null )
            {
                continue;
            }

            SetData( loop );
        }
    }

    //生成時など
    void SetData( int index )
    {
        //オブジェクトがないので弾く
        if( objs.Count <= index )
            return;
        if( objs[ index ] == null )
            return;

        Transform objTrf = ( objs[ index ] ).transform;
        BsGUIButtonCommonParam param = objTrf.GetComponent<BsGUIButtonCommonParam>( );
        param.id = index;
        QuestPvpUserData qpUser = this.userData[ index ];

        //有効に
        objTrf.gameObject.SetActive( true );

        objTrf.Find( "txt_comment" ).GetComponent<UILabel>().text = qpUser.baseData.comment;
        objTrf.Find( "txt_friendname" ).GetComponent<UILabel>().text = qpUser.baseData.userName;
        objTrf.Find( "num_level" ).GetComponent<UILabel>().text = qpUser.baseData.userLevel.ToString();

        //プレイヤーアイコン
        CharCardIcon playerIcon = ProjectUtil.findObj( objTrf, "Card_Icon" ).Find( "Card" ).GetComponent<CharCardIcon>( );
        CharBaseData cBaseData = ItemUtil.GetItemModel( qpUser.baseData.charaData.charaId ) as CharBaseData;
        CharData charData = new CharData( cBaseData, qpUser.baseData.charaData, DataManager.mCityParam, null, true );
        playerIcon.info = charData;

        //称号部分
        ControlUserTitle cUserTitle = ProjectUtil.findComponent<ControlUserTitle>( ProjectUtil.findObj(objTrf, "UserTitle") );
        cUserTitle.SetNickNameID( qpUser.baseData.frontNicknameId, qpUser.baseData.backNicknameId, qpUser.baseData.setNicknameId );

        //ギルド
        if( string.IsNullOrEmpty( qpUser.baseData.guildName ) == true )
        {
            ProjectUtil.findComponent<TweenAlpha>(ProjectUtil.findObj(objTrf, "Guildname")).gameObject.SetActive( false );
        }else
        {
            ProjectUtil.findComponent<TweenAlpha>(ProjectUtil.findObj(objTrf, "Guildname")).gameObject.SetActive( true );
            ProjectUtil.findComponent<UILabel>(ProjectUtil.findObj(objTrf, "txt_guildname")).text = qpUser.baseData.guildName;
        }

        //login情報
        System.TimeSpan diff = TimeManager.Now - new System.DateTime( qpUser.baseData.lastUpdateTime );
        int day = (int)diff.TotalDays;
        int hour = (int)diff.TotalHours;
        int minute = (int)diff.TotalMinutes;
        string loginString = string.Empty;
        if( day > 0 )
        {
            loginString += day.ToString();
            loginString += "日";
        }else if( hour > 0 )
        {
            loginString += hour.ToString();
            loginString += "時間";
        }else
        {
            loginString += minute.ToString();
            loginString += "分";
        }
        loginString += "前";
        objTrf.Find( "num_login" ).GetComponent<UILabel>().text = loginString;

        //総合英霊力orポイント
        string totalString = sortType == BsGUIPVPFriendList.SORT_TYPE.POINT ? "kakutoku" : "総英霊力";
        string totalPoint = string.Empty;
        // POINT shows score with a Pt suffix under the points label; any other sort type shows
        // totalHeroPower.
        if( sortType == BsGUIPVPFriendList.SORT_TYPE.POINT )
        {
            totalString = "獲得ポイント";
            totalPoint = qpUser.score.ToString() + "Pt";
        }else
        {
            totalString = "総英霊力";
            totalPoint = qpUser.baseData.totalHeroPower.ToString();
        }
        ProjectUtil.findObj( objTrf, "txt_label_total" ).GetComponent<UILabel>().text = totalString;
        objTrf.Find( "num_total" ).GetComponent<UILabel>().text = totalPoint;
    }

    //上下ボタンを押している間
    public void SetScrollLR( bool isL )
    {
        // Restarts at full buttonSpeed on each call; isL true moves the panel toward positive y.
        this.buttonNowSpeed = buttonSpeed;
        this.buttonSign = isL == true ? 1.0f : -1.0f;
    }

    //アクティブなオブジェクトの個数を算出
    public override void CalcActiveObjNum( )
    {
        if( this.userData != null )
        {
            // Counts every user, not just loaded rows; the bar size is its inverse, e.g. 10 users
            // give 0.1, and an empty list makes the float division give infinity.
            this.activeObjNum = this.userData.Count;
            if( this.bar != null )
            {
                bar.barSize = 1.0f / this.activeObjNum;
            }
        }
    }
}
