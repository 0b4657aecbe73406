/*
 * Circular collision of a given radius centred on Position. Unit-to-unit hits compare the squared
 * distance with the squared sum of radii. Any other kind is asked to test against this unit, as
 * BattleCollisionSquare does.
 */
using UnityEngine;

public class BattleCollisionUnit : BattleCollision {
	float radius;
	Vector3 position;

	public float Radius {
		get { return radius; } 	
	}

	public Vector3 Position {
		get { return position; } 	
		set { position = value; } 	
	}

	public BattleCollisionUnit (BattleCollisionUnit inColli) {
		radius = inColli.Radius;
		position = inColli.Position;
	}

	/// <summary>
	/// Position stays at Vector3.zero until it is set.
	/// </summary>
	public BattleCollisionUnit (float inRadius) {
		radius = inRadius;
	}

	/// <summary>
	/// Checks a unit against a unit directly; any other collision is handed the check.
	/// </summary>
	public bool HitCheck (BattleCollision inCollision) {
		BattleCollisionUnit unit = inCollision as BattleCollisionUnit;
		if (unit != null) {
			float range = radius + unit.Radius;
			return (position - unit.Position).sqrMagnitude <= range * range;
		}
		return inCollision.HitCheck (this);
	}

	public bool IsAvailable () {
		return true;
	} 
}
