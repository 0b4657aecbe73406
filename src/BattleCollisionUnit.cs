using UnityEngine;

/// <summary>
/// Round collision area for a unit, given by a radius and a centre.
/// </summary>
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

	public BattleCollisionUnit (float inRadius) {
		radius = inRadius;
	}

	/// <summary>
	/// Hands the check to the other collision, so a unit against a unit depends on that class.
	/// </summary>
	public bool HitCheck (BattleCollision inCollision) {
		return inCollision.HitCheck (this);
	}

	public bool IsAvailable () {
		return true;
	} 
}
