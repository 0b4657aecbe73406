/*
 * Builds the battle setup lists from edited team entries: two fixed teams, one formation per enemy
 * entry plus a single merged formation for friends, and one CharBattleCharData per accepted
 * character slot with its start position. Initialize fills teamDataList first, because creating a
 * formation resolves its team id through getTeamIdByType. For each entry it then picks or creates
 * a formation, applies PVP medium data when the game type is PVP, and walks the character slots,
 * choosing tactical form, parameter coefficient, roles and coordinates by game type and team.
 * Characters and positions are appended in step, so a formation's positionList count equals the
 * characters placed in it.
 */
using System;
using System.Collections.Generic;

public class CharBattleDatas
{
	/// <summary>
	/// After Initialize this always holds two entries: index 0 is the friend team with id 0, index
	/// 1 the enemy team with id 1.
	/// </summary>
	public List<CharBattleTeamData> teamDataList;
	public List<CharBattleFormationData> formationDataList;
	public List<CharBattleCharData> charDataList;
	/// <summary>
	/// Cached ids of the two teams, set to 0 and 1 by Initialize.
	/// </summary>
	public int friendTeamId;
	public int enemyTeamId;

	/// <summary>
	/// Tactical form index and level applied to friend characters outside PVP and co-op.
	/// </summary>
	public class TacticalFormInfo
	{
		public int index;
		public int level;
	}

	/// <summary>
	/// Per-side PVP settings; the 1P instance applies to friend entries and the 2P instance to
	/// enemy entries.
	/// </summary>
	public class PvpInfo
	{
		public int saCharIndex;					// ソウルアーツを発動するキャラクターのインデックス
		public FormationController.PvpAutoSoulArtsCond saCondHero;
		public FormationController.PvpAutoSoulArtsCond saCondMedium;
	}

