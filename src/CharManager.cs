/*
 * Creates and steps every battle character. Initialize builds one empty GameObject per entry in
 * the battle data and adds an EnemyController when the entry's formation belongs to the enemy
 * team, or a plain CharController otherwise, collecting them in one list. The per-frame methods
 * forward to each character in list order; ProjectUpdate also handles tapping an enemy to set or
 * clear the target unit with its CURRENT effect and lock-on marks, and ProjectLateUpdate recounts
 * the available characters into AliveNum. The remaining methods broadcast death handling, effect,
 * action, buff and visibility changes to the whole list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharManager
{

	//=================================================================================
	// クラスプロパティ
	//=================================================================================

	// 侵攻戦・キャラクターインスタンスのリスト
	public List<CharController> CharControllerList { get { return charControllerList; } }

	// 現在のターゲットユニット
	public UnitBase TargetUnit { get { return targetUnit; } }

	// 行動に関連したキャラの生存数
	public int AliveNum { get { return aliveNum; } }

	//=================================================================================
	// メンバ変数
	//=================================================================================

	// 侵攻戦・キャラクターインスタンスのリスト
	List<CharController> charControllerList = null;

	// 現在のターゲットユニットオブジェクト
	private UnitBase targetUnit = null;

	// 行動に関連したキャラの生存数
	private int aliveNum = 0;

	// 管理クラス
	private GameManager gameManager = null;
	private TeamManager teamManager = null;
	private CharBattleGUIManager guiManager = null;

	//=================================================================================
	// 関数群(Public)
	//=================================================================================

	// 初期化
	public void Initialize(CharBattleDatas inDatas, GameManager inGameManager, TeamManager inTeamManager, FormationManager inFormManager, BulletManager inBulletManager, TimeStopManager inTimeStopManager, SkillManager inSkillManager, DeathTimeStopManager inDeathTimeStopManager, CharBattleGUIManager inCharBattleGUIManager, CameraManager inCameraManager, StageManager inStageManager)
	{
		charControllerList = new List<CharController>();

		// メンバ変数の初期化
		targetUnit = null;
		aliveNum = 0;

		// ポインタ取得
		gameManager = inGameManager;
		teamManager = inTeamManager;
		guiManager = inCharBattleGUIManager;

		for (int loop = 0; loop < inDatas.charDataList.Count; loop++)
		{
			// ポインタ取得
			var formation = inFormManager.GetFormationById(inDatas.charDataList[loop].formationId);

			// ゲームオブジェクト生成
			GameObject gameObj = AssetUtil.InstantiateEmptyGameObject();
			// Names use the list size before adding, two digits wide, so the fourth unit becomes
			// CharUnit03.
			gameObj.name = "CharUnit" + charControllerList.Count.ToString("D2");
			if (formation.BelongTeam.TeamType == TeamController.TEAM_TYPE.ENEMY)
			{
				// EnemyController is stored in the CharController list, so it derives from
				// CharController; both kinds receive identical Initialize arguments.
				EnemyController charController = gameObj.AddComponent<EnemyController>();
				charController.Initialize(inDatas.charDataList[loop], formation, inGameManager, this, inBulletManager, inTimeStopManager, inSkillManager, inDeathTimeStopManager, inCharBattleGUIManager, inCameraManager, inStageManager);
				charControllerList.Add(charController);
			}
			else
			{
				CharController charController = gameObj.AddComponent<CharController>();
				charController.Initialize(inDatas.charDataList[loop], formation, inGameManager, this, inBulletManager, inTimeStopManager, inSkillManager, inDeathTimeStopManager, inCharBattleGUIManager, inCameraManager, inStageManager);
				charControllerList.Add(charController);
			}
		}
	}

	// 毎フレームの描画直後、ゲームオブジェクトに対する毎フレームの処理
	public void ProjectUpdate(float deltaTime)
	{
		// 新しいターゲットの追加
		UnitBase touchedUnit = guiManager.GetTouchedUnit();
		if (gameManager.GameType == GameManager.GAME_TYPE.PVP)
		{
			// Dropping the touch disables target selection in PVP, while the target validity check
			// below still runs.
			touchedUnit = null;	// 対戦ではターゲットが取れない
		}
		// Only a touched unit that is available, has HP left and is on the enemy team changes the
		// selection.
		if (touchedUnit != null && touchedUnit.IsAvailable() && !touchedUnit.IsHpZero() && touchedUnit.BelongTeam.TeamType == TeamController.TEAM_TYPE.ENEMY)
		{	// 敵キャラクターをタッチしていた時、行動中の敵キャラクターならロックオンする。
			foreach (UnitBase charA in (touchedUnit.BelongTeam).UnitList)
			{
				if (touchedUnit == charA)
				{
					// Touching the current target again clears the selection and touching another
					// enemy makes it the target; every other unit of that team has its CURRENT
					// effect turned off.
					if (targetUnit == touchedUnit)
					{
						targetUnit = null;
						charA.SetEffect(CharEffectController.EFFECT_TYPE.CURRENT, false);
					}
					else
					{
						targetUnit = touchedUnit;
						charA.SetEffect(CharEffectController.EFFECT_TYPE.CURRENT, true);
					}
				}
				else
				{
					charA.SetEffect(CharEffectController.EFFECT_TYPE.CURRENT, false);
				}
			}

			// 同じラインにいるキャラにロックオンマークを表示
			foreach (UnitBase charA in (touchedUnit.BelongTeam).UnitList)
			{
				// Lock-on marks go on every available unit of that team whose Position equals the
				// target's and off on all the rest, which also clears them when the selection was
				// just removed.
				if (charA.IsAvailable() && targetUnit != null && charA.Position == targetUnit.Position)
				{
					charA.ReqGuiLockOn(true);
				}
				else
				{
					charA.ReqGuiLockOn(false);
				}
			}
		}

		// キャラクターのステート変更処理
		foreach (CharController charA in charControllerList)
		{
			charA.ProjectUpdate(deltaTime);
		}

		// ターゲットの存在チェック
		if (targetUnit != null)
		{
			// Checked after the characters update, so a target that became unavailable or hit zero
			// HP this frame loses its effect and every lock-on mark in its team before the
			// reference is dropped.
			if (!targetUnit.IsAvailable() || (targetUnit.IsHpZero()))
			{
				targetUnit.SetEffect(CharEffectController.EFFECT_TYPE.CURRENT, false);
				targetUnit.ReqGuiLockOn(false);
				foreach (UnitBase charA in (targetUnit.BelongTeam).UnitList)
				{
					charA.ReqGuiLockOn(false);
				}
				targetUnit = null;
			}
		}
	}

	// 毎フレームの処理
	public void DoCount(float deltaTime)
	{
		// キャラクターごとに、全パラメーターを秒数経過させる。
		foreach (CharController charA in charControllerList)
		{
			charA.DoCount(deltaTime);
		}
	}

	// 毎フレームの処理(押し出し)
	public void Pushing(float deltaTime)
	{
		// キャラクターごとに、押し出し処理を行う。
		foreach (CharController charA in charControllerList)
		{
			charA.Pushing(deltaTime);
		}
	}

	// 毎フレームの描画直後、ゲームオブジェクトに対する毎フレームの処理
	public void ProjectLateUpdate()
	{
		// 行動に関連したキャラの生存数
		aliveNum = 0;

		// キャラクターの状態とモーション変更処理
		foreach (CharController charA in charControllerList)
		{
			charA.ProjectLateUpdate();

			// 行動に関連したキャラの生存数を加算
			if (charA.IsAvailable())
			{
				// AliveNum is rebuilt from zero on each late update, so between calls it holds the
				// count from the last one.
				aliveNum++;
			}
		}
	}

	// 戦闘不能待ちの存在チェック
	public bool IsForDeathExist()
	{
		// 死亡判定してほしい敵キャラクターが存在するかどうか
		bool existFlag = false;

		for (int loop = 0; loop < charControllerList.Count; loop++)
		{
			// Stops at the first character reporting IsForDeath; an empty list yields false.
			if (charControllerList[loop].IsForDeath())
			{
				existFlag = true;
				break;
			}
		}

		return(existFlag);
	}

	// 戦闘不能の判定処理
	public void CheckDead()
	{
		foreach (CharController charA in charControllerList)
		{
			charA.CheckDead();
		}
	}

	// 戦闘不能待ちの処理
	public void DoForDeathCount(float deltaTime)
	{
		// キャラクターごとに、全パラメーターを秒数経過させる。
		foreach (CharController charA in charControllerList)
		{
			charA.DoForDeathCount(deltaTime);
		}
	}

	// 戦闘不能派生タイムストップ終了までの時間を秒針に足す
	public void SetForDeathTimeRate(float inRate)
	{
		// キャラクターごとに、レートを設定する。
		foreach (CharController charA in charControllerList)
		{
			charA.SetForDeathTimeRate(inRate);
		}
	}

	// すべてのエフェクトを非表示にし、再生途中のエフェクトも消去する
	public void HideAllEffects()
	{
		foreach (CharController charA in charControllerList)
		{
			charA.HideAllEffects();
		}
	}

	// すべてのアクションを禁止し、再生途中のモーションも停止する
	public void DisableAllAction()
	{
		foreach (CharController charA in charControllerList)
		{
			charA.DisableAllAction();
		}
	}

	// すべてのバフを強制消去する
	public void ClearAllBuff()
	{
		foreach (CharController charA in charControllerList)
		{
			charA.BuffClear(true);
		}
	}

	// 全てのキャラクターの表示を設定する(テストのない演出用)
	public void SetActive(bool sw, CharController inException = null)
	{
		// キャラクターごとに、表示設定を更新する。
		foreach (CharController charA in charControllerList)
		{
			// The exception is compared by reference and keeps its current active state; passing
			// null changes every character.
			if (charA == inException)
			{
				continue;
			}

			charA.gameObject.SetActive(sw);
		}
	}
}
