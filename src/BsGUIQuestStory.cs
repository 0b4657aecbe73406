/*
 * Shows a chapter's story panel with a volume label, title, flavor text and a progress gauge with
 * a clear count, all filled by SetData from ChapterData. Initialize caches the child widgets and
 * hides the panel. SetActive slides the panel in or out with the Animation. ProjectUpdate, which
 * the owner must call every frame, turns the object off once the out clip stops.
 */
using UnityEngine;

public class BsGUIQuestStory : ProjectBehaviour
{
	private Animation anim;
	private bool isOutAnim;
	private UISprite gauge;
	private UILabel volume;
	private UILabel title;
	private UILabel text;
	private UILabel progress;
	
	public override void Initialize()
	{		
		gameObject.SetActive(false);
		
		Transform storyTrf = transform.Find("Story");
		gauge			= storyTrf.Find("progressbar_gage").GetComponent<UISprite>();
		volume			= storyTrf.Find("txt_ver").GetComponent<UILabel>();
		volume.gameObject.SetActive(true);
		title			= storyTrf.Find("txt_chaptertitle").GetComponent<UILabel>();
		text			= storyTrf.Find("txt_story").GetComponent<UILabel>();
		progress		= storyTrf.Find("txt_progress").GetComponent<UILabel>();
		anim			= GetComponent<Animation>();
		isOutAnim		= false;
		
		gauge.gameObject.SetActive(false);						// 表示タイミングがおかしいため
	}
	
	public void ProjectUpdate()
	{
		// This completes an animated SetActive(false). When "Sq_Left_out" stops, the non-animated
		// path deactivates the object and hides the gauge.
		if(isOutAnim == true && anim.isPlaying == false){
			SetActive(false, false);
			isOutAnim = false;
		}
		
		if(anim.isPlaying == true){								// 表示タイミングがおかしいため
			gauge.gameObject.SetActive(false);
			gauge.gameObject.SetActive(true);
		}
	}
	
	public void SetActive(bool isActive, bool isAnim = true)
	{
		if(isAnim == true){
			if(isActive == true){
				gameObject.SetActive(true);
				anim.Stop();
				anim.Play("Sq_Left_in");
				
				isOutAnim = false;
			}
			else{
				anim.Play("Sq_Left_out");
				
				isOutAnim = true;
			}
		}
		else{
			gameObject.SetActive(isActive);
		}
		
		gauge.gameObject.SetActive(isActive);					// 表示タイミングがおかしいため
	}
	
	public void SetData(ChapterData inData)
	{
		// Volume types other than FIRST and SECOND get only the prefix and suffix, with no number
		// between them.
		string volumeStr = "第";
		switch(inData.volumeType){
		case BsConstans.VOLUME_TYPE.FIRST:	volumeStr += "１";	break;
		case BsConstans.VOLUME_TYPE.SECOND:	volumeStr += "２";	break;
		}
		volumeStr += "部";
		volume.text		= volumeStr;
		
		title.text		= inData.chapterTitle + inData.chapterName;
		text.text 		= inData.flavorText;
		
		int clearNum;
		int total;
		// GetProgress also fills clearNum and total for the label below. A ratio of 1.2 would be
		// shown as a full gauge at 1.0.
		float value = Mathf.Clamp(inData.GetProgress(out clearNum, out total, QUEST_MODE.NORMAL), 0.0f, 1.0f);
		gauge.fillAmount= value;
		progress.text	= "[96B3BAFF]進行度[-](" + clearNum + "/" + total + ")";
	}
}
