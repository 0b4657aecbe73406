/*
 * Shows a guild raid damage ranking as a recycling scroll list. SetData gives objs one slot per
 * member but creates row objects only for the first LOAD_NUM, leaving null slots for the rest.
 * When CurrentIndex moves, Update detaches objects outside a LOAD_NUM-wide window and reuses them
 * in its empty slots, which SetData(int) fills from memberList. A slot index is both the member's
 * list position and the displayed rank.
 */
using UnityEngine;
using System.Collections.Generic;

public class BsGuildRaidRankingScrollView : FitsScrollView {
	public static int LOAD_NUM_BACK = 3;
	public static int LOAD_NUM_FORWARD = 7;
	/// <summary>
	/// 3 + 7 + 1 = 11: the current row plus the rows kept loaded behind and ahead of it, and the
	/// most row objects SetData creates.
	/// </summary>
	public static int LOAD_NUM = ( BsGuildRaidRankingScrollView.LOAD_NUM_BACK + BsGuildRaidRankingScrollView.LOAD_NUM_FORWARD + 1 );

    public float buttonSpeed = 200.0f;                                      //ボタンによるスクロールのスピード
    public float buttonBrakeRate = 0.2f;

    /// <summary>
    /// Kept in step with objs: slot i always displays memberList[i].
    /// </summary>
    List<EventGuildRaidManager.GuildMemberInfo> memberList;
    bool isTotal;                                                           //総合順位のデータか

    //前回見ていた位置
    int		oldCurrentIndex = 0;
    float   buttonNowSpeed;
    float   buttonSign;

    public void Initialize( Camera inCamera, UIScrollBar inBar )
    {
        base.Initialize( inCamera, inBar );
        oldCurrentIndex = 0;
        buttonNowSpeed = 0.0f;
        buttonSign = 1.0f;
        isTotal = false;
    }

    public void Update()
    {
        base.Update();
        // With 11 or fewer members every slot owns an object; the guard also keeps the shifted
        // window start below non-negative, as Count above 11 makes Count - 11 at least 1.
        if( objs.Count > BsGuildRaidRankingScrollView.LOAD_NUM )
        {
            int sa = CurrentIndex - oldCurrentIndex;
            if( sa != 0 )
            {
                // ロードすべきindex
                int idxMin = CurrentIndex - BsGuildRaidRankingScrollView.LOAD_NUM_BACK;

                if( idxMin < 0 )
                {
                    idxMin = 0;
                }

                // With 20 members, CurrentIndex 5 gives slots 2 to 12; CurrentIndex 15 gives
                // idxMax 23, clamped to 20, shifting the window to 9 to 19.
                int idxMax = idxMin + BsGuildRaidRankingScrollView.LOAD_NUM;

                if( idxMax > objs.Count )
                {
                    idxMax = objs.Count;
                    idxMin = idxMax - BsGuildRaidRankingScrollView.LOAD_NUM;
                }

                // Moving forward frees objects in slots below idxMin; moving back frees those at
                // idxMax and above. Freed slots become null, so AllUpdate and SetData(int) skip
                // them.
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
                for( int i = idxMin; i < ( idxMin + BsGuildRaidRankingScrollView.LOAD_NUM ); i++ )
                {
                    if( relist.Count <= 0 )
                    {
                        break;
                    }

                    if( objs[ i ] != null )
                    {
                        continue;
                    }

                    objs[ i ] = relist[ relist.Count - 1 ];

                    // Places the reused object at row i, GetOffset() units per row downward,
                    // before writing its data.
                    Vector3 pos = Vector3.zero;
                    pos.y = -( GetOffset() * i );
                    objs[ i ].transform.localPosition = pos;
                    relist.RemoveAt( relist.Count - 1 );
                    SetData( i );
                }

                oldCurrentIndex = CurrentIndex;
            }
        }
        
        // A touch in progress cancels any button-driven scroll.
        if( touchData != null )
        {
            buttonNowSpeed = 0.0f;
        }

        if( buttonNowSpeed > 0.0f )
        {
            float now_Y = this.panel.transform.localPosition.y;
            now_Y += buttonNowSpeed * buttonSign;
            this.SetPosition( now_Y );
            // With the defaults 200 and 0.2 the panel moves 200, 160, 128 and so on for 24 frames,
            // about 995 units in all, then the speed, about 0.94, is zeroed.
            buttonNowSpeed -= buttonNowSpeed * buttonBrakeRate;
            if( buttonNowSpeed < 1.0f )
            {
                buttonNowSpeed = 0.0f;
            }
        }
    }

