/*
 * Groups the prove-quest rewards by kind: ranking, score rank, high score per weekday, and the
 * high-score list for the previous Sunday. Every collection starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class QuestProveRewardPack
{
	//スコアランキング報酬データリスト(MIN -> MAXで並ぶ)
	public List<QuestProveReward> rankingRewardList		= new List<QuestProveReward>();

	//スコア報酬データリスト(MIN -> MAXで並ぶ)
	public List<QuestProveReward> scoreRankRewardList	= new List<QuestProveReward>();

	//コンボ報酬データリスト(曜日キーAndボーダースコアバリュー)
	public Dictionary<DayOfWeek, List<QuestProveReward>> highScoreRewardMap = new Dictionary<DayOfWeek, List<QuestProveReward>>();

	//過去の報酬データ、というか12時報酬受け取り時に要る
	public List<QuestProveReward> preSundayhighScoreRewardList	= new List<QuestProveReward>();

	public QuestProveRewardPack()
	{

	}

	public bool isEnableHighScoreReward
	{
		get
		{
			// False when the map is null or has no keys; a map whose keys hold empty lists still
			// counts as enabled.
			return (this.highScoreRewardMap != null && 0 < this.highScoreRewardMap.Count);
		}
	}
}
