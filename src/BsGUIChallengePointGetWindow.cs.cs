/*
 * Shows a popup stating how many fragments were gained; Play sets the label and starts the
 * animation, and ProjectUpdate hides it once the animation stops.
 */
using UnityEngine;

/** 挑戦状の祝詞の欠片獲得数ウィンドウ */
public class BsGUIChallengePointGetWindow : ProjectBehaviour
{
	private UILabel infoText;
	private new Animation animation;

	public override void Initialize()
	{
		gameObject.SetActive(false);

		infoText = ProjectUtil.findObj(gameObject.transform, "txt_infomation").GetComponent<UILabel>();
		animation = GetComponent<Animation>();
	}

	public void ProjectUpdate()
	{
		if (!animation.isPlaying)
		{
			gameObject.SetActive(false);
		}
	}

	public void Play(int num)
	{
		// num is appended after ×, after the highlighted name.
		string text = "[FFEE9BFF]祝詞の欠片[-]×" + num;
		text += "を獲得しました";
		infoText.text = text;
		gameObject.SetActive(true);
		animation.Play();
	}
}
