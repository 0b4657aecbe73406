/*
 * Shows the PVP ranking as a recycling scroll list: objs has one slot per entry, but only LOAD_NUM
 * row objects are created, and Update moves them into the window around CurrentIndex, where
 * SetData(int) refills them from rankingData. Each row shows name, level, points, a trophy icon
 * and tier number derived from scoreRank, and a rank taken from its list position, with medals for
 * the top three.
 */
using UnityEngine;
using System.Collections.Generic;

public class BsPVPRankingScrollView : FitsScrollView {
	public static int LOAD_NUM_BACK = 4;
	public static int LOAD_NUM_FORWARD = 7;
	/// <summary>
	/// 4 + 7 + 1 = 12 rows stay loaded around the current one, and SetData creates at most 12 row
	/// objects.
	/// </summary>
	public static int LOAD_NUM = ( BsPVPRankingScrollView.LOAD_NUM_BACK + BsPVPRankingScrollView.LOAD_NUM_FORWARD + 1 );

    public float buttonSpeed = 200.0f;                                      //ボタンによるスクロールのスピード
    public float buttonBrakeRate = 0.2f;

    List<QuestPvpUserData> rankingData;                                     //PVPのランキングデータ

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
    }

    public void Update()
    {
        base.Update();
        // Only lists longer than 12 recycle; that also keeps the shifted window start below at
        // Count - 12, at least 1.
        if( objs.Count > BsPVPRankingScrollView.LOAD_NUM )
        {
            int sa = CurrentIndex - oldCurrentIndex;
            if( sa != 0 )
            {
                // ロードすべきindex
                int idxMin = CurrentIndex - BsPVPRankingScrollView.LOAD_NUM_BACK;

                if( idxMin < 0 )
                {
                    idxMin = 0;
                }

                // With 30 entries, CurrentIndex 10 gives slots 6 to 17; CurrentIndex 25 gives
                // idxMax 33, clamped to 30, so the window shifts to 18 to 29.
                int idxMax = idxMin + BsPVPRankingScrollView.LOAD_NUM;

                if( idxMax > objs.Count )
                {
                    idxMax = objs.Count;
                    idxMin = idxMax - BsPVPRankingScrollView.LOAD_NUM;
                }

                // Forward movement frees objects below idxMin, backward movement those at idxMax
                // and above; their slots become null until a reused object lands in the window.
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
                for( int i = idxMin; i < ( idxMin + BsPVPRankingScrollView.LOAD_NUM ); i++ )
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

                    Vector3 pos = Vector3.zero;
                    pos.y = -( GetOffset() * i );
                    objs[ i ].transform.localPosition = pos;
                    relist.RemoveAt( relist.Count - 1 );
                    SetData( i );
                }

                oldCurrentIndex = CurrentIndex;
            }
        }
        
        if( touchData != null )
        {
            buttonNowSpeed = 0.0f;
        }

        if( buttonNowSpeed > 0.0f )
        {
            // With the defaults 200 and 0.2 the scroll lasts 24 frames and covers about 995 units.
            float now_Y = this.panel.transform.localPosition.y;
            now_Y += buttonNowSpeed * buttonSign;
            this.SetPosition( now_Y );
            // Button scroll speed drops by buttonBrakeRate per frame and stops below one unit per
            // frame.
            buttonNowSpeed -= buttonNowSpeed * buttonBrakeRate;
            if( buttonNowSpeed < 1.0f )
            {
                buttonNowSpeed = 0.0f;
            }
        }
    }

    //データをセットする(スクロール生成時)
    public void SetData( List<QuestPvpUserData> inRankingData, Transform inBaseTrf, BsGUIPVPTop inGui )
    {
        rankingData = inRankingData;
        Clear();

        for( int i = 0; i < rankingData.Count; i++ )
        {
            Transform trf = null;
            if( i < BsPVPRankingScrollView.LOAD_NUM )
            {
                // The btn_info child, not the row root, gets the click handler to inGui.DeckButton
                // and the BsGUIButtonCommonParam, whose id SetData(int) rewrites on every fill to
                // match the list index shown.
                trf = GameObject.Instantiate( inBaseTrf.gameObject ).transform;
                trf.localPosition = Vector3.zero;

                ( trf.Find("btn_info") ).gameObject.AddComponent<NGUIOnClick>( ).add( inGui.DeckButton );
                ( trf.Find("btn_info") ).gameObject.AddComponent<BsGUIButtonCommonParam>( );
                Add( trf.gameObject );
                // Relies on Add putting the row at index i; entries past the first 12 get null
                // slots so objs.Count equals rankingData.Count.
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
        BsGUIButtonCommonParam param = ( objTrf.Find("btn_info") ).GetComponent<BsGUIButtonCommonParam>( );
        param.id = index;
        // The own-player marker follows data.isMine rather than an ID comparison, and points show
        // score with a pt suffix.
        QuestPvpUserData data = rankingData[ index ];

        //有効に
        objTrf.gameObject.SetActive( true );
        
        ( objTrf.Find("mark_you") ).gameObject.SetActive( data.isMine );
        ( objTrf.Find("txt_name") ).GetComponent<UILabel>().text = data.baseData.userName;
        ( objTrf.Find("num_level") ).GetComponent<UILabel>().text = data.baseData.userLevel.ToString();
        ( objTrf.Find("num_point") ).GetComponent<UILabel>().text = data.score.ToString() + "pt";

        //トロフィーアイコンの指定
        string iconName = "Icon_trophy_silver_mini";
        // A scoreRank matched by no case keeps the silver icon and number 01.
        string rankName = "trophy_num_01";
        // Tiers D, C, B, A and S map to bronze, silver, gold, platinum and legend icons.
        switch( data.scoreRank )
        {
            case QuestPvpUserData.Rank.D3:
            case QuestPvpUserData.Rank.D2:
            case QuestPvpUserData.Rank.D1:
                iconName = "Icon_trophy_bronze_mini";
                int rankNum1 = 3 - (int)data.scoreRank;
                rankName = "trophy_num_" + rankNum1.ToString("D2");
                break;

            case QuestPvpUserData.Rank.C3:
            case QuestPvpUserData.Rank.C2:
            case QuestPvpUserData.Rank.C1:
                iconName = "Icon_trophy_silver_mini";
                int rankNum2 = 3 - ( (int)data.scoreRank - 3 );
                rankName = "trophy_num_" + rankNum2.ToString("D2");
                break;

            case QuestPvpUserData.Rank.B3:
            case QuestPvpUserData.Rank.B2:
            case QuestPvpUserData.Rank.B1:
                iconName = "Icon_trophy_gold_mini";
                // Each case subtracts its tier's offset, 0, 3, 6, 9 or 12, so the three ranks give
                // 03, 02 and 01 only if the enum runs consecutively from D3 upward; for example a
                // scoreRank value of 7 here gives 3 - (7 - 6) = 2, padded by D2 to trophy_num_02.
                int rankNum3 = 3 - ( (int)data.scoreRank - 6 );
                rankName = "trophy_num_" + rankNum3.ToString("D2");
                break;

            case QuestPvpUserData.Rank.A3:
            case QuestPvpUserData.Rank.A2:
            case QuestPvpUserData.Rank.A1:
                iconName = "Icon_trophy_platinum_mini";
                int rankNum4 = 3 - ( (int)data.scoreRank - 9 );
                rankName = "trophy_num_" + rankNum4.ToString("D2");
                break;

            case QuestPvpUserData.Rank.S3:
            case QuestPvpUserData.Rank.S2:
            case QuestPvpUserData.Rank.S1:
                iconName = "Icon_trophy_legend_mini";
                int rankNum5 = 3 - ( (int)data.scoreRank - 12 );
                rankName = "trophy_num_" + rankNum5.ToString("D2");
                break;
        }
        ProjectUtil.findObj( objTrf, "Icon_Rank" ).GetComponent<UISprite>().spriteName = iconName;
        // Both the default and computed numbers get the mini suffix, e.g. trophy_num_02_mini.
        rankName += "_mini";
        ProjectUtil.findObj( objTrf, "Icon_Rank" ).Find( "fnt_rank" ).GetComponent<UISprite>().spriteName = rankName;

        //順位の処理
        Transform rankTrf = objTrf.Find("mark_top3");
        // Medals appear only for indexes 0 to 2; the number label below is set on every row, so
        // the third-place row also shows 3.
        rankTrf.gameObject.SetActive( true );
        if( index == 0 )
            rankTrf.GetComponent<UISprite>().spriteName = "ranking_medal_01_mini";
        else if( index == 1 )
            rankTrf.GetComponent<UISprite>().spriteName = "ranking_medal_02_mini";
        else if( index == 2 )
            rankTrf.GetComponent<UISprite>().spriteName = "ranking_medal_03_mini";
        else
        {
            rankTrf.gameObject.SetActive( false );
        }
        ( objTrf.Find("num_rank") ).GetComponent<UILabel>().text = ( index + 1 ).ToString();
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
        // Counts every entry, not just loaded rows; the bar size is its inverse, e.g. 40 entries
        // give 0.025, an empty list gives infinity, and a null list resets the bar to full size.
        if( this.rankingData != null )
        {
            this.activeObjNum = this.rankingData.Count;
            if( this.bar != null )
            {
                bar.barSize = 1.0f / this.activeObjNum;
            }
        }else if( this.bar != null )
        {
            bar.barSize = 1.0f;
        }
    }
}
