/*
 * Groups a chapter id with the ProtocolUserDungeon records for that chapter.
 */
using System.Collections.Generic;

public class ProtocolUserDungeonPack
{
    public int chapterId;                                               // 章ID
    public List<ProtocolUserDungeon> dataList;                          // 挑戦するダンジョンデータ

    public ProtocolUserDungeonPack()
    {
    }
}
