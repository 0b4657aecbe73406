/*
 * Wire data for one PvP card and its list of abilities, each ability holding an ID, a level and
 * experience; the gacha and medium-command replies return lists of these records.
 */
using System.Collections.Generic;

public class ProtocolUserPvpCardData
{
    public long daId;                               // uid
    public int mdId;                                // mid
    public int crId;                                // cid
    public int saLv;                                // Lv
    public int lf;

    public List<ProtocolAbilityData> abLst;         // abl

    public long isTi;                               // tid
    public int sta;                                 // sta

    #region インナークラス
    public class ProtocolAbilityData
    {
        public int id;  // id
        public int lv;  // lv
        public int exp; // exp
    }
    #endregion
}
