/*
 * Wraps a spawned effect object and picks one playback driver for it: a scripted control
 * component, a legacy Animation, or an Animator, in that order of precedence. It also holds the
 * particle systems, pause flags and requested start and end times that EffectManager reads every
 * frame. The constructor calls setObj, which resets all state through Initialize before collecting
 * components, so an object without components keeps the defaults. The speed and normalized-time
 * helpers act on whichever driver is left.
 */
using UnityEngine;
using UnityEngine.Experimental.Director;

public class EffectData : AssetKindData
{
	/// <summary>
	/// Set to the effect's first child only when that child is named "transform object" or "root",
	/// and null otherwise; EffectManager.SetOffset moves it to apply offsets.
	/// </summary>
	public Transform transformObject;

	public Animation Anim {
		get; set;
	}

	public AnimationState Current { 
		get; set;
	}

	public Animator Mecha {
		get; set;
	}

	public ParticleSystem[]  Particles { 
		get; set;
	}

	public AbstractCtrlEffect CtrlEf { 
		get; set;
	}

	public bool  GamePause { 
		get; set;
	}

	public bool  Pause {
		get; set;
	}

	public float  LastPauseSpeed { 
		get; set;
	}

	public float  ReqStartTime { 
		get; set;
	}

	public float  ReqEndTime { 
		get; set;
	}

	public EffectData( GameObject obj ) : base( obj ) {
		setObj( obj );
	}

	private void setObj( GameObject obj ) {
		Initialize();

		if( obj == null ) {
			return;
		}

		this.Obj = obj;

		CtrlEf = obj.GetComponentInChildren<AbstractCtrlEffect>() as AbstractCtrlEffect;
		Anim = obj.GetComponentInChildren<Animation>();
		Current = null;
		if( Anim != null && Anim.clip != null ) {
			// Current is the state of the default clip, so it stays null when the Animation has no
			// default clip, and EffectManager's Once-wrap check then never applies.
			Current = Anim[Anim.clip.name];
		}
		Mecha = obj.GetComponentInChildren<Animator>();

		//Animation系のエフェクトとメカアニメーションのエフェクトが混在してたら優先順位で一つに絞る
		if( CtrlEf != null ) {
			Mecha = null;
			Anim = null;
			Current = null;
		} else if( Anim != null ) {
			Mecha = null;
			CtrlEf = null;
		} else if( Mecha != null ) {
			Anim = null;
			Current = null;
			CtrlEf = null;
			//Updateが１回呼ばれないとAnimationの最初のフレームが飛ばされる。
			Mecha.Update( 0 );
			// Sets the Animator and every particle system back to speed 1.
			SetAnimSpeed( 1f );

		}

		TrailRenderer[] trailList = obj.GetComponentsInChildren<TrailRenderer>();

		foreach( TrailRenderer trail in trailList ) {
			// Clear drops trail points already recorded, so each trail starts empty.
			trail.Clear();
		}

		Particles = obj.GetComponentsInChildren<ParticleSystem>();

		//エフェクト自身の位置、回転、スケールをいじるのに使っているので、更新はしない。
		this.transformObject = null;
		if( 0 < obj.transform.childCount ) {
			this.transformObject = obj.transform.GetChild( 0 );
			if( (this.transformObject == null) ||
				(this.transformObject.name.Equals( "transform object" ) == false
				&& this.transformObject.name.Equals( "root" ) == false) ) {
				this.transformObject = null;
			}
		}

		if( CtrlEf != null ) {
			// Reached only when a control component won the precedence check above.
			CtrlEf.Initialize();
		}
	}

	/// <summary>
	/// Returns the normalized time of the current layer-0 Animator state, where 1.5 means one and a
	/// half passes through it, or 0 when there is no Animator.
	/// </summary>
	public float GetNormailzedTime()
	{
		if( this.Mecha == null ) {
			return 0;
		}

		AnimatorStateInfo stateInfo = this.Mecha.GetCurrentAnimatorStateInfo( 0 );

		return stateInfo.normalizedTime;
	}

	public void SetNormalizedTime( float normalizedTime )
	{
		if( this.Mecha == null ) {
			return;
		}

		AnimatorStateInfo stateInfo = this.Mecha.GetCurrentAnimatorStateInfo( 0 );
		// Replays the current layer-0 state from the given fraction; Update(0) applies the change
		// at once, so a read made right afterward sees the new time.
		this.Mecha.Play( stateInfo.fullPathHash, 0, normalizedTime );
		this.Mecha.Update( 0 );

		stateInfo = this.Mecha.GetCurrentAnimatorStateInfo( 0 );
	}

	/// <summary>
	/// The Animator takes precedence over the Animation state, and particle playback speed is set
	/// in every case, even when neither animation exists.
	/// </summary>
	public void SetAnimSpeed( float speed ) {
		if( this.Mecha != null ) {
			this.Mecha.speed = speed;
		} else if( this.Current != null ) {
			this.Current.speed = speed;
		}

		if( this.Particles != null ) {
			foreach( ParticleSystem particle in this.Particles ) {
				particle.playbackSpeed = speed;
			}
		}
	}

	/// <summary>
	/// Start and end requests of -1 count as unset, because EffectManager only acts on positive
	/// values; LastPauseSpeed of 1 means a resume without a prior pause runs at normal speed.
	/// </summary>
	public override void Initialize() {
		this.Anim = null;
		this.Current = null;
		this.Mecha = null;
		this.Particles = null;
		this.CtrlEf = null;
		this.GamePause = false;
		this.Pause = false;
		this.LastPauseSpeed = 1f;
		this.ReqStartTime = -1f;
		this.ReqEndTime = -1f;
	}
}
