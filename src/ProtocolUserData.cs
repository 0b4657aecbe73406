/*
 * Bundles a user's info, common items, status and custom chat lists as received.
 */
using System.Collections.Generic;

public class ProtocolUserData
{
    public ProtocolUserInfo info;

    public List<ProtocolItemData> commonItemList;

    public ProtocolUserStatus status;

    public ProtocolUserCustomChat chatData;

    public ProtocolUserData()
    {
    }
}