	/// <summary>
	/// Friend entries after the first reuse the first formation created. inTacticalForm and the PVP
	/// infos may be null and are then skipped.
	/// </summary>
	public void Initialize(List<CharBattleEditDatas> inEditCharList, GameManager.GAME_TYPE inGameType, TacticalFormInfo inTacticalForm, 
		int inMultiRndSeed, CharBattleCharData.ParamCoef inFriendCoef, CharBattleCharData.ParamCoef inEnemyCoef,
		PvpInfo inPvpInfo1P, PvpInfo inPvpInfo2P)
	{
		teamDataList = new List<CharBattleTeamData>();
		CharBattleTeamData anTeamForPlayer = new CharBattleTeamData();
		anTeamForPlayer.id = 0;
		friendTeamId = anTeamForPlayer.id;
		anTeamForPlayer.teamType = TeamController.TEAM_TYPE.FRIEND;
		CharBattleTeamData anTeamForEnemy = new CharBattleTeamData();
		anTeamForEnemy.id = 1;
		enemyTeamId = anTeamForEnemy.id;
		anTeamForEnemy.teamType = TeamController.TEAM_TYPE.ENEMY;
		// Stores copies, so later changes to the local team objects do not reach the list.
		teamDataList.Add(new CharBattleTeamData(anTeamForPlayer));
		teamDataList.Add(new CharBattleTeamData(anTeamForEnemy));

		// チームごとにポジションが違うので、ローカルで保持しておく
		float posOffsetFriendX = SceneCharBattle.BattleParam.posOffsetFriendX;
		float posOffsetFriendZ = SceneCharBattle.BattleParam.posOffsetFriendZ;
		float posOffsetEnemyZ = SceneCharBattle.BattleParam.posOffsetEnemyZ;
		// Co-op and raid battles use their own horizontal spacing for friends; the Z offsets are
		// the same in all modes.
		if (inGameType == GameManager.GAME_TYPE.MULTI_COOP) {
			posOffsetFriendX = SceneCharBattle.BattleParam.posOffsetFriendXCoop;
		}
		else if (GameTypeExt.IsRaidType(inGameType)) {
			posOffsetFriendX = SceneCharBattle.BattleParam.posOffsetFriendXRaid;
		}

		formationDataList = new List<CharBattleFormationData>();
		charDataList = new List<CharBattleCharData>();
		Random multiRnd = null;
		// Only co-op gets a seeded generator; System.Random gives the same sequence for the same
		// seed, so characters receive the same per-character seeds in the same order. Other modes
		// leave randomSeed untouched.
		if (inGameType == GameManager.GAME_TYPE.MULTI_COOP) {
			multiRnd = new Random(inMultiRndSeed);
		}

		for (int i = 0; i < inEditCharList.Count; i++) {
			CharBattleFormationData formationData;
			// 味方チームは編成を1つにまとめる
			if (inEditCharList[i].TeamType == TeamController.TEAM_TYPE.FRIEND && formationDataList.Count > 0) {
				// Reuses the first formation in the list, whichever team created it, so friend
				// characters from several entries share one positionList and one character cap.
				formationData = formationDataList[0];
			} else {
				formationData = new CharBattleFormationData();
				// Formation ids equal their index in formationDataList.
				formationData.id = formationDataList.Count;
				formationData.teamId = getTeamIdByType(inEditCharList[i].TeamType);
				formationData.bgmDataName = inEditCharList[i].BgmDataName;
				formationData.bossAuthName = inEditCharList[i].BossAuthName;
				// Default gauge from the shared city parameters; PVP replaces it below with the
				// entry's own value.
				formationData.addSoulArtsGauge = DataManager.mCityParam.addSoulArtsGauge;
				formationDataList.Add(formationData);
			}

			if (inGameType == GameManager.GAME_TYPE.PVP) {
				// PVPはデータをここで組む
				if (inEditCharList[i].pvpMedium != null) {
					PvpMediumData medium = ItemUtil.GetItemModel(inEditCharList[i].pvpMedium.charaId) as PvpMediumData;
					if (medium != null) {
						// Skipped entirely when the medium item cannot be resolved, leaving the
						// PVP fields of the formation null.
						formationData.pvpMediumSoulArts = new PvpMediumData.PvpSoulArts(medium.pvpSoulArts, medium.id, medium.charName, inEditCharList[i].pvpMedium.soulArtsLevel);

						formationData.pvpMediumAbilityList = new List<PvpMediumData.PvpAbility>();
						// Abilities whose item lookup fails are left out, so the list can be
						// shorter than abilityList.
						for (int j = 0; j < inEditCharList[i].pvpMedium.abilityList.Length; j++) {
							ItemPvpAbility ability = ItemUtil.GetItemModel(inEditCharList[i].pvpMedium.abilityList[j].id) as ItemPvpAbility;
							if (ability != null) {
								formationData.pvpMediumAbilityList.Add(new PvpMediumData.PvpAbility(ability.ability, inEditCharList[i].pvpMedium.abilityList[j].level));
							}
						}

						PvpInfo pvpInfo = inEditCharList[i].TeamType == TeamController.TEAM_TYPE.FRIEND ? inPvpInfo1P : inPvpInfo2P;
						if (pvpInfo != null) {
							formationData.pvpSoulArtsCondHero = pvpInfo.saCondHero;
							formationData.pvpSoulArtsCondMedium = pvpInfo.saCondMedium;
						}
					}
				}

				// Runs for every PVP entry, also when a friend entry reused an existing formation.
				formationData.addSoulArtsGauge = inEditCharList[i].CityParam.addSoulArtsGauge;
			}

			// Logs and skips an entry whose list is null.
			if (inEditCharList[i].charDataList == null) {
				UnityEngine.Debug.LogError(string.Format("侵攻戦用ダミーデータオブジェクトが見つかりません(CharBattleDatas.cs)"));
				continue;
			}
			for (int j = 0; j < inEditCharList[i].charDataList.Count; j++) {
				// The cap applies to friend entries and to every PVP entry: 5 per formation in
				// PVP, 6 otherwise. It counts positionList, so for merged friends it spans
				// entries; e.g. two co-op friend entries of 4 slots each place 4 from the first
				// and then 2 from the second before breaking.
				if (inEditCharList[i].TeamType == TeamController.TEAM_TYPE.FRIEND || inGameType == GameManager.GAME_TYPE.PVP) {
					int maxCharNum = 6;
					if (inGameType == GameManager.GAME_TYPE.MULTI_COOP) {
						maxCharNum = 6;
					}
					else if (inGameType == GameManager.GAME_TYPE.PVP) {
						maxCharNum = 5;
					}
					if (formationData.positionList.Count >= maxCharNum) {
						break;
					}
				}

				UserCharaData charData = inEditCharList[i].charDataList[j];
				// Empty slots are skipped but still advance j, so leader, friend and soul-arts
				// indices stay tied to slot numbers, and in modes using (j - 2) spacing an empty
				// slot leaves a gap in the row.
				if (charData.charaId == CharBaseData.CHAR_ID_INVALID) {
					continue;
				}
				CharBaseData charBaseData = ItemUtil.GetItemModel(charData.charaId) as CharBaseData;

				TacticalForm tacticalForm = null;
				CharBattleCharData.ParamCoef paramCoef = null;
				// Because the PVP branch ends the chain, PVP characters of both sides get no
				// coefficient, co-op friends get neither tactical form nor coefficient, and
				// enemies outside PVP get inEnemyCoef.
				if (inGameType == GameManager.GAME_TYPE.PVP) {
					if (inEditCharList[i].pvpMedium != null) {
						// PVP tactical form comes from the medium's index with the level fixed at
						// 1.
						tacticalForm = new TacticalForm(inEditCharList[i].pvpMedium.tacticalFormIndex, j, 1);
					}
				}
				else if (inGameType != GameManager.GAME_TYPE.MULTI_COOP && inEditCharList[i].TeamType == TeamController.TEAM_TYPE.FRIEND) {
					if(inTacticalForm != null) {
						tacticalForm = new TacticalForm(inTacticalForm.index, j, inTacticalForm.level);
					}
					// Friend coefficients apply only in tower, raid and challenge battles.
					if (inGameType == GameManager.GAME_TYPE.TOWER || GameTypeExt.IsRaidType(inGameType) || inGameType == GameManager.GAME_TYPE.CHALLENGE) {
						paramCoef = inFriendCoef;
					}
				}
				else if (inEditCharList[i].TeamType == TeamController.TEAM_TYPE.ENEMY) {
					paramCoef = inEnemyCoef;
				}

				CharBattleCharData charBattleData = new CharBattleCharData(charBaseData, charData, inEditCharList[i].CityParam, tacticalForm, charBaseData.partsData, inGameType, paramCoef);

				charBattleData.playerType = inEditCharList[i].PlayerType;
				charBattleData.formationId = formationData.id;
				charBattleData.matchingIndex = inEditCharList[i].MatchingIndex;
				if (multiRnd != null) {
					charBattleData.randomSeed = multiRnd.Next();
				}
				// Every character starts with no drop item.
				charBattleData.dropItem = ItemData.ITEM_ID_INVALID;
				// Roles are bit flags OR-ed together, so one slot can be both leader and friend.
				if (j == inEditCharList[i].leader) {
					charBattleData.role |= CharController.ROLE.LEADER;
				}
				if (j == inEditCharList[i].friend) {
					charBattleData.role |= CharController.ROLE.FRIEND;
				}
				if (inGameType == GameManager.GAME_TYPE.PVP) {
					PvpInfo pvpInfo = inEditCharList[i].TeamType == TeamController.TEAM_TYPE.FRIEND ? inPvpInfo1P : inPvpInfo2P;
					if (pvpInfo != null && j == pvpInfo.saCharIndex) {
						charBattleData.role |= CharController.ROLE.PVPSA;
					}
				}
				if (inGameType == GameManager.GAME_TYPE.MULTI_COOP && inEditCharList[i].TeamType == TeamController.TEAM_TYPE.FRIEND) {
					charBattleData.matchingClass = inEditCharList[i].matchingClass;
					// メダルからセットの値を取り出す
					for (int index = 0; index < inEditCharList[i].mediumList.Count; index++) {
						MediumData mediumData = ItemUtil.GetItemModel(inEditCharList[i].mediumList[index].charaId) as MediumData;
						if (mediumData != null) {
							// matchingClass indexes each medium's class skill table; when it is
							// past the end, an empty skill carrying the medium id and level is
							// added instead, so classSkillList gets one entry per resolvable
							// medium.
							if ((int)charBattleData.matchingClass < mediumData.classSkillList.Length) {
								charBattleData.classSkillList.Add(new MediumData.ClassSkillData(mediumData.classSkillList[(int)charBattleData.matchingClass], inEditCharList[i].mediumList[index].charaId, inEditCharList[i].mediumList[index].skillLevel));
							}
							else {
								charBattleData.classSkillList.Add(new MediumData.ClassSkillData(new MediumData.ClassSkillData(), inEditCharList[i].mediumList[index].charaId, inEditCharList[i].mediumList[index].skillLevel));
							}
						}
					}
					charBattleData.matchingPos = inEditCharList[i].MatchingPos;
				}
				charDataList.Add(charBattleData);
				// キャラの初期座標の設定
				UnityEngine.Vector3 pos = UnityEngine.Vector3.zero;
				if (inEditCharList[i].TeamType == TeamController.TEAM_TYPE.FRIEND) {
					// Friend front-row characters move forward by posOffsetFriendZ; other rows
					// stay at z 0.
					if (charBattleData.position == CharController.POSITION.FRONT) {
						pos.z = posOffsetFriendZ;
					}

					if(inGameType == GameManager.GAME_TYPE.MULTI_COOP || GameTypeExt.IsRaidType(inGameType)) {
						// Uses the count already placed in the merged formation, so six characters
						// sit from -2.5 to 2.5 times the spacing around x 0; e.g. the third
						// character (count 2) lands at -0.5 × posOffsetFriendX.
						pos.x = (formationData.positionList.Count - 2.5f) * posOffsetFriendX;
					}
					else {
						// Slots 0 to 4 sit at -2 to 2 times the spacing; slot 5 and above are
						// flagged RESERVER.
						pos.x = (j - 2) * posOffsetFriendX;
						if (j >= 5) {
							charBattleData.role |= CharController.ROLE.RESERVER;
						}
					}
				}
				else if (inGameType == GameManager.GAME_TYPE.PVP) {
					// PVP enemies reuse the friend offsets: non-front rows move to
					// -posOffsetFriendZ and x follows the same (j - 2) layout.
					if (charBattleData.position != CharController.POSITION.FRONT) {
						pos.z = -posOffsetFriendZ;
					}
					pos.x = (j - 2) * posOffsetFriendX;
					if (j >= 5) {
						charBattleData.role |= CharController.ROLE.RESERVER;
					}
				}
				else {
					// Other enemies take x from formationPosX when the entry has a value for that
					// slot, else 0; middle rows sit one posOffsetEnemyZ back and back rows two.
					if (j < inEditCharList[i].formationPosX.Count) {
						pos.x = inEditCharList[i].formationPosX[j];
					}
					if (charBattleData.position == CharController.POSITION.MIDDLE) {
						pos.z = -posOffsetEnemyZ;
					}
					else if (charBattleData.position == CharController.POSITION.BACK) {
						pos.z = (-posOffsetEnemyZ) * 2;
					}
					// Appear conditions are appended only when present, so they line up with
					// positionList only while every placed slot has one.
					if (j < inEditCharList[i].appearCondition.Count) {
						formationData.appearCondition.Add(inEditCharList[i].appearCondition[j]);
					}
				}
				// Appended last, so the cap check and the co-op x formula above count only
				// characters already placed.
				formationData.positionList.Add(pos);
			}
		}
	}

	/// <summary>
	/// Linear search over teamDataList returning the first matching team's id, or -1 when none
	/// matches or the list is empty.
	/// </summary>
	public int getTeamIdByType(TeamController.TEAM_TYPE inType)
	{
		int id = -1;

		foreach(CharBattleTeamData teamData in teamDataList)
		{
			if(teamData.teamType == inType)
			{
				id = teamData.id;
				break;
			}
		}

		return id;
	}
}
