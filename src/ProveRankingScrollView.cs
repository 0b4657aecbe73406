/*
 * Shows a ranking list in a scroll view, keeping only a fixed window of instantiated rows and
 * reusing them as the view scrolls. SetData(list, ...) builds row objects for the first LOAD_NUM
 * entries and null placeholders for the rest, so each objs index matches its rankingData index.
 * Update moves the window when CurrentIndex changes: it takes rows that fell outside, moves them
 * into empty slots inside, and refills them through the private SetData(index). SetScrollLR starts
 * a decaying scroll that Update advances each frame and that any touch cancels.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProveRankingScrollView : FitsScrollView
{
    List<QuestProveUserData>	rankingData;
   
	bool		isDaily;

	/// <summary>
	/// Starting per-frame scroll step set by SetScrollLR, in panel local units.
	/// </summary>
	public float		buttonSpeed = 200.0f;
	/// <summary>
	/// Fraction of the current speed removed each frame; with 200 and 0.2 the steps run 200, 160,
	/// 128, ... until below 1.
	/// </summary>
	public float		buttonBrakeRate = 0.2f;

	/// <summary>
	/// CurrentIndex at the last window move, used to detect scrolling and its direction.
	/// </summary>
	private int			oldCurrentIndex;
	private float		buttonNowSpeed;
	private float		buttonSign;


	public void Initialize(Camera inCamera, UIScrollBar inBar)
	{
		base.Initialize(inCamera, inBar);
		isDaily = false;

		oldCurrentIndex = 0;
		buttonNowSpeed = 0.0f;
		buttonSign = 1.0f;
	}

	public void Update()
    {
		base.Update();

		// With no more entries than LOAD_NUM every row already exists, so nothing is recycled;
		// this check also keeps inMin non-negative at the clamp below.
		if( objs.Count > BsGUIProveRanking.LOAD_NUM )
		{
			// インデックスが変わっているか
			int diff = CurrentIndex - oldCurrentIndex;
			if( diff != 0 )
			{
				int inMin = CurrentIndex - BsGUIProveRanking.LOAD_NUM_BACK;
				if( inMin < 0 ) 
				{
					inMin = 0;
				}

				// Example with LOAD_NUM 10, LOAD_NUM_BACK 3, 50 entries and CurrentIndex 48: inMin
				// 45, inMax 55 exceeds 50, so the window becomes 40 to 50.
				int inMax = inMin + BsGUIProveRanking.LOAD_NUM;
				if( inMax > objs.Count ) 
				{
					inMax = objs.Count;
					inMin = inMax - BsGUIProveRanking.LOAD_NUM;
				}

				// 消すリスト
				List<GameObject> delList = new List<GameObject>();
				
				// 後ろの物を消す
                if (diff > 0)
                {
                    // Scrolling forward frees rows below the window, working up from index 0.
                    for (int i = 0; i < objs.Count; ++i)
                    {
                        if (i >= inMin)
                        {
                            break;
                        }

                        if (objs[i] == null) continue;

                        delList.Add(objs[i]);
                        objs[i] = null;
                    }
                }
                else
                {
                    // Scrolling back frees rows at or above inMax, working down from the end.
                    for (int i = objs.Count - 1; i >= 0; --i)
                    {
                        if (i < inMax)
                        {
                            break;
                        }

                        if (objs[i] == null) continue;

                        delList.Add(objs[i]);
                        objs[i] = null;
                    }
                }
				
				// 新しく生成し
				for( int i = inMin; i < inMin + BsGUIProveRanking.LOAD_NUM; ++i )
				{
					// Once freed rows run out, any remaining empty slots in the window stay null.
					if( delList.Count <= 0 )
					{
						break;
					}
					
					if( objs[i] != null ) continue;
					
					objs[i] = delList[delList.Count - 1];
					Vector3 pos = Vector3.zero;
					// Rows stack downward, each one GetOffset below the previous, so a reused row
					// must be placed by its new index.
					pos.y = -GetOffset() * i;
					objs[i].transform.localPosition = pos;

					delList.RemoveAt(delList.Count - 1);
					
					SetData(i);
				}
				
				oldCurrentIndex = CurrentIndex;
			}
		}
	
		if (touchData != null)
		{
			// A touch cancels any button-driven scroll.
			buttonNowSpeed = 0.0f;
		}
		if (buttonNowSpeed > 0.0f)
		{
			Vector3 pos = panel.transform.localPosition;
			pos.y += buttonNowSpeed * buttonSign;
			SetPosition(pos.y);
			buttonNowSpeed -= buttonNowSpeed * buttonBrakeRate;
			// Below 1 the speed is snapped to zero so the decay ends.
			if (buttonNowSpeed < 1.0f)
			{
				buttonNowSpeed = 0.0f;
			}
		}
	}
	
	public void	SetData(List<QuestProveUserData> inRankingData, bool inIsdaily, Transform inBaseTrf, BsGUIProveRanking inGui)
	{
		rankingData = inRankingData;
		isDaily = inIsdaily;

		// Clear runs before the rebuild so the new objs list starts empty.
		Clear();

		for( int i = 0; i < rankingData.Count; ++i )
		{
			Transform baseTrf = null;
			if( i < BsGUIProveRanking.LOAD_NUM )
			{
				baseTrf = MonoBehaviour.Instantiate(inBaseTrf.gameObject).transform;
				baseTrf.localPosition = Vector3.zero;
				// DeckButton identifies the row through BsGUIButtonCommonParam.id, which the
				// private SetData sets to the row index.
				baseTrf.Find("btn_info").gameObject.AddComponent<NGUIOnClick>().add(inGui.DeckButton);
				baseTrf.Find("btn_info").gameObject.AddComponent<BsGUIButtonCommonParam>();

				Add(baseTrf.gameObject);
				SetData(i);
			}
			else
			{
				// Null placeholders keep indexes aligned so Update can later move a row into this
				// slot.
				objs.Add(null);
			}
		}
	}	
	
	public void AllUpdate()
	{
		// Does nothing when SetData(list, ...) has not built the rows yet; otherwise refills every
		// row that exists.
		if( objs == null ) return;
		
		for( int i = 0; i < objs.Count; ++i )
		{
			if( objs[i] == null ) continue;
			
			SetData(i);
		}
	}
	
	/// <summary>
	/// Returns early for indexes past objs or empty slots, so it only touches rows that exist.
	/// </summary>
	private void SetData(int index)
	{
		if (objs.Count <= index) {
			return ;
		}
		if( objs[index] == null ) return;
		
		Transform obj = objs[index].transform;
		BsGUIButtonCommonParam commonParam = obj.Find("btn_info").GetComponent<BsGUIButtonCommonParam>();
		commonParam.id = index;

		QuestProveUserData data = rankingData[index];

		obj.gameObject.SetActive(true);

		// The info button shows only in the daily ranking, and the score rank icon below only
		// outside it.
		obj.Find("btn_info").gameObject.SetActive(isDaily);
		obj.Find("txt_score").GetComponent<UILabel>().text = isDaily ? "スコア" : "累計スコア";
		obj.Find("mark_you").gameObject.SetActive(data.isMine);
		obj.Find("txt_comment").GetComponent<UILabel>().text = data.baseData.comment;
		obj.Find("txt_friendname").GetComponent<UILabel>().text = data.baseData.userName;
		obj.Find("num_level").GetComponent<UILabel>().text = data.baseData.userLevel.ToString();
		obj.Find("num_score").GetComponent<UILabel>().text = data.score.ToString();

		Transform rankTrf = obj.Find("ranking_rank");
		rankTrf.Find("img_top3").gameObject.SetActive(true);
		// Positions 0 to 2 get medal sprites; every other row hides the medal.
		switch( index )
		{
		case 0: rankTrf.Find("img_top3").GetComponent<UISprite>().spriteName = "ranking_medal_01";	break;
		case 1: rankTrf.Find("img_top3").GetComponent<UISprite>().spriteName = "ranking_medal_02";	break;
		case 2: rankTrf.Find("img_top3").GetComponent<UISprite>().spriteName = "ranking_medal_03";	break;
		default: rankTrf.Find("img_top3").gameObject.SetActive(false); break;
		}

		rankTrf.Find("icon_socarank").gameObject.SetActive(!isDaily);
		UISprite img = rankTrf.Find("icon_socarank").GetComponent<UISprite>();
		switch( data.scoreRank )
		{
		case QuestProveUserData.Rank.SS:    img.spriteName = "prove_rank_ss";   break;
		case QuestProveUserData.Rank.S1:	img.spriteName = "prove_rank_s1";	break;
		case QuestProveUserData.Rank.S2:	img.spriteName = "prove_rank_s2";	break;
		case QuestProveUserData.Rank.A1:	img.spriteName = "prove_rank_a1";	break;
		case QuestProveUserData.Rank.A2:	img.spriteName = "prove_rank_a2";	break;
		case QuestProveUserData.Rank.B1:	img.spriteName = "prove_rank_b1";	break;
		case QuestProveUserData.Rank.B2:	img.spriteName = "prove_rank_b2";	break;
		case QuestProveUserData.Rank.C1:	img.spriteName = "prove_rank_c1";	break;
		case QuestProveUserData.Rank.C2:	img.spriteName = "prove_rank_c2";	break;
		case QuestProveUserData.Rank.D1:	img.spriteName = "prove_rank_d1";	break;
		case QuestProveUserData.Rank.D2:	img.spriteName = "prove_rank_d2";	break;
		}

		// Ranks are shown 1-based, so index 0 displays as 1.
		rankTrf.Find("num_rank").GetComponent<UILabel>().text = (index + 1).ToString();

		CharCardIcon card = ProjectUtil.findObj(obj, "Card_Icon").Find("Card").GetComponent<CharCardIcon>();
		CharBaseData charaBase = ItemUtil.GetItemModel(data.baseData.charaData.charaId) as CharBaseData;

		// Builds a CharData for the card icon from the entry's character and
		// DataManager.mCityParam.
		CharData charaData = new CharData(charaBase, data.baseData.charaData, DataManager.mCityParam, null, true);
		card.info = charaData;

		ControlUserTitle ctrlTitle = ProjectUtil.findComponent<ControlUserTitle>(ProjectUtil.findObj(obj, "UserTitle"));
		ctrlTitle.SetNickNameID(
			data.baseData.frontNicknameId,
			data.baseData.backNicknameId,
			data.baseData.setNicknameId
			);

		// The guild name block is hidden when the name is null or empty.
		if (string.IsNullOrEmpty(data.guildName)) {
			// ギルド無し
			ProjectUtil.findComponent<TweenAlpha>(ProjectUtil.findObj(obj, "Guildname")).gameObject.SetActive(false);
		}
		else {
			// ギルド有り
			ProjectUtil.findComponent<TweenAlpha>(ProjectUtil.findObj(obj, "Guildname")).gameObject.SetActive(true);
			ProjectUtil.findComponent<UILabel>(ProjectUtil.findObj(obj, "txt_guildname")).text = data.guildName;
		}
	}
	
	public void SetScrollLR(bool isL)
	{
		// Sets the starting speed; isL true moves the panel toward positive y.
		buttonNowSpeed = buttonSpeed;
		buttonSign = isL ? 1.0f : -1.0f;
	}
	
	public override void CalcActiveObjNum()
	{
		if(rankingData != null)
		{
			// The active count is the number of entries, including rows not instantiated, and the
			// scroll bar size is its reciprocal.
			activeObjNum = rankingData.Count;
			if (bar != null)
			{
				bar.barSize = 1.0f / activeObjNum;
			}
		}
	}
}
