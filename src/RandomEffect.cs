/*
 * Spawns Num child effects over TotalTime, one per interval. Each child gets a position, rotation
 * and scale chosen per axis as fixed, random or evenly stepped. Initialize resets the counters and
 * derives the interval, and Update advances the clock and calls InstantiateRandom when the next
 * spawn time is reached. The child prefab name comes from this object's name, and each spawn
 * overwrites SingleTime with that child's duration, which pushes back the finish time. Pause
 * freezes the clock, and Dest asks EffectManager to destroy every child.
 */
using UnityEngine;

public class RandomEffect : AbstractCtrlEffect
{
	public enum RANDOM_POSITION
	{
		NONE,
		RANDOM,
		LINEAR,
	};
	public RANDOM_POSITION	PosKindDepth = RANDOM_POSITION.NONE;
	public RANDOM_POSITION	PosKindWidth = RANDOM_POSITION.NONE;
	public RANDOM_POSITION	PosKindHeight = RANDOM_POSITION.NONE;
	public Vector3			OffsetPos = Vector3.zero;
	public float 			Depth	= 0;
	public float 			Width	= 0;
	public float 			Height	= 0;

	public enum RANDOM_ROTATION
	{
		NONE,
		RANDOM,
		LINEAR,
	};
	/// <summary>
	/// There is one entry per Euler axis, read as x, y and z in InstantiateRandom.
	/// </summary>
	public RANDOM_ROTATION[]	RotationKind = new RANDOM_ROTATION[ 3 ];
	public Vector3		RotationMax = Vector3.zero;

	public enum RANDOM_SCALE
	{
		NONE,
		FIXED_RATIO,
		INDIVIDUAL,
	};
	public RANDOM_SCALE	ScaleKind	= RANDOM_SCALE.NONE;
	public Vector3		ScaleIndividualMin	= Vector3.zero;
	public Vector3		ScaleIndividualMax	= Vector3.zero;
	public float		ScaleRatioMin;
	public float		ScaleRatioMax;

	/// <summary>
	/// A Num of 0 gives no spawns, and the effect finishes once time passes TotalTime plus
	/// SingleTime.
	/// </summary>
	public int			Num			= 0;
	public float		SingleTime	= 0.0f;
	public float		TotalTime	= 0.0f;
	private float		time;
	private float		interval;
	private float		next;
	private int			count;
	private bool		pause;


	public override void Initialize()
	{
		IsFinished = false;
		pause = false;
		time = 0.0f;
		next = 0.0f;
		count = 0;
		interval = 0.0f;
		if( 0 < Num )
		{
			// For example, TotalTime 2 with Num 4 gives 0.5, so spawns fall at 0, 0.5, 1.0 and 1.5
			// seconds.
			interval = TotalTime / (float)Num;
		}
	}
	
