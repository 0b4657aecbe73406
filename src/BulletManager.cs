/*
 * Owns the list of live bullets. Initialize creates the list and must run before AddBullet or any
 * update. DoCount advances every bullet's timers, and ProjectUpdate runs each bullet, then
 * extinguishes and removes the ones that have finished. Clear extinguishes them all at once.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 飛び道具(投射物)管理
/// </summary>
public class BulletManager {
	// 撃った弾
	private List<BulletBase> bulletList;

	//---------------------------------------


	public BulletManager(){
	}
	
	public void Initialize(){
		bulletList = new List<BulletBase>();
	}

	/// <summary>
	/// プロジェクタースクリプトアップデート
	/// </summary>
	/// <param name="deltaTime"></param>
	public void ProjectUpdate( float deltaTime ) {
		// The index advances only when the current bullet stays, because RemoveAt shifts the next
		// bullet into slot i.
		for ( int i = 0; i < bulletList.Count; ) {
			bulletList[i].ProjectUpdate( deltaTime );
			// 終了したものは消してしまう
			if ( bulletList[i].IsFinish ) {
				bulletList[i].Extinct();
				bulletList.RemoveAt( i );
			} else {
				++i;
			}
		}
	}

	// カウントダウン処理
	public void DoCount( float deltaTime ) {
		foreach ( BulletBase bullet in bulletList ) {
			bullet.DoCount( deltaTime );
		}
	}

	public void AddBullet( BulletBase inBullet ) {
		// A null bullet is ignored without error.
		if ( inBullet == null ) {
			return;
		}
		inBullet.gameObject.name = "BulletObj";
		bulletList.Add( inBullet );
	}

	/// <summary>
	/// 全て破棄
	/// </summary>
	public void Clear() {
		foreach ( BulletBase bullet in bulletList ) {
			bullet.Extinct();
		}
		bulletList.Clear();
	}
}
