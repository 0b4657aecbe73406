/*
 * Implements an enemy character on top of the base character, adding boss HP shared across waves,
 * forced death in multiplayer, treasure-box rewards and the prove-mode phase change. Initialize
 * runs the base setup first; then, for boss types in raid or challenge games, it takes max and
 * current HP from quest data or seeds that data with its own values, and restores saved part HP by
 * index. CheckDeath, UnitForDeath and UnitDead add their checks around the base versions.
 * ReflectHp catches the first lethal HP value in prove games and starts the next phase instead of
 * letting the enemy die.
 */
using UnityEngine;
 
public class EnemyController : CharController {
	/// <summary>
	/// Item id shown as a treasure box on death; ItemData.ITEM_ID_INVALID means no drop.
	/// </summary>
	int dropItem;

	/// <summary>
	/// True when this boss reads and writes shared quest HP; CheckDeath then allows death only in
	/// battle state.
	/// </summary>
	bool takeOverBossHp;
	
	// 初期化
	override public void Initialize(
		CharBattleCharData inData, FormationController inBelongFormation, GameManager inGameManager, CharManager inCharManager, BulletManager inBulletManager, TimeStopManager inTimeStopManager, 
		SkillManager inSkillManager, DeathTimeStopManager inDeathTimeStopManager, CharBattleGUIManager inCharBattleGUIManager, CameraManager inCameraManager, StageManager inStageManager)
	{
		base.Initialize(inData, inBelongFormation, inGameManager, inCharManager, inBulletManager, inTimeStopManager, inSkillManager, inDeathTimeStopManager, inCharBattleGUIManager, inCameraManager, inStageManager);
		dropItem = inData.dropItem;
		takeOverBossHp = false;

		// ボス属性でレイド/チャレンジの場合、勝敗判定をマルチウェーブに依存するため、HPをマルチウェーブ間で共有する
		if (CharType.IsBossType()) {
			if (inGameManager.GameType.IsRaidType() || inGameManager.GameType == GameManager.GAME_TYPE.CHALLENGE) {
				// The first wave stores its max and current HP in quest data, and later waves
				// adopt the stored values.
				if (inGameManager.QuestData.bossMaxHp > 0) {
					Mhp = inGameManager.QuestData.bossMaxHp;
				} else {
					inGameManager.QuestData.bossMaxHp = Mhp;
				}

				if (inGameManager.QuestData.bossNowHp >= 0) {
					// A negative saved HP means nothing is stored yet; otherwise it is capped at
					// max HP, e.g. a saved 12000 with Mhp 10000 gives 10000.
					int bossHp = Mathf.Min(inGameManager.QuestData.bossNowHp, Mhp);
					EstimateHp = bossHp;
					Hp = bossHp;
				} else {
					inGameManager.QuestData.bossNowHp = Hp;
				}

				takeOverBossHp = true;
			}

			// パーツHP引き継ぎ設定
			if (inGameManager.QuestData.bossPartsHp.Length > 0) {
				// Parts beyond the saved array keep their HP, and saved values are clamped to 0
				// through that part's max HP.
				for (int i = 0; i < PartsList.Count; ++i) {
					if (i >= inGameManager.QuestData.bossPartsHp.Length) {
						break;
					}

					UnitBase parts = PartsList[i];
					int partsHp = Mathf.Clamp(inGameManager.QuestData.bossPartsHp[i], 0, parts.Mhp);
					parts.EstimateHp = partsHp;
					parts.Hp = partsHp;
				}
			}
		}
	}
	
	// 死亡判定（判定時に死亡状態になる場合はtrue）
	protected override bool CheckDeath() {
		if (takeOverBossHp && BelongFormation.FormState != FormationController.FORMATION_STATE.BATTLE) {
			return false;
		}

		// ここでHpがゼロになる場合はtrue
		if (base.CheckDeath()) {
			return true;
		}

		// マルチ対戦で先にクリアしたら残存敵はゲームを終わらせないので即死させる
		MultiDataManager md = gameManager.GetMultiDataManager;
		// Only enemies matched to another player's index are checked against that player's
		// progress.
		if (md != null && MatchingIndexMulti != md.MyIndex) {
			// マルチで相手のウェーブが勝ってるか相手の勝ちなら
			if (md.GetReceivedWave(MatchingIndexMulti) > md.GetReceivedWave(md.MyIndex) ||
			    md.GetReceivedWinState(MatchingIndexMulti) == GameManager.WIN_STATE.FRIEND_WIN) {
				// HP is zeroed and the death callbacks are run directly, so the enemy dies without
				// further damage.
				if (BelongFormation.FormState == FormationController.FORMATION_STATE.BATTLE && IsAvailable()) {
					Hp = 0;
					EstimateHp = 0;
					CallbackUnitDeath();
					UnitForDeath();
					return true;
				}
			}
		}

		return false;
	}
	
