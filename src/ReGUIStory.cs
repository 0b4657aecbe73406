/*
 * Shows a chapter's story text in a panel with in and out animations. After an animated hide,
 * ProjectUpdate deactivates the object once the out animation ends, so it must be called every
 * frame.
 */
using UnityEngine;

public class ReGUIStory : ProjectBehaviour
{

	private Animation anim;
	private bool 	  isOutAnim;
	
	private UILabel storyText;
	
	public override void Initialize()
	{
		// Starts hidden. Initialize looks up anim and the label, so it must run before any other
		// call.
		gameObject.SetActive(false);
		storyText = ProjectUtil.findObj(transform, "txt_story").GetComponent<UILabel>();
		anim = GetComponent<Animation>();
		isOutAnim = false;
	}

	public void ProjectUpdate()
	{
		if(isOutAnim)
		{
			if(!anim.isPlaying)
			{
				SetActive(false, false);
				isOutAnim = false;
			}
		}
	}

	public void SetActive(bool isActive, bool isAnim = true)
	{
		if(isAnim)
		{
			if(isActive)
			{
				gameObject.SetActive(true);
				// Stops any clip still playing, such as the out clip, before the in clip starts.
				anim.Stop();
				anim.Play("Recollect_Story01_in");
				isOutAnim = false;
			}
			else
			{
				anim.Play("Recollect_Story01_out");
				isOutAnim = true;
			}
		}
		else
		{
			gameObject.SetActive(isActive);
		}
	}

	public void SetStoryText(string inText)
	{
		storyText.text = inText;
	}

}
