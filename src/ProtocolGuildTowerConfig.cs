using System.Collections.Generic;
using LitJson;


/// <summary> ギルドタワー開催設定 </summary>
public class ProtocolGuildTowerConfig
{
	/// <summary> ギルドタワーID </summary>
	public int towerId;
	/// <summary> レアランクごとの出撃消費貢献ポイント数 </summary>
	public List<int> rareCost;
	/// <summary> サブマスター戦掃討に必要な貢献ポイント数 </summary>
	public int subHelperCost;
	/// <summary> 獲得可能な報酬一覧 </summary>
	public List<ProtocolGuildTowerPointReward> rewardList;
	/// <summary> 挑戦回数ごとの報酬ボーナー倍率 </summary>
	public List<ProtocolGuildTowerClearBonus> clearBonusList;
	/// <summary> ギルドタワー開始時間(GS2MasterDataに現状無いのでこちらに入れておきます) </summary>
	public long startTime;
	/// <summary> ギルドタワー終了時間(GS2MasterDataに現状無いのでこちらに入れておきます) </summary>
	public long endTime;
}

/// <summary> ギルドタワー報酬情報 </summary>
public class ProtocolGuildTowerPointReward
{
	/// <summary> 報酬グループID </summary>
	public int groupId;
	/// <summary> グループ合計レアランク </summary>
	public int totalHierarchy;
	/// <summary> アイテムIDリスト </summary>
	public int[] itemId;
	/// <summary> アイテム個数リスト </summary>
	public int[] itemNum;
}

/// <summary> ギルドタワー報酬ボーナス情報 獲得済みの挑戦回数を帯域に割り当てる為の最小値となる挑戦回数 </summary>
public class ProtocolGuildTowerClearBonus
{
	/// <summary> ギルドタワー報酬倍率グループID </summary>
	public int groupId;
	/// <summary> グループ指定挑戦数</summary>
	public int clearNum;
	/// <summary> 報酬倍率 </summary>
	public int bonusRatio;
}
