/*
 * Popup showing the leader skill and an optional friend skill, each as a name and a description
 * label. SetActive plays an open or close clip with a sound. A close only starts the clip, and
 * ProjectUpdate, called per frame by the owner, hides the object when the clip ends. The close
 * button leads to the same animated close.
 */
using UnityEngine;

public class BsGUISkillWindow : ProjectBehaviour
{
	private UILabel				leaderSkillName;
	private UILabel				leaderSkillText;
	private GameObject			friendObj;
	private UILabel				friendSkillName;
	private UILabel				friendSkillText;	
	private Animation			anim;
	private bool				isOutAnim;
	
	public override void Initialize()
	{
		leaderSkillName	= ProjectUtil.findObj(transform, "txt_leaderskill").GetComponent<UILabel>();
		leaderSkillText	= ProjectUtil.findObj(transform, "txt_leaderskill_info").GetComponent<UILabel>();
		friendObj		= ProjectUtil.findObj(transform, "friendskill").gameObject;
		friendSkillName	= ProjectUtil.findObj(transform, "txt_friend_skill").GetComponent<UILabel>();
		friendSkillText	= ProjectUtil.findObj(transform, "txt_friend_skill_info").GetComponent<UILabel>();
		ProjectUtil.findObj(transform, "Btn_close").gameObject.AddComponent<NGUIOnClick>().add(CloseButton);
		anim			= GetComponent<Animation>();
		isOutAnim		= false;
	}

	public void ProjectUpdate()
	{
		if(isOutAnim == true && anim.isPlaying == false){
			SetActive(false, false);
			isOutAnim = false;
		}
	}
	
	public void CloseButton(GameObject obj)
	{
		SetActive(false, true);
	}
	
	public void SetActive(bool isActive, bool isAnim = true)
	{
		if(isAnim == true){
			if(isActive == true){
				gameObject.SetActive(true);
				
				isOutAnim = false;
				
				anim.Play("cmn_window_open_black");
				SoundManager.Play("srb_se_dialog_disp", false);
			}
			else{
				anim.Play("cmn_window_close_black");
				SoundManager.Play("srb_se_dialog_close", false);
				
				isOutAnim = true;
			}
		}
		else{
			// Clearing isOutAnim here stops a pending animated close from hiding the window later
			// in ProjectUpdate.
			isOutAnim = false;
			gameObject.SetActive(isActive);
		}
	}
	
	public void	SetLeaderData(string inName, string inText)
	{
		leaderSkillName.text = inName;
		leaderSkillText.text = inText;
	}
	
	public void	SetFriendData(string inName, string inText)
	{
		friendSkillName.text = inName;
		friendSkillText.text = inText;
	}

	/// <summary>
	/// This shows or hides the whole friend block; the text set by SetFriendData is kept either
	/// way.
	/// </summary>
	public void	SetDispFriend(bool isDisp)
	{
		friendObj.SetActive(isDisp);
	}
}
