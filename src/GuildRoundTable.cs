/*
 * Wraps a guild round-table entry from the server: its completed board rows and the master row
 * fetched by its id. From the master row it derives hero conditions, each a character id, a level
 * and a promote count. Each condition is read from three parallel master arrays, stopping at the
 * first zero character id. The start and end times convert master time values into DateTime.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class GuildRoundTable {
	
	// 円卓盤面用ID
	public int id;
	
	// 達成済みの盤面
	public List<List<string>> tableComplete;
	
	// 最大盤面サイズ
	public int tableSize {
		get {
			// The board size is the number of completed rows received from the server.
			return tableComplete.Count;
		}
	}

	public MstGuildRoundTable mstGuildRoundTable;
	
	// 上限キャラ認定条件リスト
	public List<HeroCondition> heroConditionList = new List<HeroCondition>();
	
	public GuildRoundTable(ProtocolGuildRoundTable serverData) {
		this.id = serverData.id;
		this.tableComplete = serverData.tableComplete;
		this.mstGuildRoundTable = CloneMstManager.GetInstance().GetMstGuildRoundTableById(this.id);
		this.heroConditionList = new List<HeroCondition>();
		if (this.mstGuildRoundTable != null) {
			// setHero[i] pairs with setHeroLv[i] and setHeroProm[i]. A zero character id ends the
			// list, so setHero {12, 7, 0, 5} yields two conditions and the 5 is ignored.
			for (int i = 0; i < this.mstGuildRoundTable.setHero.Count; i++) {
				if (this.mstGuildRoundTable.setHero[i] == 0) {
					break;
				}
				var heroCondition = new HeroCondition(
					                   this.mstGuildRoundTable.setHero[i],
					                   this.mstGuildRoundTable.setHeroLv[i],
					                   this.mstGuildRoundTable.setHeroProm[i]);
				this.heroConditionList.Add(heroCondition);
			}
		}
		else {
			// When the master row is missing, the condition list stays empty and only an error is
			// logged. The date methods and getHeroConditionList still read mstGuildRoundTable.
			Debug.LogError("Error : 円卓支援データが無いです");
		}
	}
	
	public DateTime getStartDateTime() {
		return new DateTime(ProjectUtil.ConvertTimeToTicks(mstGuildRoundTable.startTime));
	}
	
	public DateTime getEndDateTime() {
		return new DateTime(ProjectUtil.ConvertTimeToTicks(mstGuildRoundTable.endTime));
	}
	
	public List<HeroCondition> getHeroConditionList() {
		List<HeroCondition> rc = new List<HeroCondition>();
		// Builds a new list from master data on every call, the same way the constructor does.
		// Changes made to heroConditionList are not reflected here.
		for (int i = 0; i < this.mstGuildRoundTable.setHero.Count; i++) {
			if (this.mstGuildRoundTable.setHero[i] == 0) {
				break;
			}
			var heroCondition = new HeroCondition(
				this.mstGuildRoundTable.setHero[i],
				this.mstGuildRoundTable.setHeroLv[i],
				this.mstGuildRoundTable.setHeroProm[i]);
			rc.Add(heroCondition);
		}
		return rc;
	}

	public class HeroCondition {
		
		public int charaId;
		public int level;
		public int promoteNum;
		
		public HeroCondition(int c, int l, int p) {
			this.charaId = c;
			this.level = l;
			this.promoteNum = p;
		}
	}
}
