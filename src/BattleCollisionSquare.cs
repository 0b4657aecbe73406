/*
 * Rectangular collision area on the ground plane, centred on Position, sized by Rectangle (x is
 * width, z is length) and turned by Angle. CalcParam derives forward and right vectors and caches
 * the four corners. GetCollisionVertex returns copies of those corners, optionally pushed outward
 * per side, and HitCheck uses the grown corners to test a BattleCollisionUnit. The cache is
 * refreshed only by CalcParam, or by the grown-vertex overloads while fewer than four corners
 * exist, so call CalcParam after changing Position or Angle and before testing.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleCollisionSquare : BattleCollision {
	Vector3 rectangle;
	Vector3 position;
	float angle;
	List<Vector3> vertexList;
	Vector3 forward;
	Vector3 right;

	public Vector3 Rectangle {
		get { return rectangle; } 	
	}

	public Vector3 Position {
		get { return position; } 	
		set { position = value; } 	
	}

	public float Angle {
		get { return angle; } 	
		set { angle = value; } 	
	}

	public Vector3 Foward {
		get { return forward; } 	
	}

	public Vector3 Right {
		get { return right; } 	
	}

	public BattleCollisionSquare (Vector3 inRect) {
		rectangle = inRect;
		position = Vector3.zero;
		angle = 0f;
		vertexList = new List<Vector3> ();
		forward = Vector3.forward;
		right = Vector3.right;
	}

	// 必要なパラメータを計算する
	public void CalcParam () {
		forward = CharBattleUtil.Angle2Direction (Vector3.forward, angle);
		right = CharBattleUtil.CalcRightVec (forward); 

		// A Rectangle of (2, 0, 4) gives a half-length of 2 along forward and a half-width of 1
		// along right.
		float halfLength = rectangle.z * 0.5f;
		float halfWhight = rectangle.x * 0.5f;

		vertexList.Clear();
		// 四角形の頂点を、左上から時計回りに計算する
		vertexList.Add (position + forward * halfLength - right * halfWhight);
		vertexList.Add (position + forward * halfLength + right * halfWhight);
		vertexList.Add (position - forward * halfLength + right * halfWhight);
		vertexList.Add (position - forward * halfLength - right * halfWhight);
	}

	/// <summary>
	/// Returns a copy, so callers can change the list without touching the cache; it is empty until
	/// CalcParam has run.
	/// </summary>
	public List<Vector3> GetCollisionVertex () {
		return new List<Vector3> (vertexList);
	}

	// 衝突判定に使われる四角形の頂点を取得する
	public List<Vector3> GetCollisionVertex (float addForward, float addBack, float addRight, float addLeft) {
		List<Vector3> tempVertexList = new List<Vector3> ();

		// 頂点が計算されていなければ、計算を行う
		if (vertexList.Count < 4) {
			CalcParam ();
		}
		// Each corner moves out along the two sides it touches; for example, the front-left corner
		// moves addForward forward and addLeft left.
		tempVertexList.Add (vertexList [0] + forward * addForward - right * addLeft);
		tempVertexList.Add (vertexList [1] + forward * addForward + right * addRight);
		tempVertexList.Add (vertexList [2] - forward * addBack + right * addRight);
		tempVertexList.Add (vertexList [3] - forward * addBack - right * addLeft);

		return new List<Vector3> (tempVertexList);
	}

	// 衝突判定に使われる四角形の頂点を取得する
	public List<Vector3> GetCollisionVertex (float addwight) {
		return GetCollisionVertex (addwight, addwight, addwight, addwight);
	}

	public bool HitCheck (BattleCollision inCollision) {
		if (inCollision is BattleCollisionUnit) {
			BattleCollisionUnit unitCollision = (BattleCollisionUnit)inCollision;
			bool ret = true;
			// The rectangle is grown by the unit's radius on every side, so the test is whether
			// the unit's centre lies inside this larger rectangle, whose corners are square rather
			// than rounded.
			List<Vector3> vertexList = GetCollisionVertex (unitCollision.Radius);
			for (int i = 0; i < vertexList.Count; ++i) {
				Vector3 vec1 = Vector3.zero;
				if (i == vertexList.Count - 1) {
					vec1 = vertexList [0] - vertexList [i];
				} else {
					vec1 = vertexList [i + 1] - vertexList [i];
				}
				Vector3 vec2 = unitCollision.Position - vertexList [i];
				// Heights are dropped so only the x-z plane counts.
				vec1.y = 0;
				vec2.y = 0;
				vec1.Normalize ();
				vec2.Normalize ();
				// With the corners in clockwise order, a negative y in the cross product means the
				// centre lies outside this edge, which alone is enough to reject the hit.
				if (Vector3.Cross (vec1, vec2).y < 0) {
					ret = false;
					break;
				}
			}

			return ret;
		}
		// Any collision kind other than a unit never hits a square here.
		return false;
	}

	public bool IsAvailable () {
		return true;
	} 
}
