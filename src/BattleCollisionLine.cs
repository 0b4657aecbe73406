/*
 * Hit test for a segment with a radius against unit collisions, using the distance from the unit's
 * position to the segment.
 */
using UnityEngine;
///////////////////////////////////////////////////////////////////////////////////////////

// 当たり判定(線分)
public class BattleCollisionLine : BattleCollision
{
	private float radius;	// サイズ
	private Vector3 start;	// 位置
	private Vector3 end;	// 位置
	
	// コンストラクタ
	public BattleCollisionLine( float inRadius )
	{
		this.radius = inRadius;
		this.start = this.end = Vector3.zero;
	}

	public BattleCollisionLine( BattleCollisionLine inCollision )
	{
		this.radius = inCollision.Radius;
		this.start = inCollision.Start;
		this.end = inCollision.End;
	}
	
	// プロパティ
	public float Radius { get{ return this.radius; } }
	public Vector3 Start { set{ this.start = value; } get{ return this.start; } }
	public Vector3 End { set{ this.end = value; } get{ return this.end; } }
	
	// 点から線分までの距離を返却する
	private float DistanceFromPoint( Vector3 p )
	{
		// Before the start the distance to start is used, past the end the distance to end,
		// otherwise |cross| / length; e.g. start (0,0,0), end (10,0,0) and point (5,3,0) give 30 /
		// 10 = 3.
		if( Vector3.Dot( this.end-this.start, p-this.start ) < Mathf.Epsilon ) return Vector3.Distance( p, start );
		if( Vector3.Dot( this.start-this.end, p-this.end ) < Mathf.Epsilon ) return Vector3.Distance( p, end );
		
		var area = Vector3.Distance( this.end, this.start );
		return ( area > Mathf.Epsilon ) ? Vector3.Magnitude( Vector3.Cross( this.end-this.start, p-this.start ) ) / area : float.PositiveInfinity;
	}
	
	// 当たり判定
	public bool HitCheck( BattleCollision inCollision )
	{
		if( inCollision is BattleCollisionUnit ) {
			BattleCollisionUnit target = (BattleCollisionUnit)( inCollision );
			float distance = this.DistanceFromPoint( target.Position );
			// A hit when both radii together reach that distance; non-unit collisions return
			// false.
			return ( this.radius + target.Radius >= distance );
		}
		
		return false;
	}
	
	// 使用可能判定
	public bool IsAvailable()
	{
		return true;
	}
}
