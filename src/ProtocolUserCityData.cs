/*
 * Holds city facility and skin lists as received, exposed as properties.
 */
using System.Collections.Generic;

public class ProtocolUserCityData{

	public List<UserCityFacility> userCityFacilityList { get; set; }
	public List<UserCitySkin> userCitySkinList { get; set; }

	public ProtocolUserCityData(){
	}	
	
}
