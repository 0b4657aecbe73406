/*
 * Works out which status-effect filters apply to a game object and repairs saved team data so that
 * every slot points to something the player still has. setAbnormalFilter turns each AbnormalStatus
 * component on the object into filter bits through filterMask. checkDeck walks the single, relics,
 * multi, tower and pvp team lists. Each slot whose id is no longer in the matching list
 * (mHeroList, mMikoList or mPvpList) is refilled, and hero changes are flagged through mChgEquip.
 * checkDeck reads those lists, so they must be filled before it runs.
 */
using UnityEngine;
using UnityEngine.UI;

//========================================================================================
// 英雄の精神参照シーン
//========================================================================================
public partial class SceneHeroSpirit : AbstractScene {

	//--------------------------------------------------
	// フィルターのビットマスクを計算
	//--------------------------------------------------
	private long setAbnormalFilter( GameObject inf ) {
		// Bits are ORed together, so several components can add their bits, and a repeated status
		// adds nothing new. An object with no AbnormalStatus components returns 0.
		long mask = 0;
		var abnormals = inf.GetComponents<AbnormalStatus>();
		// If the object has no ActionParamBase, GetComponent gives null and the "is" test is
		// false, so the object is treated as non-defence.
		bool defense = inf.GetComponent<ActionParamBase>() is ActionCodeDefence;
		for ( int j = 0; j < abnormals.Length; j ++ ) {
			var type = abnormals[ j ].type;
			var rtype = abnormals[ j ].recoverMask;
			if ( type == AbnormalStatus.TYPE.POISON ) {
				mask |= filterMask( FILTER.poison );
			} else if ( type == AbnormalStatus.TYPE.BURN ) {
				mask |= filterMask( FILTER.fire );
			} else if ( type == AbnormalStatus.TYPE.STUN ) {
				mask |= filterMask( FILTER.stun );
			} else if ( type == AbnormalStatus.TYPE.FREEZE ) {
				mask |= filterMask( FILTER.freeze );
			} else if ( type == AbnormalStatus.TYPE.STONE ) {
				mask |= filterMask( FILTER.stone );
			} else if ( type == AbnormalStatus.TYPE.DARKNESS ) {
				mask |= filterMask( FILTER.dark );
			} else if ( type == AbnormalStatus.TYPE.SEAL ) {
				mask |= filterMask( FILTER.block );
			} else if ( type == AbnormalStatus.TYPE.CHARM ) {
				mask |= filterMask( FILTER.heart );
			} else if ( type == AbnormalStatus.TYPE.CURSE ) {
				mask |= filterMask( FILTER.curse );
			} else if ( type == AbnormalStatus.TYPE.TRAP ) {
				mask |= filterMask( FILTER.trap );
			} else if ( type == AbnormalStatus.TYPE.SILENT ) {
				mask |= filterMask( FILTER.silent );
			} else if ( type == AbnormalStatus.TYPE.WEAKNESS ) {
				mask |= filterMask( FILTER.weakness );
			} else if ( type == AbnormalStatus.TYPE.ILLUSION ) {
				mask |= filterMask( FILTER.illusion );
			} else if ( type == AbnormalStatus.TYPE.INSTANT_DEATH ) {
				mask |= filterMask( FILTER.instant_death );
			} else if ( defense ) {
				if ( type == AbnormalStatus.TYPE.RECOVER ) {
					// Each recoverMask bit maps to one "2" filter. Only bits 0 to 4, 6 to 8 and 25
					// to 30 are read, so any other set bit is ignored. For example, a mask of 9
					// (bits 0 and 3) gives poison2 | freeze2.
					if ( (rtype & (1 << 0)) != 0 ) {
						mask |= filterMask( FILTER.poison2 );
					}
					if ( (rtype & (1 << 1)) != 0 ) {
						mask |= filterMask( FILTER.fire2 );
					}
					if ( (rtype & (1 << 2)) != 0 ) {
						mask |= filterMask( FILTER.stun2 );
					}
					if ( (rtype & (1 << 3)) != 0 ) {
						mask |= filterMask( FILTER.freeze2 );
					}
					if ( (rtype & (1 << 4)) != 0 ) {
						mask |= filterMask( FILTER.stone2 );
					}
					if ( (rtype & (1 << 6)) != 0 ) {
						mask |= filterMask( FILTER.dark2 );
					}
					if ( (rtype & (1 << 7)) != 0 ) {
						mask |= filterMask( FILTER.block2 );
					}
					if ( (rtype & (1 << 8)) != 0 ) {
						mask |= filterMask( FILTER.heart2 );
					}
					if ( (rtype & (1 << 25)) != 0 ) {
						mask |= filterMask( FILTER.curse2 );
					}
					if ( (rtype & (1 << 26)) != 0 ) {
						mask |= filterMask( FILTER.trap2 );
					}
					if ( (rtype & (1 << 27)) != 0 ) {
						mask |= filterMask( FILTER.silent2 );
					}
					if ( (rtype & (1 << 28)) != 0 ) {
						mask |= filterMask( FILTER.weakness2 );
					}
					if ( (rtype & (1 << 29)) != 0 ) {
						mask |= filterMask( FILTER.illusion2 );
					}
					if ( (rtype & (1 << 30)) != 0 ) {
						mask |= filterMask( FILTER.instant_death2 );
					}
				} else if ( type == AbnormalStatus.TYPE.RESIST ) {
					// RESIST reads recoverMask with the same bit layout as RECOVER but maps the
					// bits to the "3" filters.
					if ( (rtype & (1 << 0)) != 0 ) {
						mask |= filterMask( FILTER.poison3 );
					}
					if ( (rtype & (1 << 1)) != 0 ) {
						mask |= filterMask( FILTER.fire3 );
					}
					if ( (rtype & (1 << 2)) != 0 ) {
						mask |= filterMask( FILTER.stun3 );
					}
					if ( (rtype & (1 << 3)) != 0 ) {
						mask |= filterMask( FILTER.freeze3 );
					}
					if ( (rtype & (1 << 4)) != 0 ) {
						mask |= filterMask( FILTER.stone3 );
					}
					if ( (rtype & (1 << 6)) != 0 ) {
						mask |= filterMask( FILTER.dark3 );
					}
					if ( (rtype & (1 << 7)) != 0 ) {
						mask |= filterMask( FILTER.block3 );
					}
					if ( (rtype & (1 << 8)) != 0 ) {
						mask |= filterMask( FILTER.heart3 );
					}
					if ( (rtype & (1 << 25)) != 0 ) {
						mask |= filterMask( FILTER.curse3 );
					}
					if ( (rtype & (1 << 26)) != 0 ) {
						mask |= filterMask( FILTER.trap3 );
					}
					if ( (rtype & (1 << 27)) != 0 ) {
						mask |= filterMask( FILTER.silent3 );
					}
					if ( (rtype & (1 << 28)) != 0 ) {
						mask |= filterMask( FILTER.weakness3 );
					}
					if ( (rtype & (1 << 29)) != 0 ) {
						mask |= filterMask( FILTER.illusion3 );
					}
					if ( (rtype & (1 << 30)) != 0 ) {
						mask |= filterMask( FILTER.instant_death3 );
					}
				}
			}
		}
		return mask;
	}

