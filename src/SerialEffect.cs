/*
 * Plays the effects in EffectList one after another, each for an equal share of totalFrame,
 * passing the playback position from one to the next. Initialize, which the TotalFrame setter also
 * runs, restarts at the first entry, and Update counts down and swaps effects. After the last
 * entry it stops switching and leaves that effect in place. IsFinished is set only when IsLoop is
 * false.
 */
using UnityEngine;

public class SerialEffect : AbstractCtrlEffect
{
	private float		totalFrame	= 0;
	public bool			IsLoop;
	public GameObject[]	EffectList;
	private int			index;
	private bool		pause;
	private float		unitTime;
	private float		countTimer;
	private bool		disable;
	private GameObject	currentObj;
	private bool		loopEnd;

	public float TotalFrame
	{
		get { return totalFrame; }
		set
		{
			totalFrame = value;
			Initialize();
		}
	}

	public override void Initialize()
	{
		IsFinished = false;
		index = 0;
		pause = false;
		disable = false;
		loopEnd = false;
		if( EffectList.Length <= 0 )
		{
			disable = true;
			return;
		}
		if( totalFrame <= 0 )
		{
			disable = true;
			return;
		}
		// For example, totalFrame 3 with three effects gives 1 each, counted down in
		// Time.deltaTime units.
		unitTime = totalFrame / (float)EffectList.Length;
		countTimer = unitTime;
		if( currentObj != null )
		{
			EffectManager.Dest( currentObj );
			currentObj = null;
		}
		currentObj = EffectManager.InstantiateEffect( EffectList[index].name, transform );
		currentObj.transform.localPosition = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( disable )
		{
			return;
		}
		if( loopEnd )
		{
			return;
		}
		if( !pause )
		{
			countTimer = Mathf.Max( 0, (countTimer - Time.deltaTime) );
		}
		if( countTimer <= 0 )
		{
			index++;
			if( EffectList.Length <= index )
			{
				if( !IsLoop )
				{
					IsFinished = true;
				}
				loopEnd = true;
			}
			else
			{
				// The new effect starts at the old one's normalized time, so the animation phase
				// carries over.
				float normalizedTime = EffectManager.GetNormailzedTime( currentObj );
				EffectManager.Dest( currentObj );
				currentObj = EffectManager.InstantiateEffect( EffectList[index].name, transform );
				currentObj.transform.localPosition = Vector3.zero;
				EffectManager.SetNormaizeTime( currentObj, normalizedTime );
				countTimer = unitTime;
			}
		}
	}
	public override void Dest()
	{
		if( currentObj != null )
		{
			EffectManager.DestRequest( currentObj );
			currentObj = null;
		}
	}

	public override void Pause( bool pause )
	{
		this.pause = pause;
	}
}
