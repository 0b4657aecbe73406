/*
 * Reply of the single-deck save: the saved decks, the main index and a tower flag.
 */
using System.Collections.Generic;

// projectspecific
// レスポンスパラメータ
public class UserDeckSingleEndResponse : ResponseData
{
    public List<ProtocolUserDeck> userDeckList;
    public int mainDeckIndex;
    public bool isTower;
}
