/*
 * Circle hit test against unit collisions that compares the distance between centres with the sum
 * of both radii; the second constructor takes radius and position from another circle.
 */
using UnityEngine;
///////////////////////////////////////////////////////////////////////////////////////////

// 当たり判定(円)
public class BattleCollisionCircle : BattleCollision
{
	private float radius;	// サイズ
	private Vector3 position;	// 位置
	
	// コンストラクタ
	public BattleCollisionCircle( float inRadius )
	{
		this.radius = inRadius;
		this.position = Vector3.zero;
	}

	public BattleCollisionCircle( BattleCollisionCircle inCollision )
	{
		this.radius = inCollision.Radius;
		this.position = inCollision.Position;
	}
	
	// プロパティ
	public float Radius { get{ return this.radius; } }
	public Vector3 Position { set{ this.position = value; } get{ return this.position; } }
	
	// 当たり判定
	public bool HitCheck( BattleCollision inCollision )
	{
		if( inCollision is BattleCollisionUnit ) {
			BattleCollisionUnit target = (BattleCollisionUnit)( inCollision );
			// Touching counts as a hit, e.g. radius 1 and unit radius 0.5 at distance 1.5 give
			// true; other collision types always return false.
			return ( this.radius + target.Radius >= Vector3.Distance( position, target.Position ) );
		}
		
		return false;
	}
	
	// 使用可能判定
	public bool IsAvailable()
	{
		return true;
	}
}
