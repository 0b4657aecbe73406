/*
 * Equip-slot stamp whose id reads and writes the manager's EquipList entry at this item's index.
 */
using UnityEngine;

//*********************************************************
// 装備チャットスタンプ.
//*********************************************************
public class MenuChatEquipStamp : MenuChatStampItem {
    public override int StampId {
        get {
            return mManager.EquipList[mIndex];
        }
        set {
            mManager.EquipList[mIndex] = value;
        }
    }
}
