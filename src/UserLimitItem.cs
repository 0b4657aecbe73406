/*
 * Client form of a time-limited item; it turns the wire record's limit time into a DateTime and
 * its 1/0 flag into a bool, where any non-zero value counts as true.
 */
using System;

public class UserLimitItem
{
    public int itemId;
    public int num;
    public DateTime limitTime;
    public bool enable;

    public UserLimitItem(ProtocolUserLimitItem item)
    {
        itemId = item.itemId;
        limitTime = new DateTime(ProjectUtil.ConvertTimeToTicks(item.limitTime));
        num = item.num;
        enable = item.enable != 0 ? true : false;
    }
}
