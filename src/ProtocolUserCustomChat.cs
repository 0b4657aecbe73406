/*
 * Holds two lists of chat ids, one equipped and one stocked.
 */
using System.Collections.Generic;

public class ProtocolUserCustomChat
{
    public List<int> equipChatList;
    public List<int> stockChatList;

    public ProtocolUserCustomChat()
    {
    }
}
