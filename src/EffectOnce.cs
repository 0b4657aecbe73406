/*
 * Tracks whether the first child Animation is still playing: Initialize finds it and sets
 * IsActive, and ProjectUpdate clears IsActive once playback stops.
 */
using UnityEngine;

public class EffectOnce : ProjectBehaviour
{
	public bool IsActive
	{
		get; set;
	}

	public EffectOnce() {
	}

	public override void Initialize()
	{
		if( anim == null )	{
			anim = GetComponentInChildren<Animation>();
		}

		IsActive = true;
	}

    // 更新
    public void ProjectUpdate()
	{
		if( !IsActive )	{
			return;
		}

		// Without an Animation, IsActive stays true.
		if( anim == null ) {
			return;
		}

		if( (false == anim.isPlaying) ) {
			IsActive = false;
		}
	}

	Animation	anim = null;
}
