/*
 * Holds one attendance reward master row: a low and a high rank bound and the items given.
 */
using UnityEngine;
using System.Collections.Generic;


// --- ギルド出席報酬関係 ---

public class MstGuildAttendReward {

  public int rankLow;

  public int rankHigh;

  public List<ItemData> itemList = new List<ItemData>();

  public MstGuildAttendReward() {
  }

}