	// 死亡時のメソッド
	protected override void UnitForDeath()
	{
		// Returns unless the status is LIVE, so the reward effect and treasure box are added only
		// while the enemy is still alive.
		if (unitStatus != UNIT_STATUS.LIVE) {
			return;
		}

		base.UnitForDeath();

		// 勝利報酬で宝箱演出を行う
		if (dropItem != ItemData.ITEM_ID_INVALID) {
			switch (RewardTreasureBox.GetRarelity(dropItem)) {
			case RewardTreasureBox.RARELITY.SSR:
				SetHitEffect(EFFECT_TYPE.TREASURE_BOX_SSR, false, Vector3.forward, 0f, 1f);
				break;
			case RewardTreasureBox.RARELITY.SR:
				SetHitEffect(EFFECT_TYPE.TREASURE_BOX_SR, false, Vector3.forward, 0f, 1f);
				break;
			case RewardTreasureBox.RARELITY.R:
				SetHitEffect(EFFECT_TYPE.TREASURE_BOX_R, false, Vector3.forward, 0f, 1f);
				break;
			case RewardTreasureBox.RARELITY.C:
			default:
				SetHitEffect(EFFECT_TYPE.TREASURE_BOX, false, Vector3.forward, 0f, 1f);
				break;
			}

			charBattleGUIManager.AddTreasureBox(dropItem);
		}
	}
	
	// 完全に死亡時（死亡状態の表示などが出せない）のメソッド
	protected override void UnitDead()
	{
		if (!gameManager.IsLastWave && SoulArts.CheckDefeatAuth(false)) {
			// 真アルビオンの刃起動時最終セット勝利モーション再生
			gameManager.PlayDefeatAuth(BelongFormation);
			
			// ラストボスであればインゲームカットイン再生
			if (gameManager.GameType == GameManager.GAME_TYPE.LASTBOSS) {
				charBattleGUIManager.StartLastBossInCutin(AuthManager.GetAuthLength());
			}
		}
		
		base.UnitDead();
	}

	// 攻撃を受ける前に最終ダメージ時戦闘中断前の設定を行う
	public override void ReflectHp(int inNewHp, bool isMulti = false)
	{					
		// 証明戦場（相手側）でHP1以上の状態で敵の体力を0にした場合
		if (gameManager.GameType == GameManager.GAME_TYPE.PROVE && Hp > 0 && inNewHp <= 0)
		{
			// 現在のアクション数を記録
			int prevAction = ActionSkill.BreakCount;

			Hp = 0;
			
			// 行動や移動を停止させます
			DisableAllAction();
			
			// 証明戦場フェーズ2スキル発動に対してコンボをリセットします
			ActionBaseExt.ResetBossActionOccurTime(ActionSkill);
			
			// HPと攻撃力を倍率変動します
			mhp.Val = (int)(mhp.Val * SceneCharBattle.BattleParam.hpMultiplByProve);
			// The HP passed on becomes the new raised max, so the base ReflectHp refills the enemy
			// instead of killing it.
			inNewHp = Mhp;
			AbilitySkill buffInfo = new AbilitySkill();
			buffInfo.buffType = AbnormalStatus.TYPE.PHYSATK_RATE;
			buffInfo.effect = SceneCharBattle.BattleParam.attackMultiplByProve;
			SetAbilityBuff(buffInfo, BuffParameter.BUFF_CATEGORY.ABILITY_WAVE);
			buffInfo.buffType = AbnormalStatus.TYPE.MAGICATK_RATE;
			SetAbilityBuff(buffInfo, BuffParameter.BUFF_CATEGORY.ABILITY_WAVE);
			if (prevAction == ActionSkill.BreakCount) {
				ActionSkill.SetBreakActionEffect();
			}
			
			// 証明戦場フェーズを進めます
			gameManager.ProvePhase ++;
			
			// フェーズカットイン再生開始
			charBattleGUIManager.StartProvePhaseCutin(gameManager.ProvePhase);

			// 証明戦場フェーズエフェクト再生開始
			stageManager.SetPhaseEffect(gameManager.ProvePhase);

			// 撮影を起動
			cameraManager.StartPhaseZoom(PelvisPosition);

			// 相手陣形の全キャラのバフをリセットします
			foreach (CharController ctrl in belongTeam.EnemyTeam.CurrentFormation.CharList) {
				// A partial clear keeps only the opposing characters' ability buffs.
				ctrl.BuffClear(false);
			}
		}
		
		base.ReflectHp(inNewHp, isMulti);
	}

	// 被攻撃ダメージと被攻撃ヒット数を加算
	public override void AddReceivedDamageToAction(int inDamage, bool inAddHitCount) {
		base.AddReceivedDamageToAction(inDamage, inAddHitCount);

		// 累積ダメージ
		gameManager.TotalDamage += inDamage;
	}

	// オプション効果の表示設定
	public override void SetBattleOptionEffect(bool inSw)
	{
		base.SetBattleOptionEffect(inSw);

		// Boss types also create option effects 3 and 4 when the display check passes, and destroy
		// them when switched off.
		if (CharType.IsBossType()) {
			if (inSw) {
				if (CheckDispOptionEffect()) {
					charDispController.InstantiateOptionEffect(3);
					charDispController.InstantiateOptionEffect(4);
				}
			} else {
				charDispController.DestroyOptionEffect(3);
				charDispController.DestroyOptionEffect(4);
			}
		}
	}
}
