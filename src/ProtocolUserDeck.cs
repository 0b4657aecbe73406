/// <summary>
/// Deck record whose charaId array starts with five zero slots.
/// </summary>
public class ProtocolUserDeck {

	public int deckId;
	public string name;
	public int leaderIndex;
	public int tacticalFormIndex;
	public int[] charaId = new int[5];
	
	public ProtocolUserDeck(){
	}	
}