	//--------------------------------------------------
	// 編成データチェック
	//--------------------------------------------------
	private void checkDeck() {
		// Each slot whose hero id is not a key of mHeroList is replaced. The new id is the first
		// positive key, in dictionary enumeration order, that is not already in the same team. For
		// example, charaId {5, 9, 0} with keys {3, 5, 7} turns 9 into 3. An id of 0 is replaced
		// too unless 0 is a key.
		foreach ( var elm in mDeckSingle ) {
			for ( int j = 0; j < elm.charaId.Length; j ++ ) {
				if ( !mHeroList.ContainsKey( elm.charaId[ j ] ) ) {
					int tmpDbid = 0;
					foreach ( int dbid in mHeroList.Keys ) {
						// The assignment and the test share one line. A non-positive key is
						// skipped, but it stays in tmpDbid, so if it is the last key enumerated it
						// becomes the slot's value.
						if ( (tmpDbid = dbid ) <= 0 ) {
							continue;
						}
						// The whole array is scanned, including slot j. Slot j still holds the
						// missing id and cannot match a key, so it never blocks a candidate.
						for ( int i = 0; i < elm.charaId.Length; i ++ ) {
							if ( elm.charaId[ i ] == tmpDbid ) {
								tmpDbid = 0;
								break;
							}
						}
						// A candidate that survives the duplicate scan ends the search. If every
						// key is used, tmpDbid ends at 0, which empties the slot.
						if ( tmpDbid > 0 ) {
							break;
						}
					}
					elm.charaId[ j ] = tmpDbid;
					// The flag is set even when the slot is only emptied.
					mChgEquip = true;
				}
			}
		}
		foreach ( var elm in mDeckRelics ) {
			for ( int j = 0; j < elm.charaId.Length; j ++ ) {
				if ( !mHeroList.ContainsKey( elm.charaId[ j ] ) ) {
					int tmpDbid = 0;
					foreach ( int dbid in mHeroList.Keys ) {
						if ( (tmpDbid = dbid ) <= 0 ) {
							continue;
						}
						for ( int i = 0; i < elm.charaId.Length; i ++ ) {
							if ( elm.charaId[ i ] == tmpDbid ) {
								tmpDbid = 0;
								break;
							}
						}
						if ( tmpDbid > 0 ) {
							break;
						}
					}
					elm.charaId[ j ] = tmpDbid;
					mChgEquip = true;
				}
			}
		}
		// mDeckMulti is a list of lists, so every inner entry is checked. Multi teams also repair
		// mediumId against mMikoList.
		foreach ( var list in mDeckMulti ) {
			foreach ( var elm in list ) {
				for ( int j = 0; j < elm.charaId.Length; j ++ ) {
					if ( !mHeroList.ContainsKey( elm.charaId[ j ] ) ) {
						int tmpDbid = 0;
						foreach ( int dbid in mHeroList.Keys ) {
							if ( (tmpDbid = dbid ) <= 0 ) {
								continue;
							}
							for ( int i = 0; i < elm.charaId.Length; i ++ ) {
								if ( elm.charaId[ i ] == tmpDbid ) {
									tmpDbid = 0;
									break;
								}
							}
							if ( tmpDbid > 0 ) {
								break;
							}
						}
						elm.charaId[ j ] = tmpDbid;
						mChgEquip = true;
					}
				}
				// Medium slots are refilled with the same first-unused-key rule, but changing them
				// does not set mChgEquip.
				for ( int j = 0; j < elm.mediumId.Length; j ++ ) {
					if ( !mMikoList.ContainsKey( elm.mediumId[ j ] ) ) {
						int tmpDbid = 0;
						foreach ( int dbid in mMikoList.Keys ) {
							if ( (tmpDbid = dbid ) <= 0 ) {
								continue;
							}
							for ( int i = 0; i < elm.mediumId.Length; i ++ ) {
								if ( elm.mediumId[ i ] == tmpDbid ) {
									tmpDbid = 0;
									break;
								}
							}
							if ( tmpDbid > 0 ) {
								break;
							}
						}
						elm.mediumId[ j ] = tmpDbid;
					}
				}
			}
		}
		// Tower teams follow the same hero rule as the single and relics teams.
		foreach ( var elm in mDeckTower ) {
			for ( int j = 0; j < elm.charaId.Length; j ++ ) {
				if ( !mHeroList.ContainsKey( elm.charaId[ j ] ) ) {
					int tmpDbid = 0;
					foreach ( int dbid in mHeroList.Keys ) {
						if ( (tmpDbid = dbid ) <= 0 ) {
							continue;
						}
						for ( int i = 0; i < elm.charaId.Length; i ++ ) {
							if ( elm.charaId[ i ] == tmpDbid ) {
								tmpDbid = 0;
								break;
							}
						}
						if ( tmpDbid > 0 ) {
							break;
						}
					}
					elm.charaId[ j ] = tmpDbid;
					mChgEquip = true;
				}
			}
		}
		foreach ( var elm in mDeckPvp ) {
			for ( int j = 0; j < elm.charaId.Length; j ++ ) {
				if ( !mHeroList.ContainsKey( elm.charaId[ j ] ) ) {
					int tmpDbid = 0;
					foreach ( int dbid in mHeroList.Keys ) {
						if ( (tmpDbid = dbid ) <= 0 ) {
							continue;
						}
						for ( int i = 0; i < elm.charaId.Length; i ++ ) {
							if ( elm.charaId[ i ] == tmpDbid ) {
								tmpDbid = 0;
								break;
							}
						}
						if ( tmpDbid > 0 ) {
							break;
						}
					}
					elm.charaId[ j ] = tmpDbid;
					mChgEquip = true;
				}
			}
			pvpInfo medium = null;
			// The pvp medium is kept only if its dbid is found in mPvpList and that entry has both
			// user and data. A missing key or either null field sends it to the fallback.
			if ( !mPvpList.TryGetValue( elm.userPvpMediumDbid, out medium ) || medium.user == null || medium.data == null ) {
				long tmpDbid = 0;
				// The fallback is the user dbid of the first complete entry whose dbid is
				// positive. If there is none, the slot takes the last complete entry's
				// non-positive dbid, or 0 when no entry is complete.
				foreach ( var pvp in mPvpList.Values ) {
					if ( pvp.user == null || pvp.data == null ) {
						continue;
					}
					if ( (tmpDbid = pvp.user.dbid ) > 0 ) {
						break;
					}
				}
				// This replacement does not set mChgEquip.
				elm.userPvpMediumDbid = tmpDbid;
			}
		}
	}
}
