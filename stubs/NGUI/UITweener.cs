// Stand-in for NGUI's UITweener, TweenAlpha, TweenScale and TweenPosition: values move from 'from' to 'to' over duration, by the engine's Time.deltaTime.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public float duration = 1f;
	// UIPlayTween plays the tweens of its group.
	internal int tweenGroup = 0;

	float mFactor = 0f;
	Direction mDirection = Direction.Forward;

	// Sets the tweened value for factor 0 (from) .. 1 (to).
	protected abstract void OnUpdate(float factor, bool isFinished);

	protected void Update()
	{
		mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * (int)mDirection;
		if (mDirection == Direction.Forward ? mFactor >= 1f : mFactor <= 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			OnUpdate(mFactor, false);
		}
	}

	internal void Play(bool forward)
	{
		mDirection = forward ? Direction.Forward : Direction.Reverse;
		enabled = true;
	}

	public void PlayForward()
	{
		Play(true);
	}

	// Back to the start of the current direction.
	public void ResetToBeginning()
	{
		mFactor = mDirection == Direction.Forward ? 0f : 1f;
		OnUpdate(mFactor, false);
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = Mathf.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}

	// Starts (or restarts) a move of go from where it is to pos.
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tp = go.GetComponent<TweenPosition>();
		if (tp == null) tp = go.AddComponent<TweenPosition>();
		tp.from = go.transform.localPosition;
		tp.to = pos;
		tp.duration = duration;
		tp.Play(true);
		tp.ResetToBeginning();
		return tp;
	}
}
