using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fields set only for the player's own guild; other guilds leave mineInfo unset.
/// </summary>
public class GuildBaseDataMine {

	// 外部参照あり ここから---------------

	// ギルド情報文章
	public string guildInformation = string.Empty;

	// 円卓期間
	public GuildRoundTable guildRoundTable;

	// ギルドマスター交代要求フラグ
	public bool isDispMasterChangeInfo;

	// ギルドマスター交代期間かどうか
	public bool enableMasterChange;

  // ギルド活動バッジ（新規クエストクリア）
  public bool guildMissionBadgeByNewClear;

  // ギルド活動バッジ（新規解放）
  public bool guildMissionBadgeByOpen;

	// 外部参照あり ここまで---------------

	public GuildBaseDataMine() {
	}

}

/// <summary>
/// staticList is shared with the master map, not copied per facility.
/// </summary>
public class GuildFacilityData {

  // 施設ID
  public GuildFacilityId id;

  // 現在の施設レベル
  public int level;

  // 現在の経験値
  public int exp;

  // 施設静的データ
  public List<MstGuildFacility> staticList;

}
