// Stand-in for NGUI's UIPlayTween: plays the tweens of a group on a target (on Play or the OnClick message) and runs onFinished when they are done.
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public bool includeChildren = false;
	public bool resetOnPlay = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	List<UITweener> mPlaying;

	void OnClick()
	{
		Play(true);
	}

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		mPlaying = new List<UITweener>();
		for (int i = 0; i < tweens.Length; ++i)
		{
			if (tweens[i].tweenGroup != tweenGroup) continue;
			tweens[i].Play(forward);
			if (resetOnPlay) tweens[i].ResetToBeginning();
			mPlaying.Add(tweens[i]);
		}
		// With nothing to play (no tweens here) it is finished at once.
		if (mPlaying.Count == 0) Finish();
	}

	void Update()
	{
		if (mPlaying == null) return;
		for (int i = 0; i < mPlaying.Count; ++i)
		{
			if (mPlaying[i] != null && mPlaying[i].enabled) return;
		}
		Finish();
	}

	void Finish()
	{
		mPlaying = null;
		EventDelegate.Execute(onFinished);
	}
}
