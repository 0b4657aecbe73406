/*
 * Shows a window that lists the sub-quest schedule for one day of the week, with seven tabs to
 * choose the day. Initialize must run first. It finds the scroll view, wires each tab button and
 * the close button, and caches the today marker and the animation. Opening through SetActive
 * selects today's tab, moves the marker under it and rebuilds the list through TabChange and
 * UpdateData, and a tab click does the same for another day. Closing with animation only starts
 * the close clip, and ProjectUpdate, which must be called each frame, deactivates the object once
 * the clip stops.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BsGUISubSchedule : ProjectBehaviour
{
	/// <summary>
	/// Marker x for the first tab and the step between tabs, so index 3 gives -354 + 118 * 3 = 0.
	/// </summary>
	private const float BASE_POS = -354.0f;
	private const float DIFF_NUM = 118.0f;
	
	private GameObject scrollObj;
	private GameObject scrollBarObj;
	
	/// <summary>
	/// Pool of row objects that only grows; rows beyond the current day's count are hidden, not
	/// destroyed.
	/// </summary>
	private List<GameObject> objs;
	
	private List<NGUIToggle> tabButton;

	private FitsScrollView scrollCtrl;

	private Animation anim;
	private bool isOutAnim;

	private DayOfWeek currentDoW;
	
	private GameObject todayObj;
	
	public override void Initialize()
	{
	}
	
	public void Initialize(Camera inCamera)
	{
		objs = new List<GameObject>();
		
		scrollObj = ProjectUtil.findObj(transform, "ScrollView").gameObject;
		scrollBarObj = ProjectUtil.findObj(transform, "Scroll_Bar").gameObject;
		
		scrollCtrl = scrollObj.GetComponent<FitsScrollView>();
		scrollCtrl.enabled = true;
		scrollCtrl.Initialize(inCamera, scrollBarObj.GetComponent<UIScrollBar>());
		
		scrollCtrl.SetActive(false);
		
		tabButton = new List<NGUIToggle>();
		// (int)DayOfWeek.Saturday is 6, so this runs seven times and finds Tabbtn01 to Tabbtn07.
		// The id stored on each button is the tab index that TabButton later turns back into a
		// day.
		for( int i = 0; i < (int)DayOfWeek.Saturday+1; ++i )
		{
			GameObject tobj = ProjectUtil.findObj(transform,"Tabbtn"+(i+1).ToString("D2")).gameObject;
			
			tobj.AddComponent<NGUIOnClick>().add(TabButton);
			tabButton.Add(tobj.AddComponent<NGUIToggle>());

			tobj.AddComponent<BsGUIButtonCommonParam>().id = i;
		}
		
		ProjectUtil.findObj(transform, "Btn_close").gameObject.AddComponent<NGUIOnClick>().add(CloseButton);
		
		todayObj = ProjectUtil.findObj(transform, "mark_today").gameObject;
		
		anim = this.GetComponent<Animation>();
		isOutAnim = false;
		// Placeholder day until SetActive(true) replaces it with today.
		currentDoW = System.DayOfWeek.Sunday;
		
	}
	
	public void ProjectUpdate()
	{
		// An animated close leaves the object active, so this waits for the clip to finish and
		// then hides it without playing anything.
		if ( isOutAnim )
		{
			if ( anim.isPlaying == false )
			{
				SetActive(false,false);
				isOutAnim = false;
			}
		}
	}
	
	public void CloseButton(GameObject obj)
	{
		SetActive(false,true);
	}
	
	public void TabButton(GameObject obj)
	{
		System.DayOfWeek old = currentDoW;

		currentDoW = ProjectUtil.ChangeIndex2DoW(obj.GetComponent<BsGUIButtonCommonParam>().id);

		// Clicking the tab already shown does nothing: no sound and no list rebuild.
		if( old == currentDoW )
			return;

		SoundManager.Play("srb_se_click");

		TabChange(obj);
	}
	
	public void TabChange(GameObject obj)
	{
		// Only the clicked tab's toggle is set, and every other toggle is cleared.
		foreach( NGUIToggle toggle in tabButton )
		{
			toggle.set( toggle.gameObject == obj );
		}
		
		UpdateData();
	}
	
	public void SetActive(bool isActive,bool isAnim=true)
	{
		if ( isAnim == true )
		{
			if ( isActive == true )
			{
				gameObject.SetActive(true);
				
				// Opening always resets to today and calls TabChange directly, so the list
				// refreshes even when that day was already selected.
				currentDoW = TimeManager.Now.DayOfWeek;

				Vector3 temp = todayObj.transform.localPosition;
				temp.x = BASE_POS+DIFF_NUM*ProjectUtil.ChangeDoW2Index(currentDoW);
				todayObj.transform.localPosition = temp;

				TabChange(tabButton[ProjectUtil.ChangeDoW2Index(currentDoW)].gameObject);
				
				anim.Play("cmn_window_open_black");
				SoundManager.Play("srb_se_dialog_disp");
			}
			else
			{
				anim.Play("cmn_window_close_black");
				SoundManager.Play("srb_se_dialog_close");
				
				isOutAnim = true;
			}
		}
		else
		{
			gameObject.SetActive(isActive);
		}
		
		// This runs on both paths, so on an animated close the scroll view hides at once while the
		// window plays its close clip.
		scrollCtrl.SetActive(isActive);
		
		if ( isActive == true )
		{
			scrollCtrl.SetPositionIndex(0);
		}
	}
	
	public void UpdateData()
	{
		ProjectUtil.findObj(transform, "txt_title").GetComponent<UILabel>().text = "サブクエスト　スケジュール";

		int index = ProjectUtil.ChangeDoW2Index(currentDoW);

		System.Collections.Generic.List<ChapterScheduleData> scheduleList = DataManager.GetAllQuestData().subQuestScheduleList[index];
		
		// Creates only the rows missing for this day. For example, 3 pooled rows and 5 entries add
		// rows 3 and 4 and register them with the scroll view.
		while( scheduleList.Count > objs.Count )
		{
			int n = objs.Count;
			objs.Add(AssetUtil.InstantiateAssetBundle("BattleSelector_List_schedule"));
			scrollCtrl.Add(objs[n]);
		}
		
		int i=0;
		for( ; i < scheduleList.Count; ++i )
		{
			objs[i].SetActive(true);

			
			Color bg_color = Color.white;
			Color label_color_top = Color.white;
			Color label_color_bottom = Color.white;

			string labelPath = scheduleList[i].labelFilePath;
			
			// A null path, or a name not listed in the switch, keeps all three colours white.
			if( labelPath != null )
			{
				switch (labelPath)
				{
				case "schedule_atkquest":
					ColorUtility.TryParseHtmlString("#FF8E00FF", out bg_color);
					ColorUtility.TryParseHtmlString("#FFE474FF", out label_color_top);
					ColorUtility.TryParseHtmlString("#FFFFFFFF", out label_color_bottom);
					break;
				case "schedule_mgcquest":
					ColorUtility.TryParseHtmlString("#85EFFFFF", out bg_color);
					ColorUtility.TryParseHtmlString("#FFE72BFF", out label_color_top);
					ColorUtility.TryParseHtmlString("#FFFFFFFF", out label_color_bottom);
					break;
				case "schedule_solquest":
					ColorUtility.TryParseHtmlString("#CE3535FF", out bg_color);
					ColorUtility.TryParseHtmlString("#FF8B77FF", out label_color_top);
					ColorUtility.TryParseHtmlString("#FFFFFFFF", out label_color_bottom);
					break;
				case "schedule_teraquest":
					ColorUtility.TryParseHtmlString("#16B03DFF", out bg_color);
					ColorUtility.TryParseHtmlString("#B0FF8AFF", out label_color_top);
					ColorUtility.TryParseHtmlString("#FFFFFFFF", out label_color_bottom);
					break;
				case "schedule_lunaquest":
					ColorUtility.TryParseHtmlString("#2C7EF0FF", out bg_color);
					ColorUtility.TryParseHtmlString("#6AD4FFFF", out label_color_top);
					ColorUtility.TryParseHtmlString("#FFFFFFFF", out label_color_bottom);
					break;
				case "schedule_lvquest":
					ColorUtility.TryParseHtmlString("#FFE65BFF", out bg_color);
					ColorUtility.TryParseHtmlString("#FFE72BFF", out label_color_top);
					ColorUtility.TryParseHtmlString("#FFFFFFFF", out label_color_bottom);
					break;
				case "schedule_spquest":
					ColorUtility.TryParseHtmlString("#8A41C1FF", out bg_color);
					ColorUtility.TryParseHtmlString("#FFF18AFF", out label_color_top);
					ColorUtility.TryParseHtmlString("#FFFFFFFF", out label_color_bottom);
					break;
				}
			}

			UISprite bg = objs[i].GetComponent<UISprite>();
			bg.color = bg_color;
			
			UILabel label = objs[i].transform.Find("num_title").GetComponent<UILabel>();
			label.gradientTop = label_color_top;
			label.gradientBottom = label_color_bottom;
			label.text = scheduleList[i].name;

			// Hours are unpadded and minutes use two digits, so 9:05 to 18:30 reads 9:05～18:30.
			string timeText = scheduleList[i].startTime.Hour.ToString();
			timeText += ":"+scheduleList[i].startTime.Minute.ToString("D2");
		
			timeText += "～";
		
			timeText += scheduleList[i].endTime.Hour.ToString();
			timeText += ":"+scheduleList[i].endTime.Minute.ToString("D2");
			
			UILabel label2 = objs[i].transform.Find("num_time").GetComponent<UILabel>();
			label2.text = timeText;
		}
		// i starts where the filled rows ended, which hides rows left over from a day with more
		// entries.
		for (; i < objs.Count; ++i)
		{
			objs[i].SetActive(false);
		}
		// Recounts after rows are activated or hidden, then scrolls back to the top.
		scrollCtrl.CalcActiveObjNum();
		scrollCtrl.SetPositionIndex(0);
	}
}
