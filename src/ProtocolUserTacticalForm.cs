/// <summary>
/// Level and exp for one tactical form, keyed by its index.
/// </summary>
public class ProtocolUserTacticalForm {

	public int tacticalFormIndex;
	public int level;
	public int exp;
	
	public ProtocolUserTacticalForm(){
	}
	
}
