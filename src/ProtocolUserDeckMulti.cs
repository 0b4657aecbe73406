/// <summary>
/// Deck record whose charaId and mediumId arrays each start with two zero slots.
/// </summary>
public class ProtocolUserDeckMulti
{
    public int deckJob;
    public int deckId;
    public string name;
    public int leaderIndex;
    public int[] charaId = new int[2];
    public int[] mediumId = new int[2];
    
    public ProtocolUserDeckMulti()
    {
    }

}
