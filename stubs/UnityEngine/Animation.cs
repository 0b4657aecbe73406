// Stand-in of UnityEngine.Animation/AnimationState/AnimationClip and Animator: no clips are here, so nothing plays (isPlaying false).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}

	public class AnimationState
	{
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return clip != null ? clip.length : 0f; } }
		public WrapMode wrapMode { get; set; }
		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public int layer { get; set; }

		public static implicit operator bool(AnimationState exists) { return exists != null; }
	}

	public sealed class AnimationEvent
	{
		public string stringParameter { get; set; }
		public string functionName { get; set; }
		public float time { get; set; }
	}

	// States come only from clips; with none, Play finds nothing and isPlaying stays false.
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_States = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public AnimationCullingType cullingType { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in m_States)
					if (s.name == name) return s;
				return null;
			}
		}

		public bool isPlaying { get { return false; } }
		public bool IsPlaying(string name) { return false; }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation) { return this[animation] != null; }
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Stop() { }
		public void Stop(string name) { }
		public void Rewind() { foreach (AnimationState s in m_States) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
	}

	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool loop { get; internal set; }
		public int fullPathHash { get; internal set; }
		public float speed { get; internal set; }
		/// <summary>
		/// This is always false here, whereas Unity compares the name with the current state's
		/// name.
		/// </summary>
		public bool IsName(string name) { return false; }
	}

	// With no controller, its state is the default one (all zero).
	public class Animator : Experimental.Director.DirectorPlayer
	{
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public void Play(string stateName) { }
		public void Play(string stateName, int layer) { }
		public void Play(string stateName, int layer, float normalizedTime) { }
		public void Play(int stateNameHash, int layer, float normalizedTime) { }
		public void PlayInFixedTime(string stateName) { }
		public void Stop() { }
		/// <summary>
		/// The deltaTime is ignored: Unity's Animator.Update steps the animator forward by it, but
		/// here no state advances.
		/// </summary>
		public void Update(float deltaTime) { }
		public void SetFloat(string name, float value) { }
	}

}

namespace UnityEngine.Experimental.Director
{
	// Base of Animator in this engine version.
	public class DirectorPlayer : Behaviour { }
}
