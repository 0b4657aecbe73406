using UnityEngine;

class MissionManager
{

	public MissionManager ()
	{
	}

	/// <returns><c>true</c>, if PvP mission was checked, <c>false</c> otherwise.</returns>
	/// <param name="_MissionId">_ mission identifier.</param>
	public bool CheckPvPMission( int _MissionId )
	{
		if( _MissionId >= 5001 && _MissionId <= 5999 )
		{
			return true;
		}

		return false;
	}

	/// <returns><c>true</c>, if melmel search mission was checked, <c>false</c> otherwise.</returns>
	/// <param name="_MissionId">_ mission identifier.</param>
	public bool CheckMelmelSearchMission( int _MissionId )
	{
		if( (_MissionId >= 4001 && _MissionId <= 4500) ||
			(_MissionId >= 6001 && _MissionId <= 6010) )
		{
			return true;
		}

		return false;
	}


}
