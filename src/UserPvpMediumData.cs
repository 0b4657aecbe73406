/*
 * Holds one owned PVP card: its character and crypt ids, the tactical form index derived from
 * both, soul arts level, abilities and server bookkeeping. It is built from a server record,
 * copied from another instance, or left empty. Master data is looked up on demand by charaId and
 * cryptId, and the form index is the crypt's choice for the character's rarity.
 */
using UnityEngine;

[System.Serializable]
public class UserPvpMediumData{

    public static readonly int MAX_ABILITY = 3;

    //魂神魂アビリティデータ
    [System.Serializable]
    public struct AbilityData
    {
        public int id;
        public int level;
        public int exp;

        public AbilityData( int id, int level, int exp )
        {
            this.id = id;
            this.level = level;
            this.exp = exp;
        }
    }

    public int charaId;
    public int cryptId;
    /// <summary>
    /// Set only by the server constructor, DeepCopy and setTacticalFormIndex; the public property
    /// is read-only.
    /// </summary>
    private int mTacticalFormIndex;
    public int soulArtsLevel;
    public AbilityData[] abilityList;
    [HideInInspector]
    public long dbid;
    [HideInInspector]
    public bool lockFlag;
    [HideInInspector]
    public long insertTimeByTick;

    public int tacticalFormIndex
    {
        get { return mTacticalFormIndex; }
    }

    public UserPvpMediumData(UserPvpMediumData inData)
    {
        DeepCopy(inData);
    }

    /// <summary>
    /// Both master lookups must succeed to set the form index; otherwise an error is logged and the
    /// index stays 0.
    /// </summary>
    public UserPvpMediumData(ProtocolUserPvpCardData serverData)
    {
        charaId = serverData.mdId;
        cryptId = serverData.crId;

        PvpMediumData pvpMediumData = GetPvpMediumData();
        PvpCryptData pvpCryptData = GetPvpCryptData();
        if (pvpMediumData != null && pvpCryptData != null)
        {
            mTacticalFormIndex = pvpCryptData.GetTacticalFormIndexByRarelity(pvpMediumData.rarelity);
        }
        else
        {
            Debug.LogError("Error :陣形解決が失敗。PVP巫女 or PVP幻獣 の設定がおかしい : mdid = "
                + serverData.mdId + " : crId = " + serverData.crId
            );
        }

        soulArtsLevel = serverData.saLv;

        abilityList = new AbilityData[serverData.abLst.Count];
        for (int i = 0; i < serverData.abLst.Count; i++)
        {
            abilityList[i] = new AbilityData(
                serverData.abLst[i].id,
                serverData.abLst[i].lv,
                serverData.abLst[i].exp
            );
        }

        dbid = serverData.daId;
        // Only an lf of 1 counts as locked; any other value means unlocked.
        lockFlag = serverData.lf == 1;
        insertTimeByTick = ProjectUtil.ConvertTimeToTicks(serverData.isTi);
    }

    public UserPvpMediumData() { }

    public PvpMediumData GetPvpMediumData()
    {
        return ItemUtil.GetItemModel(charaId) as PvpMediumData;
    }

    public PvpCryptData GetPvpCryptData()
    {
        return PvpCryptData.GetPvpCryptData(cryptId);
    }

    /// <summary>
    /// The ability array is rebuilt, and since AbilityData is a struct each entry is copied by
    /// value, so edits to the copy leave the source alone; a null source list yields an empty
    /// array.
    /// </summary>
    public void DeepCopy(UserPvpMediumData inData)
    {
        charaId = inData.charaId;
        cryptId = inData.cryptId;
        mTacticalFormIndex = inData.mTacticalFormIndex;
        soulArtsLevel = inData.soulArtsLevel;
        if (inData.abilityList != null)
        {
            abilityList = new AbilityData[inData.abilityList.Length];
            if (inData.abilityList.Length > 0)
            {
                inData.abilityList.CopyTo(abilityList, 0);
            }
        }
        else
        {
            this.abilityList = new AbilityData[0];
        }
        dbid = inData.dbid;
        lockFlag = inData.lockFlag;
        insertTimeByTick = inData.insertTimeByTick;
    }

    /// <summary>
    /// Recomputes the form index after the ids change; if a lookup fails, the old value stays and
    /// nothing is logged.
    /// </summary>
    public void setTacticalFormIndex() {
        
        PvpMediumData pvpMediumData = GetPvpMediumData();
        PvpCryptData pvpCryptData = GetPvpCryptData();
        if (pvpMediumData != null && pvpCryptData != null)
        {
            mTacticalFormIndex = pvpCryptData.GetTacticalFormIndexByRarelity(pvpMediumData.rarelity);
        }

      
    }

}
