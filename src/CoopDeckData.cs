/*
 * Holds a co-op deck: four character slots and the leader's index.
 */
using UnityEngine;

public class CoopDeckData
{
	public int leaderIndex;
	public CharData[] charData = new CharData[4];
}
