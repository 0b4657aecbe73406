/*
 * Holds one character's growth state: level, experience, limit breaks, promotion flags, skill
 * levels, color unlocks, extra stats and accessory slots. An instance can be built empty, copied
 * from another instance with its arrays duplicated, or derived from dummy character master data.
 * The color methods read colorEnableBitFlag as one bit per color type. They turn a master color
 * list into a bitmask of open categories, which decides whether a category can be bought and what
 * summed status bonus applies.
 */
using System;
using LitJson;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserCharaData
{
    public static readonly int MAX_ACS_FRAME_NUM = 4;
    public static readonly int MAX_COLOR_CATEGORY = 3;
    public int charaId;
    public int level;
    public int exp;
    public int limitOverNum;
    public int promoteNum;
    public bool[] promoteItem;
    public int actionSkillLevel;
    public int autoAttackLevel;
    public int soulArtsLevel;

    /// <summary>
    /// HideInInspector only hides the field in the Unity inspector; it is still serialized, unlike
    /// the NonSerialized fields.
    /// </summary>
    [HideInInspector]
    public int colorType;

    [HideInInspector]
    public int colorEnableBitFlag;
    [NonSerialized]
    public int colorViewNum;

    [NonSerialized]
    public Int64 insertTimeTick;

    [NonSerialized]
    public int dummyCharaId;

    [HideInInspector]
    public int extraHpParam;
    [HideInInspector]
    public int extraPAtkParam;
    [HideInInspector]
    public int extraMAtkParam;
    [HideInInspector]
    public int extraPDefParam;
    [HideInInspector]
    public int extraMDefParam;

    /// <summary>
    /// Field initializers give four-slot arrays to instances built by the dummy and parameterless
    /// constructors; the copy constructor replaces them.
    /// </summary>
    [HideInInspector]
    public int[] equipAccessory = new int[MAX_ACS_FRAME_NUM];
    [HideInInspector]
    public int isAllExtra;

    [NonSerialized]
    public bool[] isAccessoryEquipSeal = new bool[MAX_ACS_FRAME_NUM];

    // copy-constructor
    public UserCharaData(UserCharaData inData)
    {
        // Scalar fields are copied one by one; dummyCharaId is not among them, so a copy keeps 0.
        this.charaId = inData.charaId;
        this.level = inData.level;
        this.exp = inData.exp;
        this.limitOverNum = inData.limitOverNum;
        this.promoteNum = inData.promoteNum;
        this.actionSkillLevel = inData.actionSkillLevel;
        this.autoAttackLevel = inData.autoAttackLevel;
        this.soulArtsLevel = inData.soulArtsLevel;
        this.colorType = inData.colorType;
        this.colorEnableBitFlag = inData.colorEnableBitFlag;
        this.insertTimeTick = inData.insertTimeTick;
        this.colorViewNum = inData.colorViewNum;
        // Each array is duplicated into a new one, and a null source array becomes an empty array,
        // so the copy neither shares nor holds null arrays.
        if (inData.promoteItem != null)
        {
            this.promoteItem = new bool[inData.promoteItem.Length];
            if (inData.promoteItem.Length > 0)
            {
                inData.promoteItem.CopyTo(this.promoteItem, 0);
            }
        }
        else
        {
            this.promoteItem = new bool[0];
        }

        if (inData.equipAccessory != null)
        {
            this.equipAccessory = new int[inData.equipAccessory.Length];
            if (inData.equipAccessory.Length > 0)
            {
                inData.equipAccessory.CopyTo(this.equipAccessory, 0);
            }
        }
        else
        {
            this.equipAccessory = new int[0];
        }

        if (inData.isAccessoryEquipSeal != null)
        {
            this.isAccessoryEquipSeal = new bool[inData.isAccessoryEquipSeal.Length];
            if (inData.isAccessoryEquipSeal.Length > 0)
            {
                inData.isAccessoryEquipSeal.CopyTo(this.isAccessoryEquipSeal, 0);
            }
        }
        else
        {
            this.isAccessoryEquipSeal = new bool[0];
        }

        this.extraHpParam = inData.extraHpParam;
        this.extraPAtkParam = inData.extraPAtkParam;
        this.extraMAtkParam = inData.extraMAtkParam;
        this.extraPDefParam = inData.extraPDefParam;
        this.extraMDefParam = inData.extraMDefParam;

        this.isAllExtra = inData.isAllExtra;
    }

    //ダミー来た時
    public UserCharaData(ProtocolMstDummyChara inData)
    {
        this.charaId = inData.charaId;
        this.level = inData.level;
        this.exp = 0;
        this.limitOverNum = inData.limitOverNum;
        this.promoteNum = inData.promoteNum;
        this.actionSkillLevel = 1;
        this.autoAttackLevel = 1;
        this.soulArtsLevel = 1;
        this.colorType = 0;
        this.colorEnableBitFlag = 0;
        this.colorViewNum = 0;
        this.insertTimeTick = 0;
        // promoteItem gets one flag per promoteId entry, true where the id is nonzero.
        this.promoteItem = new bool[inData.promoteId.Length];
        for (int i = 0; i < inData.promoteId.Length; i++)
        {
            this.promoteItem[i] = !(inData.promoteId[i] == 0);
        }

        this.dummyCharaId = inData.dummyCharaId;

        this.extraHpParam = 0;
        this.extraPAtkParam = 0;
        this.extraMAtkParam = 0;
        this.extraPDefParam = 0;
        this.extraMDefParam = 0;
        this.isAllExtra = 0;
    }
	public UserCharaData() {
		// promoteItem starts empty rather than null.
		this.promoteItem = new bool[0];
	}
    // カラーを保持しているか？
    public bool IsEnableColor(int colorType)
    {
        // Example: colorEnableBitFlag 5 (binary 101) enables color types 0 and 2 but not 1.
        return (this.colorEnableBitFlag & (1 << colorType)) != 0;
    }

    // カラーリングデータより、オープンしているカテゴリのフラグを返す
    private int GetOpenCategory(List<MstCharaColor> list)
    {
        // Each owned color sets the bit of its category. Flag 5 with entries (type 0, category 1)
        // and (type 2, category 2) gives 6 (binary 110), and a null list gives 0.
        int openCategory = 0;

        if (list == null) return openCategory;

        foreach (var data in list)
        {
            if (IsEnableColor(data.colorType))
            {
                openCategory |= 1 << data.category;
            }
        }

        return openCategory;
    }

    // 指定のカテゴリが存在するかどうか
    private bool isExistCategory(List<MstCharaColor> list, int category)
    {
        if (list == null) return false;

        var res = list.Find((csv) => { return (csv.category == category); });

        if (res == null) return false;
        else return true;
    }

    // 指定のカテゴリが買う事ができるかどうか
    public bool IsBuyable(List<MstCharaColor> list, int category)
    {
        // With a null list no category is open or present, so every category from 1 up is buyable.
        int openCategory = GetOpenCategory(list);

        // 0以下のカテゴリはない
        if (category <= 0) return false;

        // 1カテゴリめは必ず買える
        if (category == 1) return true;

        // The category is buyable when the one just below it is open.
        if (!((openCategory & (1 << (category - 1))) == 0))
        {
            return true;
        }

        // Otherwise it is buyable only if no lower category from 1 upward exists in the list. For
        // example, category 3 with category 2 closed is not buyable when the list contains
        // category 1 or 2.
        bool isFind = false;
        for (int i = 1; i < category; i++)
        {
            if (!isExistCategory(list, i)) continue;

            isFind = true;
            break;
        }

        return !isFind;
    }
    // オープンしているカテゴリによるステータスを返す
    public int GetColorStatus(List<MstCharaColor> list)
    {
        var csv = CloneMstManager.GetInstance().GetMstCharaColorCategory();

        // Missing category master data or a missing statusUp array yields no bonus.
        if (csv == null) return 0;
        if (csv.statusUp == null) return 0;

        int openCategory = GetOpenCategory(list);
        int paramTotal = 0;

        // statusUp[i] belongs to category i + 1, so bit 0 is never counted. For example,
        // categories 1 and 3 open (mask 10) with statusUp {5, 10, 20} give 25.
        for (int i = 0; i < csv.statusUp.Length; i++)
        {
            if ((openCategory & (1 << (i + 1))) != 0)
                paramTotal += csv.statusUp[i];
        }

        return paramTotal;
    }
}
