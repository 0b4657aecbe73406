/*
 * Groups an event ID with its invasion base record and a list of invasion enemy records.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProtocolMstEventInvasion
{
	public int eventId;
	public ProtocolMstEventInvasionBase invasionBase;
	/// <summary>
	/// No initializer, so this list is null until assigned.
	/// </summary>
	public List<ProtocolMstEventInvasionEnemy> invasionEnemyList;
}