    //データをセットする(スクロール生成時)
    public void SetData( List<EventGuildRaidManager.GuildMemberInfo> inMemberList, Transform inBaseTrf, bool inTotal )
    {
        memberList = inMemberList;
        isTotal = inTotal;
        Clear();

        // Each created row relies on Add putting it at index a for SetData(a); members past the
        // first 11 get null slots, so objs.Count equals memberList.Count.
        for( int a = 0; a < memberList.Count; a++ )
        {
            Transform trf = null;
            if( a < BsGuildRaidRankingScrollView.LOAD_NUM )
            {
                trf = GameObject.Instantiate( inBaseTrf.gameObject ).transform;
                trf.localPosition = Vector3.zero;
                Add( trf.gameObject );
                SetData( a );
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
        EventGuildRaidManager.GuildMemberInfo memberData = memberList[ index ];
        // Name, comment, level, character and titles come from the joined guild's member record
        // found by friendId; the damage figures come from memberData.
        FriendUserData userData = DataManager.getGuildBasicManager().getJoinGuildMember( memberData.friendId );

        //有効に
        objTrf.gameObject.SetActive( true );
        // isTotal picks both label and figure: totalDamage for the cumulative ranking, maxDamage
        // otherwise.
        objTrf.Find( "txt_score" ).GetComponent<UILabel>().text = isTotal == true ? "累計ダメージ" : "最大ダメージ";
        objTrf.Find( "mark_you" ).gameObject.SetActive( memberData.friendId == DataManager.GetUserData().friendId );
        objTrf.Find( "txt_comment" ).GetComponent<UILabel>().text = userData.comment;
        objTrf.Find( "txt_friendname" ).GetComponent<UILabel>().text = userData.userName;
        objTrf.Find( "num_level" ).GetComponent<UILabel>().text = userData.userLevel.ToString();
        objTrf.Find( "num_score" ).GetComponent<UILabel>().text = isTotal == true ? memberData.totalDamage.ToString() : memberData.maxDamage.ToString();

        //順位の処理
        Transform rankTrf = objTrf.Find("ranking_rank");
        ( rankTrf.Find( "img_top3" ) ).gameObject.SetActive( true );
        // Rank is index + 1, so memberList must arrive in rank order; indexes 0 to 2 get medal
        // sprites 01 to 03, later rows the number instead, e.g. index 4 shows 5.
        if( index == 0 )
            ( rankTrf.Find( "img_top3" ) ).GetComponent<UISprite>().spriteName = "ranking_medal_01";
        else if( index == 1 )
            ( rankTrf.Find( "img_top3" ) ).GetComponent<UISprite>().spriteName = "ranking_medal_02";
        else if( index == 2 )
            ( rankTrf.Find( "img_top3" ) ).GetComponent<UISprite>().spriteName = "ranking_medal_03";
        else
        {
            ( rankTrf.Find( "num_rank" ) ).GetComponent<UILabel>().text = ( index + 1 ).ToString();
            ( rankTrf.Find( "img_top3" ) ).gameObject.SetActive( false );
        }

        //プレイヤーアイコン
        CharCardIcon playerIcon = ProjectUtil.findObj( objTrf, "Card_Icon" ).Find( "Card" ).GetComponent<CharCardIcon>( );
        CharBaseData cBaseData = ItemUtil.GetItemModel( userData.charaData.charaId ) as CharBaseData;
        // Builds a display CharData for the card icon from the member's character data and its
        // master entry.
        CharData charData = new CharData( cBaseData, userData.charaData, DataManager.mCityParam, null, true );
        playerIcon.info = charData;

        //称号部分
        ControlUserTitle cUserTitle = ProjectUtil.findComponent<ControlUserTitle>( ProjectUtil.findObj(objTrf, "UserTitle") );
        cUserTitle.SetNickNameID( userData.frontNicknameId, userData.backNicknameId, userData.setNicknameId );
    }

    //上下ボタンを押している間
    public void SetScrollLR( bool isL )
    {
        // Each call restarts at full buttonSpeed rather than adding to the current speed; isL true
        // moves the panel toward positive y.
        this.buttonNowSpeed = buttonSpeed;
        this.buttonSign = isL == true ? 1.0f : -1.0f;
    }

    //アクティブなオブジェクトの個数を算出
    public override void CalcActiveObjNum( )
    {
        if( this.memberList != null )
        {
            // Counts every member, not only loaded rows; the bar size is its inverse, so 20
            // members give 0.05, and an empty list makes the float division give infinity.
            this.activeObjNum = this.memberList.Count;
            if( this.bar != null )
            {
                bar.barSize = 1.0f / this.activeObjNum;
            }
        }
    }
}