	// Update is called once per frame
	public void Update()
	{
		// The finish time is TotalTime plus the latest child's duration. For example, TotalTime 2
		// with a 1.5-second child ends once time passes 3.5.
		if( TotalTime + SingleTime < time )
		{
			IsFinished = true;
			return;
		}
		if( pause )
		{
			return;
		}
		time += Time.deltaTime;

		if( Num <= count )
		{
			return;
		}
		// At most one spawn happens per frame. A long frame leaves next behind time, so the missed
		// spawns come one per frame afterwards.
		if( next <= time )
		{
			next += interval;
			InstantiateRandom( count );
			count++;
		}
	}
	private void InstantiateRandom( int count )
	{
		Vector3 pos = Vector3.zero;
		switch( PosKindDepth )
		{
		case RANDOM_POSITION.NONE:
			break;
		case RANDOM_POSITION.RANDOM:
			// RANDOM picks a value between 0 and the full extent. The centering step below then
			// maps it into the range from minus half to plus half the extent.
			pos.z = Random.Range( 0, Depth );
			break;
		case RANDOM_POSITION.LINEAR:
			if( Num < 2 )
			{
				break;
			}
			// LINEAR spaces the spawns evenly from 0 to the full extent. For example, Width 4 with
			// Num 3 gives 0, 2 and 4, which centering turns into -2, 0 and 2. With fewer than two
			// spawns the value stays 0.
			pos.z = count * (Depth/(Num-1));
			break;
		}
		switch( PosKindWidth )
		{
		case RANDOM_POSITION.NONE:
			break;
		case RANDOM_POSITION.RANDOM:
			pos.x = Random.Range( 0, Width );
			break;
		case RANDOM_POSITION.LINEAR:
			if( Num < 2 )
			{
				break;
			}
			pos.x = count * (Width/(Num-1));
			break;
		}
		switch( PosKindHeight )
		{
		case RANDOM_POSITION.NONE:
			break;
		case RANDOM_POSITION.RANDOM:
			pos.y = Random.Range( 0, Height );
			break;
		case RANDOM_POSITION.LINEAR:
			if( Num < 2 )
			{
				break;
			}
			pos.y = count * (Height/(Num-1));
			break;
		}
		// Centering applies to every axis, so a NONE axis ends up at minus half its extent.
		pos.z = pos.z - Depth/2;
		pos.x = pos.x - Width/2;
		pos.y = pos.y - Height/2;
		pos += OffsetPos;
		// The offset box turns with this object and is then moved to its world position, so the
		// child is placed in world space. Its rotation and scale are set locally.
		pos = transform.rotation * pos;
		float posZ = pos.z + transform.position.z;
		float posX = pos.x + transform.position.x;
		float posY = pos.y + transform.position.y;

		Vector3 scale = Vector3.one;
		switch( ScaleKind )
		{
		case RANDOM_SCALE.NONE:
			break;
		case RANDOM_SCALE.FIXED_RATIO:
			// One random factor scales all three axes alike.
			scale *= Random.Range( ScaleRatioMin, ScaleRatioMax );
			break;
		case RANDOM_SCALE.INDIVIDUAL:
			scale = new Vector3(
				Random.Range( ScaleIndividualMin.x, ScaleIndividualMax.x ),
				Random.Range( ScaleIndividualMin.y, ScaleIndividualMax.y ),
				Random.Range( ScaleIndividualMin.z, ScaleIndividualMax.z ) );
			break;
		}

		Vector3 rot = Vector3.zero;
		rot.x = CalcRotate( RotationKind[0], RotationMax.x, Num );
		rot.y = CalcRotate( RotationKind[1], RotationMax.y, Num );
		rot.z = CalcRotate( RotationKind[2], RotationMax.z, Num );

		// The child prefab is this object's name up to its last "_set", so hit_set spawns hit.
		// Without "_set", nothing spawns, but Update still counts the slot.
		int endIdx = gameObject.name.LastIndexOf( "_set" );
		if( endIdx < 0 )
		{
			Debug.LogError( "Prefab名が不正です(RandomEffect.cs)" );
			return;
		}
		string childName = gameObject.name.Substring( 0, endIdx );

		GameObject childObj = EffectManager.InstantiateEffect( childName, transform );
		Vector3 childPos = new Vector3( posX, posY, posZ );
		childObj.transform.position = childPos;
		childObj.transform.localScale = scale;
		childObj.transform.localRotation = Quaternion.Euler(  rot );
		// Each spawn replaces SingleTime with the new child's duration, which moves the finish
		// test in Update.
		SingleTime = EffectManager.GetDuration( childObj );
	}
	private float CalcRotate( RANDOM_ROTATION kind, float max, int num )
	{
		float rot = 0;
		switch( kind )
		{
		case RANDOM_ROTATION.NONE:
			rot = 0.0f;
			break;
		case RANDOM_ROTATION.RANDOM:
			rot = Random.Range( 0, max );
			break;
		case RANDOM_ROTATION.LINEAR:
			if( num < 2 )
			{
				break;
			}
			// This reads the spawn counter field, which here equals the index passed to
			// InstantiateRandom.
			rot = count * (max/(num-1));
			break;
		}
		return rot;
	}

	public override void Dest()
	{
		// Each child under this transform is handed to EffectManager.DestRequest.
		for( int i = 0; i < transform.childCount; i++ )
		{
			Transform childTrans = transform.GetChild( i );
			EffectManager.DestRequest( childTrans.gameObject );
		}
	}

	public override void Pause( bool pause )
	{
		this.pause = pause;
	}
}
