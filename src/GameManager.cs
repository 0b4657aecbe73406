/*
 * Runs one battle as a state machine over GAME_STATUS. ProjectUpdate drives it each frame, and the
 * outside calls Initialize, LoadAsset, Ready, Start, Continue and Dest move it along. Initialize
 * stores the sibling managers and quest data and resets the clock and counters. Ready moves
 * PREPARATION to READY and Start moves READY to PLAYING. While PLAYING, DoCount advances the play
 * clock and CheckWin picks a WIN_STATE per GAME_TYPE; ProjectUpdate then sends the quest end to
 * DataManager, waits out the death slowdown, offers a continue or plays the result cutin and auth
 * sequences, and opens the result screen. The playingAuthType field lets only one auth sequence
 * run at a time, and FinishAuth undoes what that sequence paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager {
	/// <summary>
	/// Selects which rules CheckWin applies and which quest-end record ProjectUpdate sends; TOWER,
	/// CONQURE, RAID_GUILD, LASTBOSS and CHALLENGE have no case of their own in CheckWin and use
	/// the wave-based rules of NORMAL.
	/// </summary>
	public enum GAME_TYPE {
		NORMAL = 0,
		MULTI_COOP,
		PROVE,
		TOWER,
		CONQURE,
		RAID_GUILD,
		PVP,
		LASTBOSS,
		CHALLENGE,
	}
	
	/// <summary>
	/// Moved by ProjectUpdate, Ready, Start and Continue; CONTINUE does nothing per frame and waits
	/// for Continue, which returns to PLAYING or jumps to RESULT_START.
	/// </summary>
	public enum GAME_STATUS {
		PREPARATION = 0,
		READY,
		PLAYING,
		RESULT_CHECK,
		RESULT_WAIT,
		CONTINUE,
		RESULT_START,
		RESULT,
	}

	/// <summary>
	/// UNDECIDED doubles as the PVP time-up marker until CheckWin settles it by damage; RETIRE
	/// skips RESULT_WAIT and RESULT_START and goes straight to RESULT.
	/// </summary>
	public enum WIN_STATE {
		UNDECIDED = 0,
		FRIEND_WIN,
		FRIEND_LOSE,
		RETIRE,
		WIN_STATE_MAX,
	}

	/// <summary>
	/// Records which auth sequence is running so FinishAuth knows what to restore; NONE is the only
	/// state in which a new sequence may start.
	/// </summary>
	private enum AUTH_TYPE {
		NONE,
		WIN,
		BOSS,
		ESCAPE,
		DEFEAT,
	}
	
	private GAME_TYPE gameType;
	private GAME_STATUS gameState;
	
	private TeamManager teamManager;
	private CharManager charManager;
	private TimeStopManager timeStopManager;
	private CharBattleGUIManager charBattleGUIManager;
	private DeathTimeStopManager deathTimeStopManager;
	private CameraManager cameraManager;
	private StageManager stageManager;
	private CbComboManager comboManager;
	private SkillManager skillManager;
	private BulletManager bulletManager;
	private MultiDataManager multiDataManager;
	private BattleResultGUIManager resultGUIManager;
	
	private CharBattleUserData userData;
	private CharBattleQuestData questData;
	
	/// <summary>
	/// Wrapped values: playTime is the limit given to Initialize, pastPlayTime grows in DoCount,
	/// and restPlayTime is the limit minus elapsed time, floored at zero.
	/// </summary>
	private ScrFloat playTime;
	private ScrFloat restPlayTime;
	private ScrFloat pastPlayTime;
	private int maxWave;
	private int nowWave;
	
	private WIN_STATE winState;
	
	/// <summary>
	/// Battle speed multiplier, passed to TimeManager.TimeScale only while isTimeScale is true.
	/// </summary>
	private float speedRate;
	private bool isTimeScale;
	/// <summary>
	/// Divisor for motion and model speed during RESULT_WAIT; 1 means normal speed, and CheckWin
	/// sets it to 1 after a LASTBOSS win.
	/// </summary>
	private float deathSlowRate;
	private bool isTutorial;		//チュートリアル（結果リザルトをスキップするなどの処理が必要）
	private bool isRetire;

	private bool isContinue;
	private AUTH_TYPE playingAuthType;


	/// <summary>
	/// Auto, speed-up and speed-type settings copied from the scene parameters at Initialize;
	/// RESULT_CHECK refreshes them from the GUI, Start and Continue push them back to it, and Dest
	/// saves them for PVP.
	/// </summary>
	private bool backUpAutoButton;
	private bool backUpSpdButton;
	private int nowSpeedType;
	
	/// <summary>
	/// Stays 0 until CalcClearRank runs on a win; after that it is 1 to 3.
	/// </summary>
	private int  clearRank;
	private ScrInt  maxDamage;			//最大ダメージ
	private ScrLong totalDamage;		//累積ダメージ
	private ScrInt  provePhase;			//試練の場Sランク時のPhase

	/// <summary>
	/// Built by CheckWin when a PVP battle ends and completed in RESULT_CHECK; when it is null
	/// there, a fresh record is made instead.
	/// </summary>
	private DataManager.ParamPvpQuestEnd pvpEndParam;

	//----------------------------------------------------------------
	public GameManager() {

	}
	//----------------------------------------------------------------
	public GAME_TYPE GameType {
		get { return gameType; }
	}
	public GAME_STATUS GameState {
		get { return gameState; }
	}
	public float RestPlayTime {
		get { return restPlayTime.Val; }
	}
	public float PastPlayTime {
		get { return pastPlayTime.Val; }
	}

	/// <summary>
	/// Fraction of the limit used so far, or 0 when the limit is zero or below; for a 180 second
	/// limit after 45 seconds it is 45/180 = 0.25. Nothing caps pastPlayTime, so the rate is not
	/// capped at 1.
	/// </summary>
	public float PlayTimeRate {
		get {
			return (playTime.Val > 0) ? PastPlayTime/playTime.Val : 0;
		}
	}


	public float SpeedRate {
		get {
			return speedRate;
		}
		// Values below 1 are raised to 1, so setting 0.5 stores 1. The time scale follows at once
		// only while IsTimeScale is on; otherwise the stored rate waits until IsTimeScale is set
		// true.
		set {
			speedRate = value;
			if (speedRate < 1.0f) {
				speedRate = 1.0f;
			}
			if (isTimeScale) {
				TimeManager.TimeScale = speedRate;
			}
		}
	}
	public bool IsTimeScale {
		get {
			return isTimeScale;
		}
		// Turning it off forces time scale 1 but keeps speedRate, so auth sequences and the result
		// run at normal speed and the chosen speed returns when it is turned on again.
		set {
			isTimeScale = value;
			if (isTimeScale) {
				TimeManager.TimeScale = speedRate;
			}
			else {
				TimeManager.TimeScale = 1.0f;
			}
		}
	}
	public WIN_STATE WinState {
		get { return winState; }
	}
	public bool IsRetire {
		get { return isRetire; }
		set { isRetire = value; }
	}
	public int MaxWave {
		get { return maxWave; }
		set { maxWave = value; }
	}
	public int NowWave {
		get { return nowWave; }
	}
	public bool IsLastWave {
		get { return nowWave == maxWave; }
	}
	public bool IsRareWave {
		get { return teamManager.GetTeamByType(TeamController.TEAM_TYPE.ENEMY).CurrentFormation.IsRareMonsterFormation(); }
	}

	/// <summary>
	/// True for the sequences started from RESULT_START (win, escape and defeat); BOSS is left out,
	/// so a boss sequence never holds the RESULT wait.
	/// </summary>
	public bool IsPlayResultAuth {
		get { return playingAuthType == AUTH_TYPE.WIN || playingAuthType == AUTH_TYPE.ESCAPE || playingAuthType == AUTH_TYPE.DEFEAT; }
	}
	public bool IsPlayWinAuth {
		get { return playingAuthType == AUTH_TYPE.WIN; }
	}

	public CharBattleUserData UserData {
		get { return userData; }
	}
	public CharBattleQuestData QuestData {
		get { return questData; }
	}

	public int ClearRank {
		get { return clearRank; }
	}

	public bool IsTutorial {
		get { return isTutorial; }
		set { isTutorial = value; }
	}

	/// <summary>
	/// A win, or any PVP end, uses the win cutin. Any other outcome in raid or CHALLENGE uses the
	/// challenge-next cutin, and everything else uses the lose cutin. The same name is loaded by
	/// asset bundle before RESULT_START plays it.
	/// </summary>
	private string ResultCutinName {
		get {
			if(winState == WIN_STATE.FRIEND_WIN || gameType == GAME_TYPE.PVP) {
				return "Auth_ResultWin";
			}
			else if (GameTypeExt.IsRaidType(gameType) || gameType == GAME_TYPE.CHALLENGE) {
				return "Auth_ResultChallengeNext";
			}
			return "Auth_ResultLose";
		}
	}

	/// <summary>
	/// Set by LoadAsset from the game type and friend formation size; null until LoadAsset runs.
	/// </summary>
	private string WinAuthName { get; set; }
	private string LoseAuthName { get { return "AT@AT_OT_LOS_0001_"; } }

	public string DefaultBattleBGM { get; set; }
	public string DefaultResultBGM { get; set; }
	public string PvpLoseResultBGM { get; set; }

	public MultiDataManager GetMultiDataManager {
		get { return multiDataManager; }
	}
	/// <summary>
	/// True only in MULTI_COOP with a multi data manager present. It switches DoCount to unscaled
	/// time and enables host syncing in RESULT_CHECK and the win-state sync check in
	/// CheckResultStart.
	/// </summary>
	public bool IsMultiMatching {
		get { return (gameType == GAME_TYPE.MULTI_COOP && multiDataManager != null); }
	}
	/// <summary>
	/// The setter keeps the larger value: with 300 stored, assigning 200 leaves 300.
	/// MakeQuestPlayCounter relies on this to assign every unit's maximum in turn and end with the
	/// overall maximum.
	/// </summary>
	public int MaxDamage {
		get{ return maxDamage.Val; }
		set{ maxDamage.Val = Mathf.Max(maxDamage.Val,value); }
	}
	/// <summary>
	/// Only ever raised; a smaller assigned value is ignored. GetScore returns it as the PROVE
	/// score.
	/// </summary>
	public long TotalDamage {
		get{ return totalDamage.Val; }
		set{ if(totalDamage.Val < value) totalDamage.Val = value; }
	}
	public int ProvePhase{
		get{ return provePhase.Val; }
		set{ provePhase.Val = value; }
	}
	/// <summary>
	/// LASTBOSS always answers true; other types defer to the stage manager.
	/// </summary>
	public bool DispAuthStageOnly {
		get{
			if(this.gameType == GAME_TYPE.LASTBOSS) {
				return true;
			}
			return stageManager.DispAuthOnly;
		}
	}
	
	//--------------------------------------------------------------
	//撃破数が1人以下なら3、3人以下なら2、それ以外は1
	//ベースのSランクやクリア時のランクと勘違いしやすいのでリザルトの時に参照しているので注意！
	private void CalcClearRank() {
		// Counts members that are already dead and members still dying (IsForDeath) alike. If
		// there is no current friend formation, clearRank keeps its previous value.
		FormationController friendFormation = teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation;
		if (friendFormation != null) {
			int deadCharCount = 0;
			foreach(CharController cc in friendFormation.CharList) {
				if (cc.IsForDeath() || cc.IsDead()) deadCharCount++;
			}
			if (deadCharCount <= 1) clearRank = 3;
			else if (deadCharCount <= 3) clearRank = 2;
			else clearRank = 1;
		}
	}

	/// <summary>
	/// Called each PLAYING frame from ProjectUpdate. It only moves the state to RESULT_CHECK, never
	/// back, and leaves winState UNDECIDED while the battle goes on.
	/// </summary>
	private void CheckWin() {
		switch (gameType) {
		case GAME_TYPE.NORMAL:
		case GAME_TYPE.MULTI_COOP:
		default:
			bool isMulti = (gameType == GAME_TYPE.MULTI_COOP);
			// A win needs the last wave and a destroyed enemy formation. The lose test runs only
			// when that fails, so clearing the last wave on the same frame the clock hits zero
			// counts as a win.
			if (nowWave == maxWave && teamManager.GetTeamByType(TeamController.TEAM_TYPE.ENEMY).CurrentFormation.IsDestruction(isMulti)) {
				winState = WIN_STATE.FRIEND_WIN;
				gameState = GAME_STATUS.RESULT_CHECK;
				CalcClearRank();
				// A rate of 1 makes RESULT_WAIT run motion and models at full speed after a
				// LASTBOSS win.
				if(gameType == GAME_TYPE.LASTBOSS) {
					deathSlowRate = 1.0f;
				}
			}
			else if (teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation.IsDead(isMulti) || restPlayTime.Val <= 0f) {
				winState = WIN_STATE.FRIEND_LOSE;
				gameState = GAME_STATUS.RESULT_CHECK;
			}
			break;
		case GAME_TYPE.PVP:
			// The enemy wipe is checked before the friend wipe, so if both sides are dead on one
			// frame the friend side wins. Time-up with both sides alive leaves UNDECIDED for the
			// damage tally below.
			if (teamManager.GetTeamByType(TeamController.TEAM_TYPE.ENEMY).CurrentFormation.IsDead()) {
				winState = WIN_STATE.FRIEND_WIN;
				gameState = GAME_STATUS.RESULT_CHECK;
			}
			else if (teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation.IsDead()) {
				winState = WIN_STATE.FRIEND_LOSE;
				gameState = GAME_STATUS.RESULT_CHECK;
			}
			else if(restPlayTime.Val <= 0f) {
				winState = WIN_STATE.UNDECIDED;
				gameState = GAME_STATUS.RESULT_CHECK;
			}
			// Records each side's remaining HP per unit; addTotalDamage sums the enemy units'
			// TotalDamage and recvTotalDamage sums the friend units'.
			if(gameState == GAME_STATUS.RESULT_CHECK) {
				pvpEndParam = new DataManager.ParamPvpQuestEnd();
				pvpEndParam.lastHpByMine = new List<int>();
				pvpEndParam.lastHpByEnemy = new List<int>();
				pvpEndParam.isTimeup = false;
				pvpEndParam.addTotalDamage = 0L;
				pvpEndParam.recvTotalDamage = 0L;
				foreach (UnitBase unit in teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation.UnitList) {
					pvpEndParam.recvTotalDamage += unit.TotalDamage;
					pvpEndParam.lastHpByMine.Add(unit.Hp);
				}
				foreach (UnitBase unit in teamManager.GetTeamByType(TeamController.TEAM_TYPE.ENEMY).CurrentFormation.UnitList) {
					pvpEndParam.addTotalDamage += unit.TotalDamage;
					pvpEndParam.lastHpByEnemy.Add(unit.Hp);
				}
				// On time-up the friend side wins when recvTotalDamage is not above
				// addTotalDamage: 500 against 800 wins, and a tie also wins.
				if(winState == WIN_STATE.UNDECIDED) {
					// 数値の低い方が勝利
					winState = (pvpEndParam.recvTotalDamage <= pvpEndParam.addTotalDamage) ? WIN_STATE.FRIEND_WIN : WIN_STATE.FRIEND_LOSE;
					pvpEndParam.isTimeup = true;
				}
				// The damage totals are cast to int only for the GUI; the long values stay in
				// pvpEndParam.
				charBattleGUIManager.StartPvpFinish(pvpEndParam.isTimeup,(int)pvpEndParam.addTotalDamage,(int)pvpEndParam.recvTotalDamage);
			}
			break;
		case GAME_TYPE.PROVE:		//試練の場
			// The trial always ends as FRIEND_WIN. DoCount never lowers restPlayTime in PROVE, so
			// only the friend formation's death or a limit of zero or less ends it here.
			if (teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation.IsDead() || restPlayTime.Val <= 0f) {
				winState = WIN_STATE.FRIEND_WIN;
				gameState = GAME_STATUS.RESULT_CHECK;
			}
			break;
		}
	}

	/// <summary>
	/// Returns an empty counter unless the battle was won outside the tutorial and outside
	/// HERO_BIOGRAPHIES chapters, so loss and retire paths send zeros.
	/// </summary>
	private DataManager.QuestPlayCounter MakeQuestPlayCounter() {
		DataManager.QuestPlayCounter counter = new DataManager.QuestPlayCounter();
	
		if(winState == WIN_STATE.FRIEND_WIN && !isTutorial && questData.chapterType != BsConstans.CHAPTER_TYPE.HERO_BIOGRAPHIES) {
			// enemyTeam holds the FRIEND team; break counts come from the chars of its EnemyTeam,
			// and the chain count comes from its combo controller.
			TeamController enemyTeam = teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND);

			foreach(CharController cc in enemyTeam.EnemyTeam.CharList) {
				counter.breakNum += cc.ActionSkill.BreakCount;
				if(cc.ActionSkill.IsBossAction()) {
					counter.bosslBreakNum += cc.ActionSkill.BreakCount;
				}
			}

			counter.maxChainNum = enemyTeam.ComboCntroller.MaxComboCount;
			// Single maximum damage keeps its default in MULTI_COOP and raid types. Each
			// assignment goes through the MaxDamage setter, which keeps the largest value seen,
			// including any value stored before this call.
			if(gameType != GAME_TYPE.MULTI_COOP && !GameTypeExt.IsRaidType(gameType)) {
				foreach(UnitBase ub in enemyTeam.EnemyTeam.UnitList) {
					MaxDamage = ub.MaxDamage;
				}
				counter.singleMaximumDamage = MaxDamage;
			}

			// Adds one entry for each char in the team's CharList that is not IsFriend, holding
			// its skill and soul art use counts; in MULTI_COOP only PLAYER chars are listed.
			counter.heroActionList = new List<DataManager.QuestPlayCounter.HeroAction>();
			foreach(CharController cc in enemyTeam.CharList) {
				if(cc.IsFriend) continue;
				if(gameType == GAME_TYPE.MULTI_COOP && cc.PlayerType != CharController.PLAYER_TYPE.PLAYER) continue;
				counter.heroActionList.Add(new DataManager.QuestPlayCounter.HeroAction(
					cc.Id,
					cc.ActionSkill.UseCount,
					cc.SoulArts.UseCount
					));
			}
		}
		
		return counter;
	}

	/// <summary>
	/// Only PROVE has a score, the running TotalDamage; every other type reports 0.
	/// </summary>
	public long GetScore() {
		if(gameType == GAME_TYPE.PROVE) {
			return TotalDamage;
		}
		return 0L;
	}

	/// <summary>
	/// Used for the win sequence and for the PVP lose sequence. It hands every char's model to the
	/// auth in a fixed slot order, deactivates the char manager and records WIN, so FinishAuth
	/// reactivates it.
	/// </summary>
	private void PlayWinAuth(string inAuthName, FormationController inFormation) {
		if(inFormation == null) {
			return;
		}
		if(playingAuthType != AUTH_TYPE.NONE) {
			return;
		}

		// The array length equals CharList.Count. Each pair of loops below covers every char
		// exactly once (PLAYER then the rest, or leaders then the rest), so every slot is filled,
		// and slot numbers run from 1.
		AuthCharaData[] charaList = new AuthCharaData[inFormation.CharList.Count];

		List<CharController> lstVoiced = new List<CharController>();
		// In MULTI_COOP, PLAYER chars take the first slots and are the only voice candidates; in
		// other types, leaders come first.
		if(gameType == GAME_TYPE.MULTI_COOP) {
			int index =0;
			foreach(CharController cc in inFormation.CharList) {
				if(cc.PlayerType != CharController.PLAYER_TYPE.PLAYER) continue;
				charaList[index] = new AuthCharaData(cc.MainModelName, index+1, "A");
				charaList[index].SetCharaObj(cc.TransferCharModel());
				index++;
				lstVoiced.Add(cc);
			}
			foreach(CharController cc in inFormation.CharList) {
				if(cc.PlayerType == CharController.PLAYER_TYPE.PLAYER) continue;
				charaList[index] = new AuthCharaData(cc.MainModelName, index+1, "A");
				charaList[index].SetCharaObj(cc.TransferCharModel());
				index++;
			}
		}
		else {
			int index = 0;
			foreach(CharController cc in inFormation.CharList) {
				if(!cc.IsLeader) continue;
				charaList[index] = new AuthCharaData(cc.MainModelName, index+1, "A");
				charaList[index].SetCharaObj(cc.TransferCharModel());
				index++;
			}
			foreach(CharController cc in inFormation.CharList) {
				if(cc.IsLeader) continue;
				charaList[index] = new AuthCharaData(cc.MainModelName, index+1, "A");
				charaList[index].SetCharaObj(cc.TransferCharModel());
				index++;
			}
			// The voice candidates are every char except those with IsFriend set.
			lstVoiced.AddRange(inFormation.CharList);
			lstVoiced.RemoveAll(item => {
				bool check = true;
				return item.IsFriend == check;
			});
		}

		AuthData data = new AuthData(inAuthName, charaList, null, null);
		AuthManager.AuthInitialize(data, Vector3.zero, null);
		// The battle camera is turned off and the char manager deactivated while the sequence
		// plays; FinishAuth reactivates only the char manager.
		cameraManager.RequestCamera(CameraManager.CAMERA_TYPE.OFF, 0f);

		AuthManager.Play();
		charManager.SetActive(false);

		playingAuthType = AUTH_TYPE.WIN;
		// The voice plays only when the name equals WinAuthName, so the PVP lose sequence stays
		// silent. Range(0, Count) excludes Count, so any candidate can be picked.
		if (inAuthName == WinAuthName && lstVoiced.Count > 0) {
			lstVoiced[UnityEngine.Random.Range(0, lstVoiced.Count)].PlayVoice(VOICE_TYPE.WIN01);
		}
	}

	/// <summary>
	/// Returns false with no side effects when the formation has no boss auth name, another
	/// sequence is running or there is no boss-type char. On success it pauses the game at normal
	/// time scale and records BOSS; FinishAuth restores the lights, cutin, GUI and speed.
	/// </summary>
	public bool PlayBossAuth(FormationController inFormation) {
		if (string.IsNullOrEmpty(inFormation.BossAuthName)) {
			return false;
		}
		if(playingAuthType != AUTH_TYPE.NONE) {
			return false;
		}
		List<CharController> lstBoss = new List<CharController>();
		foreach(CharController cc in inFormation.CharList) {
			if(cc.CharType.IsBossType()) {
				lstBoss.Add(cc);
			}
		}
		if(lstBoss.Count == 0) {
			return false;
		}

		AuthCharaData[] charaList = new AuthCharaData[lstBoss.Count];
		for(int index=0; index < charaList.Length; ++index) {
			charaList[index] = new AuthCharaData(lstBoss[index].MainModelName, index+1, "A");
			// Option effects are switched off while the model is duplicated and back on
			// afterwards, so the copy is taken without them; effects 2, 3 and 4 are then
			// instantiated onto the copy.
			lstBoss[index].SetBattleOptionEffect(false);
			charaList[index].SetCharaObj(lstBoss[index].DuplicateCharModel());
			lstBoss[index].SetBattleOptionEffect(true);
			lstBoss[index].InstantiateOptionEffect(charaList[index].Obj,2);
			lstBoss[index].InstantiateOptionEffect(charaList[index].Obj,3);
			lstBoss[index].InstantiateOptionEffect(charaList[index].Obj,4);
		}
		
		AuthData data = new AuthData(inFormation.BossAuthName, charaList, null, null);
		AuthManager.AuthInitialize(data, Vector3.zero, null);
		AuthManager.Play();
		stageManager.PushStageLight(false);
		charBattleGUIManager.SetActiveRegularInfo(false, false);

		// The cutin shows the first boss found. On the last wave of LASTBOSS, the running
		// last-boss cutin is stopped and replaced; RAID_GUILD also passes the raid support users,
		// and other types pass null.
		if(gameType == GAME_TYPE.LASTBOSS && IsLastWave) {
			// ラスボスのカットイン上書き
			charBattleGUIManager.StopLastBossInCutin();
			charBattleGUIManager.StartLastBossAuthCutin(lstBoss[0]);
		}
		else {
			charBattleGUIManager.StartBossAuthCutin(lstBoss[0],gameType == GAME_TYPE.RAID_GUILD?questData.raidSupportUserList:null);
		}
		timeStopManager.SetGameStop(true);
		IsTimeScale = false;

		playingAuthType = AUTH_TYPE.BOSS;

		return true;
	}

	/// <summary>
	/// Tries the available chars in order and stops at the first whose soul art accepts an escape
	/// auth, which pushes the stage light and records ESCAPE. If none accepts, playingAuthType
	/// stays NONE.
	/// </summary>
	private void PlayLoseAuth(FormationController inFormation) {
		if(inFormation == null) {
			return;
		}
		if(playingAuthType != AUTH_TYPE.NONE) {
			return;
		}
		foreach(CharController cc in inFormation.CharList) {
			if(!cc.IsAvailable()) continue;

			if(cc.SoulArts.CheckEscapeAuth(true)) {
				stageManager.PushStageLight(false);
				playingAuthType = AUTH_TYPE.ESCAPE;
				break;
			}
		}
	}
	/// <summary>
	/// Like PlayLoseAuth but checks every char, available or not, for a defeat auth. While PLAYING
	/// it also pauses the GUI, game and speed, and ProjectUpdate ends it once AuthManager reports
	/// finished; from RESULT_START it only records DEFEAT.
	/// </summary>
	public void PlayDefeatAuth(FormationController inFormation) {
		if(inFormation == null) {
			return;
		}
		if(playingAuthType != AUTH_TYPE.NONE) {
			return;
		}
		foreach(CharController cc in inFormation.CharList) {
			if(cc.SoulArts.CheckDefeatAuth(true)) {
				stageManager.PushStageLight(false);
				playingAuthType = AUTH_TYPE.DEFEAT;
				if(gameState == GAME_STATUS.PLAYING) {
					charBattleGUIManager.SetActiveRegularInfo(false, false);
					timeStopManager.SetGameStop(true);
					IsTimeScale = false;
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Destroys the current auth and pops the stage light, then undoes its pause. BOSS restores the
	/// GUI, game and time scale; DEFEAT does the same and resets the camera only while still
	/// PLAYING; WIN reactivates the char manager. With NONE it only resets the field, so a second
	/// call does nothing more.
	/// </summary>
	public void FinishAuth() {
		if(playingAuthType != AUTH_TYPE.NONE) {
			AuthManager.AuthDestroy(true);
			stageManager.PopStageLight();
			if(playingAuthType == AUTH_TYPE.BOSS) {
				charBattleGUIManager.StopBossAuthCutin();

				charBattleGUIManager.SetActiveRegularInfo(true, false);
				timeStopManager.SetGameStop(false);
				IsTimeScale = true;
			}
			else if(playingAuthType == AUTH_TYPE.DEFEAT) {
				if(gameState == GAME_STATUS.PLAYING) {
					charBattleGUIManager.SetActiveRegularInfo(true, false);
					timeStopManager.SetGameStop(false);
					IsTimeScale = true;

					cameraManager.RequestCamera(CameraManager.CAMERA_TYPE.PLAYING, 0f);
				}
			}
			else if(playingAuthType == AUTH_TYPE.WIN) {
				charManager.SetActive(true);
			}
		}
		playingAuthType = AUTH_TYPE.NONE;
	}

	/// <summary>
	/// A win requests WinAuthName and a PVP loss requests the lose auth; any other outcome requests
	/// nothing.
	/// </summary>
	private void LoadReqWinAuth() {
		// 勝った時のオーソリを非同期でロード開始する
		if(winState == WIN_STATE.FRIEND_WIN) {
			AuthManager.AuthLoadReq(WinAuthName, 0);
		} else if(winState == WIN_STATE.FRIEND_LOSE && gameType == GAME_TYPE.PVP) {
			AuthManager.AuthLoadReq(LoseAuthName, 0);
		}
	}

	/// <summary>
	/// Must run before anything else. It stores every collaborator and resets all per-battle state:
	/// PREPARATION, restPlayTime equal to the limit, wave 0, provePhase 1 and no auth. IsTimeScale
	/// is set through the property, so TimeManager.TimeScale is reset to speedRate 1.
	/// </summary>
	public void Initialize(TeamManager inTeamManager, CharManager inCharManager, TimeStopManager inTimeStopManager, CharBattleGUIManager inCharBattleGUIManager, DeathTimeStopManager indeathTimeStopManager, CameraManager inCameraManager, StageManager inStageManager, CbComboManager inCbComboManager, SkillManager inSkillManager, BulletManager inBulletManager, MultiDataManager inMultiDataManager, BattleResultGUIManager inResultGUIManager, CharBattleUserData inUserData, CharBattleQuestData inQuestData, int inPlayTime, GAME_TYPE inType) {
		teamManager = inTeamManager;
		charManager = inCharManager;
		timeStopManager = inTimeStopManager;
		charBattleGUIManager = inCharBattleGUIManager;
		deathTimeStopManager = indeathTimeStopManager;
		cameraManager = inCameraManager;
		stageManager = inStageManager;
		comboManager = inCbComboManager;
		skillManager = inSkillManager;
		bulletManager = inBulletManager;
		multiDataManager = inMultiDataManager;
		resultGUIManager = inResultGUIManager;

		userData = inUserData;
		questData = inQuestData;

		gameState = GAME_STATUS.PREPARATION;
		playTime = new ScrFloat(inPlayTime);
		restPlayTime = new ScrFloat(playTime.Val);
		pastPlayTime = new ScrFloat(0f);
		winState = WIN_STATE.UNDECIDED;
		speedRate = 1f;
		IsTimeScale = true;
		deathSlowRate = SceneCharBattle.BattleParam.deathSlowRate;

		gameType = inType;
		isTutorial = false;
		isRetire = false;
		isContinue = false;
		playingAuthType = AUTH_TYPE.NONE;


		backUpAutoButton = SceneCharBattle.SceneParam.autoBattle;
		backUpSpdButton = SceneCharBattle.SceneParam.battleSpeedUp;
		nowSpeedType = SceneCharBattle.SceneParam.nowSpeedType;

		clearRank = 0;
		maxDamage = new ScrInt(0);
		totalDamage = new ScrLong(0);
		provePhase = new ScrInt(1);

		pvpEndParam = null;

		maxWave = nowWave = 0;

	}

	/// <summary>
	/// Needs the friend formation in place. MULTI_COOP uses its own win auth; otherwise a party of
	/// 6 or more, a party of 3 or fewer, and a party of 4 or 5 each map to one name, so a 5-member
	/// party gets the last. PVP also loads the lose auth bundle.
	/// </summary>
	public void LoadAsset() {
		if(gameType == GAME_TYPE.MULTI_COOP) {
			WinAuthName = "AT@AT_OT_0003_";
		}
		else {
			FormationController friendFormation = teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation;
			if(friendFormation.CharList.Count >= 6) {
				WinAuthName = "AT@AT_OT_0002_";
			}
			else if(friendFormation.CharList.Count <= 3) {
				WinAuthName = "AT@AT_OT_0004_";
			}
			else {
				WinAuthName = "AT@AT_OT_0001_";
			}
		}

		AssetUtil.LoadAssetBundle("CharBattle/Auth/" + WinAuthName, SceneManager.GetInstance().Scene.GetType());
		if(gameType == GAME_TYPE.PVP) {
			AssetUtil.LoadAssetBundle("CharBattle/Auth/" + LoseAuthName, SceneManager.GetInstance().Scene.GetType());
		}
	}

	/// <summary>
	/// Per-frame step of the state machine; PREPARATION, READY and CONTINUE do nothing here and
	/// wait for Ready, Start and Continue.
	/// </summary>
	public void ProjectUpdate() {
		switch (gameState) {
		case GAME_STATUS.PREPARATION:
			break;
		case GAME_STATUS.READY:
			break;
		case GAME_STATUS.PLAYING:
			// A defeat sequence started mid-battle is ended here once the auth reports finished,
			// which restores play.
			if (playingAuthType == AUTH_TYPE.DEFEAT && AuthManager.IsFinished()) FinishAuth();

			// フォーメーションチェンジ中はスタートしないようにしないといけない気がするが、
			// アニメーションステートの自作が必要になるので、きちんと処理されるまで次段を止める
			if (isContinue) {
				// isContinue is set when the continue window opens and cleared on the first
				// PLAYING frame after Continue, so CheckWin skips exactly that frame.
				isContinue = false;
			}
			else if (charBattleGUIManager.CheckPauseAbort()) {
				charBattleGUIManager.ClosePauseWindow();
				winState = WIN_STATE.RETIRE;
				gameState = GAME_STATUS.RESULT_CHECK;
			}
			else if(multiDataManager != null && multiDataManager.IsRetire) {
				winState = WIN_STATE.RETIRE;
				gameState = GAME_STATUS.RESULT_CHECK;
			}
			else {
				CheckWin();
			}
			break;
		case GAME_STATUS.RESULT_CHECK:
			// Time scale returns to 1 for the whole result phase.
			IsTimeScale = false;
			// RETIRE goes straight to RESULT. PVP reports SUCCESS with isWin false and an empty
			// counter, and other types report CANCEL with time -1; MULTI_COOP also logs out of
			// matching.
			if (winState == WIN_STATE.RETIRE) {
				gameState = GAME_STATUS.RESULT;
				if(gameType == GAME_TYPE.PVP) {
					DataManager.SetPvpQuestEnd(new DataManager.ParamPvpQuestEnd() {
						status = QuestStatus.SUCCESS,
						clearTime = 0,
						questResult = new DataManager.QuestPlayCounter(),
						isWin = false,
					});
				}
				else {
					DataManager.SetQuestEND(QuestStatus.CANCEL, -1, 0, MakeQuestPlayCounter(), 0, 0);
				}
				SceneManager.GetInstance().SetTipsType(SceneManager.TIPS_TYPE.GAMEOVER);

				if(gameType == GAME_TYPE.MULTI_COOP) {
					MatchingManager.Logout();
				}

				// The GUI's speed button and speed type are kept so Dest can save them for PVP.
				backUpSpdButton = charBattleGUIManager.SpeedButton;
				nowSpeedType = charBattleGUIManager.NowSpeedType;
			}
			else {
				//通信対戦中はホストのみのリザルト処理で同期。
				if(IsMultiMatching && !multiDataManager.IsMaster) {
					// A non-host stays in RESULT_CHECK frame after frame until the host's state is
					// a win or loss. It then adopts that state and recomputes the clear rank if
					// the adopted state is a win.
					WIN_STATE remoteWinState = multiDataManager.GetReceivedWinState(multiDataManager.MasterIndex);
					if(remoteWinState == WIN_STATE.UNDECIDED || remoteWinState == WIN_STATE.RETIRE) {
						break;
					}

					if (winState != remoteWinState) {	
						winState = remoteWinState;			
						//トレーニングミッション用の処理
						if (winState == WIN_STATE.FRIEND_WIN) {
							CalcClearRank();
						}
					}
				}

				// The death slow rate goes to the char manager before RESULT_WAIT applies it to
				// motion and models.
				charManager.SetForDeathTimeRate(deathSlowRate);

				nowSpeedType = charBattleGUIManager.NowSpeedType;
				// ResetToggleButton takes the backups by ref; speed type 1 is forced and the
				// toggles are disabled for the result.
				charBattleGUIManager.ResetToggleButton(ref backUpAutoButton, ref backUpSpdButton);
				charBattleGUIManager.SetNowSpeedType(1);
				charBattleGUIManager.ActiveToggleButton(false);
				// When no continue is possible, the quest end is sent now by type; otherwise it is
				// sent only when the player declines in Continue(false).
				if (CheckDisableContinue()) {
					if (GameTypeExt.IsRaidType(gameType)) {
						DataManager.ParamRaidQuestEnd param = new DataManager.ParamRaidQuestEnd();
						param.status = QuestStatus.SUCCESS;
						param.clearTime = Mathf.FloorToInt(pastPlayTime.Val);
						param.questResult = MakeQuestPlayCounter();
						// The boss is the first char of the enemy formation, and the damage sent
						// is its HP drop in this battle: 10000 at entry and 7000 now sends 3000.
						CharController boss = teamManager.GetTeamByType(TeamController.TEAM_TYPE.ENEMY).CurrentFormation.CharList[0];
						param.addDamage = questData.bossNowHp - boss.Hp;
						DataManager.SetRaidQuestEnd(param);
					}
					else if(gameType == GAME_TYPE.CHALLENGE) {
						DataManager.ParamChallengeQuestEnd param = new DataManager.ParamChallengeQuestEnd();
						param.status = QuestStatus.SUCCESS;
						param.clearTime = Mathf.FloorToInt(pastPlayTime.Val);
						param.questResult = MakeQuestPlayCounter();
						CharController boss = teamManager.GetTeamByType(TeamController.TEAM_TYPE.ENEMY).CurrentFormation.CharList[0];
						param.challengeBossHp = boss.Hp;
						if(boss.PartsList.Count > 0) {
							param.challengeBossPartsHp = new List<int>();
							foreach(CharPartsController part in boss.PartsList) {
								param.challengeBossPartsHp.Add(part.Hp);
							}
						}
						DataManager.SetChallengeQuestEnd(param);
					}
					else if (gameType == GAME_TYPE.PVP) {
						// Reuses the record CheckWin filled with HP lists and damage; a fresh one
						// is made if CheckWin did not build it.
						DataManager.ParamPvpQuestEnd param = pvpEndParam;
						if(param == null) {
							param = new DataManager.ParamPvpQuestEnd();
						}
						param.status = QuestStatus.SUCCESS;
						param.clearTime = Mathf.FloorToInt(pastPlayTime.Val);
						param.questResult = new DataManager.QuestPlayCounter();
						param.isWin = winState == WIN_STATE.FRIEND_WIN;
						DataManager.SetPvpQuestEnd(param);
					}
					else {
						// Defaults to FAIL with time -1; a win sends SUCCESS with whole elapsed
						// seconds, so 83.7 seconds sends 83.
						QuestStatus dmClear = QuestStatus.FAIL;
						int dmTime = -1;
						if (winState == WIN_STATE.FRIEND_WIN) {
							dmClear = QuestStatus.SUCCESS;
							dmTime = Mathf.FloorToInt(pastPlayTime.Val);
						}
						else {
							SceneManager.GetInstance().SetTipsType(SceneManager.TIPS_TYPE.GAMEOVER);
						}					
						DataManager.SetQuestEND(dmClear, dmTime, clearRank, MakeQuestPlayCounter(), GetScore(), ProvePhase);
					}	

					// At any quality level other than 0, the result cutin bundle and auth are
					// requested now; at level 0 they are requested in RESULT_WAIT after memory is
					// freed.
					if (QualitySettings.GetQualityLevel() != 0) {
						AssetUtil.LoadAssetBundle("CharBattle/GUI/" + ResultCutinName, SceneManager.GetInstance().Scene.GetType(), 10);
						LoadReqWinAuth();
					}
				}
				gameState = GAME_STATUS.RESULT_WAIT;
			}
			break;
		case GAME_STATUS.RESULT_WAIT:
			// Nothing happens while a death time stop runs. Motion and models run at
			// 1/deathSlowRate, so a rate of 2 plays them at half speed, until CheckResultStart
			// allows the result and full speed is restored.
			if(!deathTimeStopManager.IsDeathStop()) {
				MotionManager.SetALLMotionSpeed(1f/deathSlowRate);
				ModelManager.SetAllSpeed(1f/deathSlowRate);
				if (CheckResultStart()) {
					MotionManager.SetALLMotionSpeed(1f);
					ModelManager.SetAllSpeed(1f);

					// All battle activity is cleared before the result: actions, effects, buffs,
					// combo, bullets and the regular GUI.
					charManager.DisableAllAction();
					charManager.HideAllEffects();
					charManager.ClearAllBuff();
					comboManager.CutCombo();
					bulletManager.Clear();
					charBattleGUIManager.SetActiveRegularInfo(false, false);

					if (CheckDisableContinue()) {
						// At low quality, the battle GUI children and resident assets are released
						// and a collection is forced before the result assets load.
						if(QualitySettings.GetQualityLevel() == 0) {
							charBattleGUIManager.DestChild();
							SceneCharBattle.UnloadResidentAsset();
							Resources.UnloadUnusedAssets();
							System.GC.Collect();
							AssetUtil.LoadAssetBundle("CharBattle/GUI/" + ResultCutinName, SceneManager.GetInstance().Scene.GetType(), 10);
							LoadReqWinAuth();
						}
						gameState = GAME_STATUS.RESULT_START;
					}
					else {
						// A loss that allows continuing opens the continue window and waits in
						// CONTINUE for Continue.
						gameState = GAME_STATUS.CONTINUE;
						isContinue = true;
						charBattleGUIManager.OpenContinueWindow();
					}
				}
			}
			break;
		case GAME_STATUS.RESULT_START:
			// Waits each frame until every bundle requested for the scene has loaded, so the cutin
			// and auth below are available.
			if(AssetUtil.IsLoadingAssetBundle(SceneManager.GetInstance().Scene.GetType())) {
				break;
			}

			if(gameType == GAME_TYPE.LASTBOSS && questData.disableResult) {
				//ラスボスで結果表示しない
			} else {
				// The clear rank is shown only when the quest asks for it; otherwise -1 is passed.
				charBattleGUIManager.StartResultCutin(ResultCutinName, winState == WIN_STATE.FRIEND_WIN, questData.dispClearRank?clearRank:-1);
			}
			charBattleGUIManager.WaveDispInvisible();
			// On a win the enemy defeat sequence is tried first; if it starts, PlayWinAuth returns
			// early because a sequence is already recorded.
			if (winState == WIN_STATE.FRIEND_WIN) {
				PlayDefeatAuth(teamManager.GetTeamByType(TeamController.TEAM_TYPE.ENEMY).CurrentFormation);
				PlayWinAuth(WinAuthName, teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation);
				resultGUIManager.Load();

				//ラスボスで結果表示しない場合はリザルトBGMを流さない
				if(gameType == GAME_TYPE.LASTBOSS && questData.disableResult) {
				} else {
					SoundManager.PlayBGM(DefaultResultBGM);
				}
			}
			else if(winState == WIN_STATE.FRIEND_LOSE) {
				// Losses in raid or CHALLENGE try the enemy escape sequence and load the result
				// GUI. A PVP loss plays the lose auth through PlayWinAuth. Other losses try the
				// escape sequence only on time-out.
				if(GameTypeExt.IsRaidType(gameType) || gameType == GAME_TYPE.CHALLENGE) {
					PlayLoseAuth(teamManager.GetTeamByType(TeamController.TEAM_TYPE.ENEMY).CurrentFormation);
					resultGUIManager.Load();
				}
				else if(gameType == GAME_TYPE.PVP) {
					PlayWinAuth(LoseAuthName, teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation);
					resultGUIManager.Load();
					SoundManager.PlayBGM(PvpLoseResultBGM);
				}
				else if(restPlayTime.Val <= 0f) {
					PlayLoseAuth(teamManager.GetTeamByType(TeamController.TEAM_TYPE.ENEMY).CurrentFormation);
				}
			}
			// RESULT is entered whether or not a sequence started.
			gameState = GAME_STATUS.RESULT;
			break;
		case GAME_STATUS.CONTINUE:
			break;
		case GAME_STATUS.RESULT:
			// Busy while the result cutin animates or a result auth is unfinished; outside
			// MULTI_COOP a touch stops the cutin and ends the wait, unless LASTBOSS hides the
			// result.
			bool isBusy = false;
			if(charBattleGUIManager.IsPlayingResultAnime()) {
				isBusy = true;
			}
			else if(IsPlayResultAuth && !AuthManager.IsFinished()) {
				isBusy = true;
			}

			if(isBusy && gameType != GAME_TYPE.MULTI_COOP) {
				//ラスボスで結果表示しない場合はリザルトカットインスキップしない
				if(gameType == GAME_TYPE.LASTBOSS && questData.disableResult) {
					//なにもしない
				} else if(InputManager.GetAnyTouchDown()) {
					charBattleGUIManager.StopResultCutin();
					isBusy = false;
				}
			}

			if(!isBusy) {
				bool flgSuccessOpen = false;
				// Wins, and losses in raid, CHALLENGE or PVP, open the result with true. On
				// success the battle GUI and resident assets are released and the screen sleep
				// timeout returns to the system setting; other outcomes open it with false.
				if (winState == WIN_STATE.FRIEND_WIN ||
					(winState == WIN_STATE.FRIEND_LOSE &&	(GameTypeExt.IsRaidType(gameType) || gameType == GAME_TYPE.CHALLENGE || gameType == GAME_TYPE.PVP))) {
					flgSuccessOpen = resultGUIManager.Open(true);
					if(flgSuccessOpen) {
						charBattleGUIManager.Dest();
						SceneCharBattle.UnloadResidentAsset();
						Screen.sleepTimeout = (int)SleepTimeout.SystemSetting;
					}
				}
				else {
					flgSuccessOpen = resultGUIManager.Open(false);
				}

				// 通信対戦通信切断
				if(flgSuccessOpen && gameType == GAME_TYPE.MULTI_COOP) {
					MatchingManager.Logout();
					if(multiDataManager != null) {
						multiDataManager.Finish();
					}
				}
			}
			break;
		}
	}
	//----------------------------------------------------------------
	public void Dest() {
		FinishAuth();

		// SPDボタンの保存、VSのみ判定
		if(gameType == GAME_TYPE.PVP) {
			if(DataManager.GetOptionData().battleOption.battleSpeedUpPvp != backUpSpdButton || DataManager.GetOptionData().battleOption.speedTypePvP != nowSpeedType) {
				DataManager.GetOptionData().battleOption.battleSpeedUpPvp = backUpSpdButton;
				DataManager.GetOptionData().battleOption.speedTypePvP = nowSpeedType;
				DataManager.SaveOptionData();
			}
		}
	}
	//----------------------------------------------------------------
	public void Ready() {
		// Works only from PREPARATION: it holds a system stop and counts the first wave, so
		// nowWave becomes 1. Calls in any other state are ignored.
		if (gameState == GAME_STATUS.PREPARATION) {
			gameState = GAME_STATUS.READY;
			timeStopManager.SetSystemStop(true);
			AddWave();
		}
	}
	//----------------------------------------------------------------
	public void Start() {
		// Works only from READY: it releases the system stop held since Ready, shows the GUI,
		// starts the camera and run cutin, and restores the saved toggles and speed.
		if (gameState == GAME_STATUS.READY) {
			gameState = GAME_STATUS.PLAYING;
			charBattleGUIManager.SetActiveAll(true, false);
			timeStopManager.SetSystemStop(false);
			cameraManager.RequestCamera(CameraManager.CAMERA_TYPE.START, 0f);
			charBattleGUIManager.StartStartRunCutin(teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation, gameType == GAME_TYPE.MULTI_COOP);
			charBattleGUIManager.SetToggleButton(backUpAutoButton, backUpSpdButton);
			charBattleGUIManager.SetNowSpeedType(nowSpeedType);
		}
	}



	/// <summary>
	/// A continue is offered only for a non-win outside MULTI_COOP, raid, CHALLENGE and PVP, with
	/// time left and the quest allowing it. PROVE always ends as a win, so it never offers one.
	/// </summary>
	private bool CheckDisableContinue() {
		if(winState == WIN_STATE.FRIEND_WIN || gameType == GAME_TYPE.MULTI_COOP || GameTypeExt.IsRaidType(gameType) || gameType == GAME_TYPE.CHALLENGE || gameType == GAME_TYPE.PVP || restPlayTime.Val <= 0f || questData.disableContinue) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Has effect only in CONTINUE. With isDone true, it revives the friend side and blows back and
	/// stuns the enemies; with false, it sends the FAIL quest end and goes to RESULT_START.
	/// </summary>
	public void Continue(bool isDone) {
		if (gameState == GAME_STATUS.CONTINUE) {
			if (isDone) {
				gameState = GAME_STATUS.PLAYING;
				foreach (TeamController cc in teamManager.TeamList) {
					FormationController fc = cc.CurrentFormation;
					if (fc == null) {
						continue;
					}
					if (cc.TeamType == TeamController.TEAM_TYPE.FRIEND) {
						// Friends get 12 action energy, reserve members are hidden at full HP, and
						// the formation revives; in MULTI_COOP the char and reserve buttons are
						// left as they are.
						fc.AddActionEnergy(12, 0f);
						for (int i=0; i < fc.CharList.Count; ++i) {
							CharController c = fc.CharList[i];
							c.ResetOnContinue();
							if (c.IsReserver) {
								c.UnitStatus = UnitBase.UNIT_STATUS.HIDE;
								c.ReflectHp(c.Mhp, false);
							}
							if(gameType != GAME_TYPE.MULTI_COOP) {
								charBattleGUIManager.SetCharButton(i,c);
							}
						}
						if(gameType != GAME_TYPE.MULTI_COOP) {
							charBattleGUIManager.SetActiveReserverButton(true);
						}
						fc.Revive(-1f);
					}
					else {
						// Enemies have their leader skill and abilities applied again; each then
						// gets a large forward blow and a 3 second stun as skill debuffs.
						fc.SetLeaderSkill();
						foreach (CharController c in fc.CharList) {
							c.AlreadySetAbility = false;
							c.SetAbility();
							BuffParameter buffParam = new BuffParameter();
							buffParam.category = BuffParameter.BUFF_CATEGORY.SKILL;
							buffParam.type = BuffParameter.PAEAMETER_TYPE.DEBUFF;
							buffParam.DurationTime = BlowParameter.type2Time(BlowParameter.BLOW_TYPE.LARGE);
							buffParam.blowParam = new BlowParameter(Vector3.forward, BlowParameter.BLOW_TYPE.LARGE);
							c.AddBlow(buffParam);
							BuffParameter abnormalCancelBuff = new BuffParameter();
							abnormalCancelBuff.category = BuffParameter.BUFF_CATEGORY.SKILL;
							abnormalCancelBuff.type = BuffParameter.PAEAMETER_TYPE.DEBUFF;
							abnormalCancelBuff.DurationTime = 3.0f;
							abnormalCancelBuff.abnormalParam = new AbnormalParameter(AbnormalStatus.TYPE.STUN);
							c.AddBuff(abnormalCancelBuff);
						}
					}
				}
			
				// The skill interval is set to 1, the time scale and GUI are restored, and
				// winState is cleared so CheckWin can decide again.
				skillManager.SkillInterval = 1f;

				IsTimeScale = true;
				charBattleGUIManager.SetActiveRegularInfo(true, false);
				charBattleGUIManager.SetToggleButton(backUpAutoButton, backUpSpdButton);
				charBattleGUIManager.SetNowSpeedType(nowSpeedType);
				winState = WIN_STATE.UNDECIDED;
			}
			else {
				// Declining reports FAIL with time -1, and MakeQuestPlayCounter returns an empty
				// counter because the state is not a win. LoadReqWinAuth requests nothing here
				// because the state is a loss outside PVP.
				DataManager.SetQuestEND(QuestStatus.FAIL, -1, clearRank, MakeQuestPlayCounter(), GetScore(), ProvePhase);
				SceneManager.GetInstance().SetTipsType(SceneManager.TIPS_TYPE.GAMEOVER);
				
				if(QualitySettings.GetQualityLevel() == 0) {
					charBattleGUIManager.DestChild();
					SceneCharBattle.UnloadResidentAsset();
					Resources.UnloadUnusedAssets();
					System.GC.Collect();
				}

				AssetUtil.LoadAssetBundle("CharBattle/GUI/" + ResultCutinName, SceneManager.GetInstance().Scene.GetType(), 10);
				LoadReqWinAuth();

				gameState = GAME_STATUS.RESULT_START;
			}
		}
	}

	/// <summary>
	/// In multi matching, the passed delta is replaced by unscaled frame time, so the speed setting
	/// does not speed up the clock. The clock runs only while PLAYING, the friend formation is in
	/// BATTLE and nothing is stopped; with a 180 limit and 200 elapsed, restPlayTime is 0, and
	/// PROVE never lowers it.
	/// </summary>
	public void DoCount(float deltaTime) {
		if (IsMultiMatching) {
			deltaTime = Time.unscaledDeltaTime;
		}
		FormationController friendFormation = teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation;
		if (gameState == GAME_STATUS.PLAYING && friendFormation.FormState == FormationController.FORMATION_STATE.BATTLE && !timeStopManager.IsAnyStop()) {
			pastPlayTime.Val += deltaTime;

			if(gameType != GAME_TYPE.PROVE) {
				restPlayTime.Val = Mathf.Max(0f, playTime.Val-pastPlayTime.Val);
			}
		}
	}

	/// <summary>
	/// Called by Ready for the first wave; in multi matching it also calls the multi manager's
	/// ReqSendDcForce.
	/// </summary>
	public void AddWave() {
		nowWave++;

		if (IsMultiMatching) {
			multiDataManager.ReqSendDcForce();
		}
	}



	/// <summary>
	/// RESULT_WAIT goes on only when no char is still dying, no bundle is loading, multi players
	/// agree on winState and the PVP finish display is over; the first failed check returns false.
	/// </summary>
	private bool CheckResultStart() {
		if (charManager.IsForDeathExist()) {
			return false;
		}

		if(AssetUtil.IsLoadingAssetBundle(SceneManager.GetInstance().Scene.GetType())) {
			return false;
		}

		if(IsMultiMatching && !multiDataManager.CheckWinStateSync(winState)) {
			return false;
		}

		if(gameType == GAME_TYPE.PVP && charBattleGUIManager.IsPlayingPvpFinish()) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Reserve use needs PLAYING and no death stop. When the GUI refuses, it is still allowed if
	/// the friend formation has no available member.
	/// </summary>
	public bool CheckEnableReserver() {
		if (gameState != GAME_STATUS.PLAYING) {
			return false;
		}
		if (deathTimeStopManager.IsDeathStop()) {
			return false;
		}
		if(!charBattleGUIManager.CheckEnableReserver()) {
			FormationController fc = teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation;
			//メンバーがいなければオーダー不可
			if (!fc.IsAvailable()) {
				return true;
			}
			return false;
		}
		return true;
	}
}
