/*
 * Adds Play, Stop and IsPlaying helpers to NGUIAEImage. Play activates the image and rewinds it to
 * playInTime, Stop deactivates it, and IsPlaying compares playTime with the end point.
 */
using UnityEngine;
using AEAuth3;

static class NGUIAEImageExt {

	public static void Play(this NGUIAEImage ae) {
		ae.gameObject.SetActive(true);
		ae.enabled = true;
		ae.playTime = ae.playInTime;

	}

	public static void Stop(this NGUIAEImage ae) {
		ae.gameObject.SetActive(false);
		ae.enabled = false;
	}

	public static bool IsPlaying(this NGUIAEImage ae) {
		if (ae.enabled) {
			float stop = ae.playOutTime;
			if (ae.autoPlay) {
				// With autoPlay the end point is capped at the start of the last frame: duration 2
				// at 30 fps gives about 1.966668.
				stop = Mathf.Min(stop, ae.duration - (1.0f/ae.frameRate) + /*epsilon*/0.000001f);
			}
			return  ae.playTime < stop;
		}else{
			return false;
		}

	}
}
