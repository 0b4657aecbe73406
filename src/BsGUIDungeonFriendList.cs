/*
 * Shows a ranking window for a chapter that lists the player and friends with either their total
 * clear time or the area they reached. Initialize(Camera) must run before the other methods
 * because it creates the list and the scroll view. SetData stores the chapter, and SetActive opens
 * or closes the window, rebuilding the rows each time through UpdateData. A closing animation sets
 * a flag, and ProjectUpdate, called by the owner, deactivates the object once the animation
 * finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class BsGUIDungeonFriendList : ProjectBehaviour {

	GameObject scrollObj;
	GameObject scrollBarObj;
	List<GameObject> friendObjs;
    FitsScrollView scrollCtrl;
    Animation anim;
    /// <summary>
    /// True only between starting the close animation and ProjectUpdate seeing it finish.
    /// </summary>
    bool isOutAnim;

    /// <summary>
    /// Set by SetData. UpdateData shows nothing chapter-specific while it is null.
    /// </summary>
    ChapterData chapterData;

	/// <summary>
	/// The override does nothing; setup needs a camera and happens in the overload below.
	/// </summary>
	public override void Initialize()
	{
	}

	/// <summary>
	/// Binds the scroll view to the given camera and its scroll bar, then hides the scroll content
	/// until SetActive opens the window.
	/// </summary>
	public void Initialize(Camera inCamera)
	{
		friendObjs = new List<GameObject>();
		scrollObj = ProjectUtil.findObj(transform, "ScrollView").gameObject;
		scrollBarObj = ProjectUtil.findObj(transform, "Scroll_Bar").gameObject;
		scrollCtrl = scrollObj.GetComponent<FitsScrollView>();
		scrollCtrl.enabled = true;
		scrollCtrl.Initialize(inCamera, scrollBarObj.GetComponent<UIScrollBar>());
        scrollCtrl.SetActive(false);

        ProjectUtil.findObj(transform, "Btn_close").gameObject.AddComponent<NGUIOnClick>().add(this.CloseButton);
        anim = GetComponent<Animation>();
        isOutAnim = false;
	}

    /// <summary>
    /// Deactivation is deferred to here so that the close animation can finish playing first.
    /// </summary>
    public void ProjectUpdate(){
        if(isOutAnim && !anim.isPlaying){
            SetActive(false,false);
            isOutAnim = false;
        }
    }

    public void CloseButton(GameObject obj){
        SetActive(false);
    }

	/// <summary>
	/// With isAnim true, opening activates the object before playing, while closing keeps it active
	/// and lets ProjectUpdate hide it. With isAnim false the object is switched at once. Either way
	/// the rows are rebuilt, and on open the list scrolls to its first row.
	/// </summary>
	public void SetActive(bool isActive, bool isAnim=true)
	{
        if(isAnim){
            if(isActive){
                gameObject.SetActive(true);
                anim.Play("cmn_window_open_black");
                SoundManager.Play("srb_se_dialog_disp");
            }else{
                anim.Play("cmn_window_close_black");
                SoundManager.Play("srb_se_dialog_close");
                isOutAnim = true;
            }
        }else{
            gameObject.SetActive(isActive);
        }
		UpdateData();
		scrollCtrl.SetActive(isActive);
        if(isActive){
		    scrollCtrl.SetPositionIndex(0);
        }
	}

    public void SetData(ChapterData inData)
    {
        chapterData = inData;
    }

	/// <summary>
	/// Makes two passes over dungeonUserList. The first creates one row per entry that is the
	/// player or a known friend. The second applies the same filter, so set_count stays in step
	/// with the created rows, and fills in name, result and rank.
	/// </summary>
	public void UpdateData()
	{
		ProjectUtil.findObj(transform, "txt_title").GetComponent<UILabel>().text = "合計クリアタイム";

        // The title is set before these returns, so the window always has a title even without
        // data.
        if(chapterData == null){
            return;
        }
        if(chapterData.dungeonUserList == null){
            return;
        }
        ProjectUtil.findObj(transform, "txt_quest_name").GetComponent<UILabel>().text = chapterData.chapterName;
		List<ProtocolUserDungeon> protocolUserDungeonData = chapterData.dungeonUserList;
		friendObjs.Clear();
		scrollCtrl.Clear();
        // Entries for users who are neither the player nor in the friend data get no row.
        for(int i=0; i<protocolUserDungeonData.Count; i++){
            FriendUserData friendUserData = DataManager.GetFriendAllData().GetFriendUserData(protocolUserDungeonData[i].friendId);
            if((DataManager.GetUserData().friendId != protocolUserDungeonData[i].friendId) &&
               friendUserData == null){
                continue;
            }
            int index = friendObjs.Count;
            friendObjs.Add(AssetUtil.InstantiateAssetBundle("BattleSelector_List_player"));
		    scrollCtrl.Add(friendObjs[index]);
        }

		// set_count is the next row to fill. The base_ values hold the previous counted entry's
		// clear time or area, which decide whether the rank changes.
		int set_count = 0;
        int base_clear_time = -1;
        int base_clear_questid = -1;
        int base_rank = 1;
        for(int i=0; i<protocolUserDungeonData.Count; i++){
            FriendUserData friendUserData = DataManager.GetFriendAllData().GetFriendUserData(protocolUserDungeonData[i].friendId);
            if(DataManager.GetUserData().friendId == protocolUserDungeonData[i].friendId){
                friendObjs[set_count].transform.Find("txt_username").GetComponent<UILabel>().text = DataManager.GetUserData().name;
                friendObjs[set_count].transform.Find("mark_you").gameObject.SetActive(true);
            }else if(friendUserData != null){
                friendObjs[set_count].transform.Find("txt_username").GetComponent<UILabel>().text = friendUserData.userName;
                friendObjs[set_count].transform.Find("mark_you").gameObject.SetActive(false);
            }else{
                continue;
            }
		    friendObjs[set_count].SetActive(true);
            friendObjs[set_count].transform.Find("txt_label").GetComponent<UILabel>().text = protocolUserDungeonData[i].complete?"クリアタイム":"突破エリア";

            //突破エリア計算.
            UILabel clearLabel = ProjectUtil.findObj(friendObjs[set_count].transform, "num_time").GetComponent<UILabel>();
            Color color = Color.white;
            int questCount = 0;
            if(protocolUserDungeonData[i].complete){
                //クリアしていたらそのクリア時間.
                int clearTime = Mathf.Clamp(protocolUserDungeonData[i].totalClearTime, 0, 5999);
                int minute = clearTime/60;
                int second = clearTime%60;
                clearLabel.text = minute.ToString() + ":" + second.ToString("D2");
                ColorUtility.TryParseHtmlString("#F7E79C", out color);
                clearLabel.color = color;
                friendObjs[set_count].transform.Find("mark_clear").gameObject.SetActive(true);
            }else{
                //クリアしていない場合は突破エリアがどこかをチェック.
                for(questCount=0; questCount<chapterData.questList.Count; questCount++){
                    if(chapterData.questList[questCount].questId == chapterData.dungeonUserList[i].challengeQuestId){
                        break;
                    }
                }
                // Makes the position 1-based. A match at index 2 shows "3", and no match gives
                // Count+1, which shows "--".
                questCount++;
                if(questCount>chapterData.questList.Count){
                    //万一まちがったエリアIDが指定された場合.
                    clearLabel.text = "--";
                }else{
                    clearLabel.text = questCount.ToString();
                }
                ColorUtility.TryParseHtmlString("#FFFFFF", out color);
                clearLabel.color = color;
                friendObjs[set_count].transform.Find("mark_clear").gameObject.SetActive(false);
            }

            //ランクの処理.
            GameObject rankBig = ProjectUtil.findObj(friendObjs[set_count].transform, "num_rank_big").gameObject;
            GameObject rankNormal = ProjectUtil.findObj(friendObjs[set_count].transform, "num_rank_normal").gameObject;
            // Rank follows list order. An entry whose clamped time, or area, equals the previous
            // counted entry keeps that entry's rank, otherwise it takes i+1. For example, times
            // 100, 100, 120 give ranks 1, 1, 3.
            if(protocolUserDungeonData[i].complete){
                if(base_clear_time < 0){
                    base_rank = i+1;
                }else if(base_clear_time != Mathf.Clamp(protocolUserDungeonData[i].totalClearTime, 0, 5999)){
                    base_rank = i+1;
                }
                base_clear_time = Mathf.Clamp(protocolUserDungeonData[i].totalClearTime, 0, 5999);
            }else{
                if(base_clear_questid < 0){
                    base_rank = i+1;
                }else if(base_clear_questid != questCount){
                    base_rank = i+1;
                }
                base_clear_questid = questCount;
            }
            // Ranks 1 to 3 use the large label, with a gradient colour for each of the three, and
            // the rest use the normal label in black.
            if(0<base_rank && base_rank<=3){
                rankBig.SetActive(true);
                rankNormal.SetActive(false);
                UILabel label = rankBig.GetComponent<UILabel>();
                label.text = base_rank.ToString();
                Color rankColor = Color.black;
                if(base_rank == 1){
                    ColorUtility.TryParseHtmlString("#FFE038", out rankColor);
                }else if(base_rank == 2){
                    ColorUtility.TryParseHtmlString("#929292", out rankColor);
                }else if(base_rank == 3){
                    ColorUtility.TryParseHtmlString("#764F36", out rankColor);
                }
                label.gradientBottom = rankColor;
            }else{
                rankBig.SetActive(false);
                rankNormal.SetActive(true);
                UILabel label = rankNormal.GetComponent<UILabel>();
                label.text = base_rank.ToString();
                if(base_rank <= 0){
                    label.text = "--";
                }
                label.gradientBottom = Color.black;
            }

		    // Advances only after a row has been filled, since skipped entries have no row.
		    set_count++;
		}
	}
}
