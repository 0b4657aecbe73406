/*
 * Groups a deckId with its list of ProtocolQuestDropItem entries.
 */
using System.Collections.Generic;

public class ProtocolQuestWaveItem
{
    public int deckId;
    public List<ProtocolQuestDropItem> dropItemList;

    public ProtocolQuestWaveItem()
    {
    }
}
