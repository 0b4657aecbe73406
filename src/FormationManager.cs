/*
 * Creates one FormationController per formation data entry and updates them all each frame. Each
 * formation gets a facing and an index within its team, and the first friendly formation becomes
 * the current one. ProjectUpdate brings hidden formations in, places enemies ahead of the current
 * formation and revives them after a delay. It also cuts the combo and clears bullets when the
 * current formation returns to MOVE. Unit lookups take the formation id from the unit id.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormationManager
{
	List<FormationController> formList;
	/// <summary>
	/// ProjectUpdate reads this formation's state every frame, so the data needs at least one
	/// friendly formation.
	/// </summary>
	FormationController currentFormation;
	CharBattleGUIManager guiManager;
	GameManager gameManager;
	CbComboManager comboManager;
	CameraManager cameraManager;
	BulletManager bulletManager;

	public List<FormationController> FormList {
		get {
			return formList;
		}
	}

	public void Initialize (CharBattleDatas inDatas, GameManager inGameManager, TeamManager inTeamManager, CharBattleGUIManager inGuiManager, CbComboManager inCbComboManager, CameraManager inCameraManager, BulletManager inBulletManager, SkillManager inSkillManager, StageManager inStageManager, CharManager inCharManager, TimeStopManager inTimeStopManager)
	{
		formList = new List<FormationController> ();
		int teamPlayerIndex = 0;
		int teamEnemyIndex = 0;

		for (var i = 0; i < inDatas.formationDataList.Count; i++) {
			//FormationControllerの取り付け
			GameObject formObject = AssetUtil.InstantiateEmptyGameObject (null);
			formObject.name = "FormationUnit" + formList.Count.ToString ("D2");
			FormationController formController = formObject.AddComponent<FormationController> ();

			//チームを確認
			var teamId = inDatas.formationDataList [i].teamId;
			var team = inTeamManager.GetTeamById (teamId);
			// Friendly formations face +Z and enemies face -Z.
			float scaleZ = (team.TeamType == TeamController.TEAM_TYPE.FRIEND) ? 1.0f : -1.0f;

			//teamIndexを振る
			int teamIndex;
			// Indices are counted separately for each side in list order; for example, friend,
			// enemy, friend gives 0, 0, 1.
			if (team.TeamType == TeamController.TEAM_TYPE.FRIEND) {
				teamIndex = teamPlayerIndex;
				teamPlayerIndex++;
			} else {
				teamIndex = teamEnemyIndex;
				teamEnemyIndex++;
			}

			//ローカルエリアでの向きベクトル
			var unitLocalDirection = Vector3.forward * scaleZ;

			//Initialize
			formController.Initialize (inDatas.formationDataList [i], i, teamIndex, inGameManager, inTeamManager, inGuiManager, inCameraManager, inSkillManager, inStageManager, inCharManager, inTimeStopManager, unitLocalDirection);

			formList.Add (formController);
		}

		foreach (var form in formList) {
			if (form.TeamType == TeamController.TEAM_TYPE.FRIEND) {
				currentFormation = form;
				break;
			}
		}

		guiManager = inGuiManager;
		gameManager = inGameManager;
		comboManager = inCbComboManager;
		cameraManager = inCameraManager;
		bulletManager = inBulletManager;
	}

	public void ProjectUpdate (float deltaTime)
	{
		// Captured before the updates so that a state change of the current formation during this
		// frame can be detected.
		var beforeState = currentFormation.FormState;

		//FormationInstance更新
		foreach (var formation in formList) {
			// The first formation in a team enters at once, and each later one waits for the
			// formation before it in the same team to die; all of them wait until AuthManager
			// reports finished.
			if (formation.IsHide ()) {
				//teamIndex計算
				if (formation.TeamIndex <= 0 || formation.BelongTeam.FormationList [formation.TeamIndex - 1].IsDead (false)) {
					if (AuthManager.IsFinished () == false) {
						continue;
					}

					//リストの中身を先頭に持ってくる
					formation.BelongTeam.CurrentFormation = formation;

					// This stays at CameraPlayingStart.MoveTime in other game types. PVP adds
					// CameraStart.MoveTime and doubles the sum. Stage-only display adds
					// CameraStart.MoveTime. In LASTBOSS, enemy formations after the first use 0.
					float heroWalkDistance = CameraPlayingStart.MoveTime;
					if (gameManager.GameType == GameManager.GAME_TYPE.LASTBOSS && formation.BelongTeam.TeamType == TeamController.TEAM_TYPE.ENEMY && formation.TeamIndex > 0) {
						heroWalkDistance = 0;
					} else if (gameManager.GameType == GameManager.GAME_TYPE.PVP) {
						heroWalkDistance += CameraStart.MoveTime;
						heroWalkDistance *= 2;
					} else if (gameManager.DispAuthStageOnly) {
						heroWalkDistance += CameraStart.MoveTime;
					}

					// Distance is the target marker range plus the walk time multiplied by the
					// formation's move speed.
					float vs_count_attackWaitTime_second = formation.TargetMarkerRange + heroWalkDistance * formation.MoveSpeedForMove;

					//出現定位置へ移動
					float vs_count_count_second = 0.0f;
					if (formation.BelongTeam.TeamType == TeamController.TEAM_TYPE.ENEMY) {
						//配置
						if (cameraManager.NowCameraType == CameraManager.CAMERA_TYPE.PLAYING) {
							cameraManager.RequestCamera (CameraManager.CAMERA_TYPE.INTERVAL, 0.5f);
							formation.ReqLoad (10);
						}
						var pos = formation.transform.position;
						// Enemies are placed that far ahead of the current formation along Z.
						pos.z = currentFormation.transform.position.z + vs_count_attackWaitTime_second;
						formation.transform.position = pos;

						//配置終了までの時間
						if (gameManager.GameType == GameManager.GAME_TYPE.LASTBOSS) {
							vs_count_count_second = 0.001f;
						} else if (gameManager.GameType == GameManager.GAME_TYPE.PVP) {
							// Fewer characters give a longer delay: 4 characters give (6 - 4) ×
							// 0.3 = 0.6 seconds, and 6 or more give 0.
							vs_count_count_second = Mathf.Max (0, 6 - formation.CharList.Count) * 0.3f;
						} else {
							vs_count_count_second = 0.3f;
						}

						//BGM設定
						SoundManager.PlayBGM (gameManager.DefaultBattleBGM);
					} else {
						if (gameManager.DispAuthStageOnly) {
							var pos = formation.transform.position;
							pos.z -= vs_count_attackWaitTime_second;
							formation.transform.position = pos;
						}
						//配置終了までの時間
						vs_count_count_second = Mathf.Max (0, 6 - formation.CharList.Count) * 0.3f;
					}

					// Clamped so that a zero delay from a full formation is still passed as 0.001.
					formation.Revive (Mathf.Max (0.001f, vs_count_count_second));
				}
			}

			formation.ProjectUpdate (deltaTime);
		}
		var afterState = currentFormation.FormState;

		if (beforeState != afterState) {
			// When the current formation leaves battle (back to MOVE), the combo is cut and any
			// bullets still flying are removed.
			if (afterState == FormationController.FORMATION_STATE.MOVE) {
				//プレイヤーチーム
				if (currentFormation.BelongTeam.TeamType == TeamController.TEAM_TYPE.FRIEND) {
					guiManager.StartWipeOutCutin();
				}

				//コンボカット
				comboManager.CutCombo ();

				//野生の弾消える
				bulletManager.Clear();
			}
		}
	}

	public void DoCount (float deltaTime)
	{
		//FormationInstance更新
		foreach (var formation in formList) {
			formation.DoCount (deltaTime);
		}
	}

	public void ProjectLateUpdate ()
	{
		foreach (var formation in formList) {
			formation.ProjectLateUpdate ();
		}
	}

	public FormationController GetFormationById (int inId)
	{
		// Returns the last match if ids repeat, or null if none match.
		FormationController fc = null;

		foreach (var formCon in formList) {
			if (formCon.Id == inId) {
				fc = formCon;
			}
		}

		return fc;
	}

	public UnitBase GetUnitById (int inId)
	{
		// The formation id sits in the upper 16 bits, so unit id 0x00030005 is looked up in
		// formation 3.
		int formId = (inId >> 16) & 0xFFFF;
		var formationCon = GetFormationById (formId);
		if (formationCon != null) {
			foreach (var unit in formationCon.UnitList) {
				if (unit.UnitId == inId) {
					return unit;
				}
			}
		}
		return null;
	}

	public void SetCurrentChar ()
	{
		foreach (var form in formList) {
			form.SetCurrentChar ();
		}
	}
}
