/*
 * Carries one level row for a character, including item id and count arrays, and converts it into
 * a MediumLevel through cnv. cnv copies the scalar fields and turns the arrays into an ItemData
 * list.
 */
using System.Collections.Generic;

public class ProtocolMediumLevel
{
    public int charaId;
    public int level;
    public long exp;
    public int[] itemId;
    public int[] num;
    public int skillLevel;
    public int questId;
    public string questStr;

    public ProtocolMediumLevel()
    {
		questStr = string.Empty;
    }

    public MediumLevel cnv()
    {
        MediumLevel ret = new MediumLevel();
        ret.charaId = charaId;
        ret.level = level;
        ret.exp = exp;
        
        ret.itemList = new List<ItemData>();
        // itemId and num are read at the same index, so both must be non-null and num must be at
        // least as long as itemId.
        for (int i = 0; i < itemId.Length; i++)
        {
            // Slots holding ITEM_ID_INVALID or a count of zero or less are dropped. For example,
            // itemId {5, invalid, 7} with num {2, 1, 0} yields one item: id 5 with a count of 2.
            if (itemId[i] == ItemData.ITEM_ID_INVALID)
            {
                continue;
            }
            if (num[i] <= 0)
            {
                continue;
            }
            var item = new ItemData(itemId[i], num[i]);
            ret.itemList.Add(item);
        }
        
        ret.skillLevel = skillLevel;
        ret.questStr = questStr;
        ret.questId = questId;

        return ret;
    }
}
