/*
 * Keeps a multiplayer session of three peer slots in step by packing local changes into
 * MessagePack frames, sending them through MatchingManager and applying frames that arrive.
 * Callers queue chat, player info, HP, buffs and unit events with the ReqSend methods into two
 * reused buffers: multiDataNoDc goes out unreliably and multiDataDc reliably. ProjectUpdate limits
 * each buffer to one send per SEND_INTERVAL and forces a keepalive send during game sync. Each
 * sent frame is also queued in sendHistory and applied locally once the average round-trip time
 * has elapsed. RecvData runs peer frames through the same Reflect methods and defers unit events
 * while time is stopped; peer timeouts hand characters to AI and move the master index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MsgPack.Serialization;
using Ionic.Zlib;

public class MultiDataManager : ProjectBehaviour {

	public struct MultiUserData {
		public string userName;
		public int userLevel;
		public string friendId;
		public int frontNicknameId;
		public int backNicknameId;
		public int setNicknameId;
		public int randomSeed;
		
		/// <summary>
		/// Copies the profile fields and draws a new randomSeed from a System.Random seeded with
		/// the hash of a random HSV colour, so each construction gets its own seed.
		/// </summary>
		public MultiUserData(UserData inUserData) {
			userName = inUserData.name;
			userLevel = inUserData.userLevel;
			friendId = inUserData.friendId;
			frontNicknameId = inUserData.frontNicknameId;
			backNicknameId = inUserData.backNicknameId;
			setNicknameId = inUserData.setNicknameId;
			randomSeed = new System.Random(UnityEngine.Random.ColorHSV().GetHashCode()).Next();
		}
	}

	public struct MultiUserOption {
		public bool consumeStamina;
		public bool skipSoulArtsAuth;
	}

	/// <summary>
	/// Every CbMultiData starts with this header, and IsValid drops any unpacked frame whose header
	/// differs.
	/// </summary>
	private static readonly string DATA_HEADER = "XRPY";
	/// <summary>
	/// RecvData reads each incoming frame into a zeroed buffer of this many bytes.
	/// </summary>
	private static readonly int MAX_BYTE_NUM = 400;
	/// <summary>
	/// Minimum seconds between two sends from the same buffer.
	/// </summary>
	private static readonly float SEND_INTERVAL = 0.25f;
	/// <summary>
	/// Seconds of sync time without a successful send after which ProjectUpdate forces an
	/// unreliable frame.
	/// </summary>
	private static readonly float KEEPALIVE_INTERVAL = 1.0f;
	/// <summary>
	/// A peer whose timeOutCount goes above this counts as logged out; an explicit logout sets the
	/// count to this plus one.
	/// </summary>
	private static readonly float TIMEOUT_SEC = 10f;

	/// <summary>
	/// Sent as a byte in CbMultiDataUnitEvent.eventType, so the member order is the wire value and
	/// must match on every peer.
	/// </summary>
	private enum UnitEventType {
		ACTION_START,
		ACTION_RESTART,
		CLASSSKILL_START,
		SOULARTS_ORDER,
		SOULARTS_START,
		REVIVE_ORDER,
		REVIVE,
	}

	private struct CbMultiDataChat {
		public byte playerPos;
		public int stampId;
		public CbMultiDataChat(int inPlayerPos, int inStampId) {
			playerPos = (byte)inPlayerPos;
			stampId = inStampId;
		}
	}
	
	/// <summary>
	/// One player's profile and deck as sent during matching; the constructor builds new
	/// UserCharaData and UserMediumData entries from the edit data and narrows position, class and
	/// matching index to bytes.
	/// </summary>
	private struct CbMultiDataPlayerInfo {
		public bool ready;
		public MultiUserData userData;
		public byte playerPos;
		public byte matchingClass;
		public byte matchingIndex;
		public List<UserCharaData> charDataList;
		public int leader;
		public List<UserMediumData> mediumList;
		public CityRateParam cityParam;
		public MultiUserOption userOption;

		public CbMultiDataPlayerInfo(bool inReady, int inPlayerPos, MediumData.MATCHING_CLASS inMatchingClass, CharBattleEditDatas inEditChar, UserData inUserData, MultiUserOption inUserOption) {
			ready = inReady;
			userData = new MultiUserData(inUserData);
			playerPos = (byte)inPlayerPos;
			matchingClass = (byte)inMatchingClass;
			matchingIndex = (byte)inEditChar.MatchingIndex;
			charDataList = new List<UserCharaData>();
			for (int i = 0; i < inEditChar.charDataList.Count; i++) {
				charDataList.Add(new UserCharaData(inEditChar.charDataList[i]));
			}
			leader = inEditChar.leader;
			mediumList = new List<UserMediumData>();
			for (int i = 0; i < inEditChar.mediumList.Count; i++) {
				mediumList.Add(new UserMediumData(inEditChar.mediumList[i]));
			}
			cityParam = inEditChar.CityParam;
			userOption = inUserOption;
		}
	}

	private struct CbMultiDataUnitStatus {
		public int unitId;
		public int hp;
		public CbMultiDataUnitStatus(int inUnitId, int inHp) {
			unitId = inUnitId;
			hp = inHp;
		}
	}

	/// <summary>
	/// param carries a different value per event type: ACTION_START uses +1 or -1 as the auto flag,
	/// CLASSSKILL_START uses the skill index plus 0.1, soul arts events use the cost scale and
	/// revive events use the HP rate.
	/// </summary>
	private struct CbMultiDataUnitEvent {
		public int unitId;
		public byte eventType;
		public int targetId;
		public int randomSeed;
		public float param;
		public CbMultiDataUnitEvent(int inUnitId, UnitEventType inEventType, int inTargetId, int inRandomSeed, float inParam) {
			unitId = inUnitId;
			eventType = (byte)inEventType;
			targetId = inTargetId;
			randomSeed = inRandomSeed;
			param = inParam;
		}
	}

	/// <summary>
	/// category and paramType are narrowed to bytes and abType to a short, so the receiver casts
	/// them back to their enums in ReflectUnitBuff.
	/// </summary>
	private struct CbMultiDataUnitBuff {
		public int unitId;
		public byte category;
		public byte paramType;
		public short abType;
		public float durationTime;
		public float effect;
		public int recoverMask;
		public CbMultiDataUnitBuff(int inUnitId, BuffParameter.BUFF_CATEGORY inCategory, BuffParameter.PAEAMETER_TYPE inParamType, AbnormalStatus.TYPE inAbType, float inDurationTime, float inEffect, int inRecoverMask) {
			unitId = inUnitId;
			category = (byte)inCategory;
			paramType = (byte)inParamType;
			abType = (short)inAbType;
			durationTime = inDurationTime;
			effect = inEffect;
			recoverMask = inRecoverMask;
		}
	}

	/// <summary>
	/// The frame that is packed and sent; two instances serve as reused send buffers. Clear resets
	/// every field except header, so a buffer still passes IsValid after it is reused.
	/// </summary>
	private class CbMultiData {
		public string header;
		public float sendTime;
		public byte reliable;
		public byte nowWave;
		public byte winState;
		public List<CbMultiDataChat> chatData;
		public List<CbMultiDataPlayerInfo> playerInfo;
		public List<CbMultiDataUnitStatus> unitStatus;
		public List<CbMultiDataUnitBuff> unitBuff;
		public List<CbMultiDataUnitEvent> unitEvent;
		public CbMultiData() {
			header = DATA_HEADER;
			sendTime = 0f;
			reliable = 0;
			nowWave = 0;
			winState = 0;
			chatData = new List<CbMultiDataChat>();
			playerInfo = new List<CbMultiDataPlayerInfo>();
			unitStatus = new List<CbMultiDataUnitStatus>();
			unitBuff = new List<CbMultiDataUnitBuff>();
			unitEvent = new List<CbMultiDataUnitEvent>();
		}
		public void Clear() {
			sendTime = 0f;
			reliable = 0;
			nowWave = 0;
			winState = 0;
			chatData.Clear();
			playerInfo.Clear();
			unitStatus.Clear();
			unitBuff.Clear();
			unitEvent.Clear();
		}
		public bool IsValid() {
			return header == DATA_HEADER;
		}
	}

	/// <summary>
	/// Rebuilds a CharBattleEditDatas from received player info; the local deckData shadows the
	/// field and is only stored into it at the end.
	/// </summary>
	private class ReceivedUserData {
		public bool ready;
		public MultiUserData userData;
		public CharBattleEditDatas deckData;
		public MultiUserOption userOption;
		public ReceivedUserData(CbMultiDataPlayerInfo inPlInfo) {
			CharBattleEditDatas deckData = new CharBattleEditDatas();
			deckData.charDataList = new List<UserCharaData>();
			deckData.mediumList = new List<UserMediumData>();
			foreach(UserCharaData charData in inPlInfo.charDataList) {
				deckData.charDataList.Add(new UserCharaData(charData));
			}
			foreach(UserMediumData mediumData in inPlInfo.mediumList) {
				deckData.mediumList.Add(new UserMediumData(mediumData));
			}
			deckData.leader = inPlInfo.leader;
			deckData.matchingClass = (MediumData.MATCHING_CLASS)inPlInfo.matchingClass;
			deckData.CityParam = inPlInfo.cityParam;
			deckData.MatchingIndex = inPlInfo.matchingIndex;
			this.ready = inPlInfo.ready;
			this.userData = inPlInfo.userData;
			this.deckData = deckData;
			this.userOption = inPlInfo.userOption;
		}
	}

	/// <summary>
	/// Packed bytes of a sent frame and the seconds left before ProjectUpdate applies it locally.
	/// </summary>
	private class SendHistory {
		public byte[] data;
		public float delay;
		public SendHistory() {}
	}

	/// <summary>
	/// Keeps the sender's sendTime with the event, because a REVIVE stamps it onto the unit's
	/// UpdateStatusTime.
	/// </summary>
	private class ReservedUnitEvent {
		public CbMultiDataUnitEvent unitEvent;
		public float sendTime;
		public ReservedUnitEvent(CbMultiDataUnitEvent inEvent, float inSendTime) {
			unitEvent = inEvent;
			sendTime = inSendTime;
		}
	}

	private MultiChatGUIManager chatGUIManager;
	private MatchingGUIManager matchingGUIManager;
	private GameManager gameManager;
	private TeamManager teamManager;
	private FormationManager formationManager;
	private SkillManager skillManager;
	private TimeStopManager timeStopManager;

	/// <summary>
	/// Unreliable buffer: chat, keepalives and unreliable HP.
	/// </summary>
	private CbMultiData multiDataNoDc;
	/// <summary>
	/// Reliable buffer: player info, unit events, buffs and reliable HP.
	/// </summary>
	private CbMultiData multiDataDc;

	/// <summary>
	/// Fixed at 3 by Initialize; sizes every per-peer array.
	/// </summary>
	private int userNum;
	/// <summary>
	/// Seconds since each peer's last valid frame; RecvData resets it and ProjectUpdate increases
	/// it.
	/// </summary>
	private float[] timeOutCount;
	/// <summary>
	/// Last wave each slot reported, including our own slot, which is filled when our own frames
	/// are replayed.
	/// </summary>
	private int[] receivedNowWave;
	private int[] receivedWinState;
	private bool reqSendNoDc;
	private bool reqSendDc;
	/// <summary>
	/// Countdown to the next allowed unreliable send; a value at or below zero means a send may
	/// happen now.
	/// </summary>
	private float sendIntervalCountNoDc;
	private float sendIntervalCountDc;
	private float sendKeepAliveCount = 0f;
	/// <summary>
	/// Seconds spent in sync states; it is stamped as sendTime and orders HP updates in
	/// ReflectUnitStatus.
	/// </summary>
	private float syncPastTime = 0f;

	/// <summary>
	/// Starts at 0 and only moves forward when the current master times out.
	/// </summary>
	private int masterIndex;
	private int myIndex;
	public int MasterIndex {
		get { return masterIndex; }
	}
	/// <summary>
	/// A negative stored index means unset, and the getter then falls back to
	/// MatchingManager.GetMyIdx().
	/// </summary>
	public int MyIndex {
		get { return (myIndex < 0) ? MatchingManager.GetMyIdx() : myIndex; }
		set { myIndex = value; }
	}
	public bool IsMaster {
		get { return MyIndex == MasterIndex; }
	}

	private bool isLogoutOwn = false;

	private MessagePackSerializer<CbMultiData> packer;
	private List<ReservedUnitEvent> reservedUnitEvent;
	private Dictionary<int, ReceivedUserData> receivedUserData;
	public int ReceivedUserDataCount {
		get { return receivedUserData.Count; }
	}

	public bool IsRetire {
		get { return chatGUIManager.IsRetire; }
	}

	/// <summary>
	/// True as soon as any received player has skipSoulArtsAuth set.
	/// </summary>
	public bool SkipSoulArtsAuth {
		get {
			bool ret = false;
			if (receivedUserData != null) {
				foreach (KeyValuePair<int, ReceivedUserData> pair in receivedUserData) {
					if (pair.Value.userOption.skipSoulArtsAuth) {
						ret = true;
						break;
					}
				}
			}
			return ret;
		}
	}

	/// <summary>
	/// Sent frames in send order, waiting to be applied locally.
	/// </summary>
	private Queue<SendHistory> sendHistory;
	/// <summary>
	/// Ring of the last five RTT samples; zero entries count as empty in CalcAverageRtt.
	/// </summary>
	private uint[] pastRtt = new uint[5];
	private int pastRttIndex = 0;
	/// <summary>
	/// Average of the samples times 0.000001, so an average raw sample of 200000 gives a local
	/// replay delay of 0.2 seconds.
	/// </summary>
	private float averageRtt = 0f;
	
	private static MultiDataManager mInstance = null;
	
	public static MultiDataManager GetInstance() {
		return mInstance;
	}

	/// <summary>
	/// The singleton, buffers, serializer and dictionaries are created only on the first call.
	/// Later calls keep them, along with any queued data and received user data, and reset only
	/// counters, indexes and manager references.
	/// </summary>
	public override void Initialize() {
		if (mInstance == null){
			mInstance = this;
			multiDataNoDc = new CbMultiData();
			multiDataDc = new CbMultiData();
			packer = MessagePackSerializer.Get<CbMultiData>();
			reservedUnitEvent = new List<ReservedUnitEvent>();
			receivedUserData = new Dictionary<int, ReceivedUserData>();
			sendHistory = new Queue<SendHistory>();
		}
		// The per-peer arrays are reallocated on every call, so timeouts, waves and win states
		// restart at zero.
		userNum = 3;
		timeOutCount = new float[userNum];
		receivedNowWave = new int[userNum];
		receivedWinState = new int[userNum];
		reqSendNoDc = false;
		reqSendDc = false;
		sendIntervalCountNoDc = SEND_INTERVAL;
		sendIntervalCountDc = SEND_INTERVAL;
		sendKeepAliveCount = 0f;
		syncPastTime = 0f;
		masterIndex = 0;
		myIndex = -1;
		isLogoutOwn = false;
		chatGUIManager = GetComponent<MultiChatGUIManager>();
		matchingGUIManager = null;
		gameManager = null;
		teamManager = null;
		formationManager = null;
		skillManager = null;
		timeStopManager = null;
	}

	/// <summary>
	/// Setup for the matching screen: gameManager stays null, so IsNeedGameSync is false and no
	/// keepalive, RTT or timeout logic runs.
	/// </summary>
	public void Initialize(MatchingGUIManager inMatchingGUIManager) {
		Initialize();
		matchingGUIManager = inMatchingGUIManager;
	}

	/// <summary>
	/// Setup for battle: myIndex is saved and restored because the base Initialize resets it to -1.
	/// </summary>
	public void Initialize(GameManager inGameManager, TeamManager inTeamManager, FormationManager inFormationManager, SkillManager inSkillManager, TimeStopManager inTimeStopManager) {
		int bkMyIndex = myIndex;
		Initialize();
		myIndex = bkMyIndex;
		matchingGUIManager = null;
		gameManager = inGameManager;
		teamManager = inTeamManager;
		formationManager = inFormationManager;
		skillManager = inSkillManager;
		timeStopManager = inTimeStopManager;
	}

	public void Finish() {
		if (chatGUIManager != null) {
			chatGUIManager.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clears the static instance so the next Initialize creates fresh buffers and dictionaries.
	/// </summary>
	public void Dest() {
		mInstance = null;
	}

	public void ProjectUpdate( float deltaTime ) {
		// Ages every pending local frame, clamping at zero.
		foreach (SendHistory sh in sendHistory) {
			sh.delay = Mathf.Max(0, sh.delay - deltaTime);
		}
		// Applies frames from the head of the queue only, stopping at the first one still waiting,
		// so a later frame never overtakes an earlier one even if averageRtt has changed in
		// between.
		while (sendHistory.Count > 0) {
			if (sendHistory.Peek().delay > 0f) {
				break;
			}
			SendHistory sh = sendHistory.Dequeue();
			CbMultiData cbMultiData = packer.UnpackSingleObject(sh.data);
			if (cbMultiData != null && cbMultiData.IsValid()) {
				// Our own replayed frame fills our own slot, which lets CheckWaveSync and
				// CheckWinStateSync include this client.
				receivedNowWave[MyIndex] = cbMultiData.nowWave;
				receivedWinState[MyIndex] = cbMultiData.winState;
				ReflectChat(cbMultiData.chatData);
				ReflectPlayerInfo(cbMultiData.playerInfo);
				ReflectUnitStatus(cbMultiData.unitStatus, cbMultiData.sendTime, cbMultiData.reliable == 1);
				ReflectUnitBuff(cbMultiData.unitBuff);
				foreach (CbMultiDataUnitEvent tmpEvent in cbMultiData.unitEvent) {
					reservedUnitEvent.Add(new ReservedUnitEvent(tmpEvent, cbMultiData.sendTime));
				}
			}
		}

		if (IsNeedGameSync()) {
			syncPastTime += deltaTime;
			sendKeepAliveCount += deltaTime;
			// A successful send at either buffer resets sendKeepAliveCount, so this only fires
			// after a full second with no send; it then forces the unreliable buffer out in this
			// same update.
			if (sendKeepAliveCount >= KEEPALIVE_INTERVAL) {
				reqSendNoDc = true;
				sendIntervalCountNoDc = 0f;
				if (teamManager != null) {
					FormationController friendForm = teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation;
					FormationController enemyForm = teamManager.GetTeamByType(TeamController.TEAM_TYPE.ENEMY).CurrentFormation;
					// While the friend formation is not moving and the friends have not won, the
					// HP of our own dead or dying units is re-sent with each keepalive.
					if (friendForm.FormState != FormationController.FORMATION_STATE.MOVE && gameManager.WinState != GameManager.WIN_STATE.FRIEND_WIN) {
						foreach (UnitBase unit in friendForm.UnitList) {
							if (unit.MatchingIndexMulti == MyIndex) {
								if (unit.IsDead() || unit.IsForDeath()) {
									ReqSendStatus(unit.UnitId, unit.Hp, false);
								}
							}
						}
					}
				}
				// Stores an RTT sample in the ring, wrapping after five, and recomputes the replay
				// delay.
				pastRtt[pastRttIndex] = MatchingManager.GetResponse();
				if (++pastRttIndex >= pastRtt.Length) {
					pastRttIndex = 0;
				}
				averageRtt = CalcAverageRtt() * 0.000001f;
			}
		}
		if (sendIntervalCountNoDc > 0f) {
			sendIntervalCountNoDc -= deltaTime;
		}
		if (sendIntervalCountNoDc <= 0) {
			// SendData returns false when nothing was requested, which leaves the countdown at or
			// below zero so the next request goes out on the next update without waiting.
			if (SendData(multiDataNoDc, ref reqSendNoDc, false)) {
				sendIntervalCountNoDc = SEND_INTERVAL;
				sendKeepAliveCount = 0f;
			}
		}
		if (sendIntervalCountDc > 0f) {
			sendIntervalCountDc -= deltaTime;
		}
		if (sendIntervalCountDc <= 0) {
			if (SendData(multiDataDc, ref reqSendDc, true)) {
				sendIntervalCountDc = SEND_INTERVAL;
				sendKeepAliveCount = 0f;
			}
		}

		if (IsNeedGameSync()) {
			int[] state = new int[3];
			short[] idx = new short[3];
			// After our own logout every peer reads as gone (index -1), so all of them are marked
			// logged out below.
			if (isLogoutOwn) {
				for(int i = 0; i < userNum; i++) {
					state[i] = 0;
					idx[i] = -1;
				}
			} else {
				// A negative idx entry marks a peer that is no longer connected.
				MatchingManager.GetSelInfo(state, idx);
			}
			for (int i = 0; i < userNum; i++) {
				if (i == MyIndex) continue;
				if (CheckLogout(i)) continue;
				if (idx[i] < 0) {
					Debug.Log("Log Out:" + i);
					timeOutCount[i] = TIMEOUT_SEC + 1f;
				} else if (gameManager.GameState != GameManager.GAME_STATUS.READY) {
					timeOutCount[i] += deltaTime;
				}
				// Reached once, when the peer crosses the timeout; later updates skip it at the
				// earlier CheckLogout.
				if (CheckLogout(i)) {
					Debug.Log("Time Out:" + i);
					foreach (CharController character in teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CharList) {
						// The peer's matching-controlled characters become auto-acting AI, and its
						// characters stop waiting for a revive.
						if (character.PlayerType == CharController.PLAYER_TYPE.MATCHING && character.MatchingIndexRaw == i) {
							character.PlayerType = CharController.PLAYER_TYPE.AI;
							character.IsAutoAction = true;
						}
						if (character.MatchingIndexMulti == i) {
							character.WaitForRevive = false;
						}
					}
					// Host migration: masterIndex steps forward until it reaches a slot that has
					// not logged out or reaches our own slot. For example, if master 0 times out,
					// we are 2 and slot 1 is alive, the master becomes 1.
					if (i == masterIndex) {
						do {
							masterIndex++;
							if (!CheckLogout(masterIndex)) { break; }
						} while (MyIndex != masterIndex);
						Debug.Log("Change Host:" + i + " > " + masterIndex);
					}
				}
			}
		}
		
		if (chatGUIManager != null) {
			chatGUIManager.ProjectUpdate(deltaTime);
		}
	}

	/// <summary>
	/// Logs out once when the app is paused; isLogoutOwn stays set until the next Initialize.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus && !isLogoutOwn) {
			isLogoutOwn = true;
			MatchingManager.Logout();
		}
	}

	public void ReqSendChat(int inPlayerPos, int inStampId) {
		multiDataNoDc.chatData.Add(new CbMultiDataChat(inPlayerPos, inStampId));
		reqSendNoDc = true;
	}
	public void ReqSendPlayerInfo(bool inReady, int inPlayerIdx, MediumData.MATCHING_CLASS inMatchingClass, CharBattleEditDatas inEditChar, UserData inUserData, MultiUserOption inUserOption = new MultiUserOption()) {
		multiDataDc.playerInfo.Add(new CbMultiDataPlayerInfo(inReady, inPlayerIdx, inMatchingClass, inEditChar, inUserData, inUserOption));
		reqSendDc = true;
	}
	/// <summary>
	/// Keeps at most one entry per unit in each buffer, so a later HP replaces an earlier unsent
	/// one. An update returns without setting the request flag because adding the entry already set
	/// it, and SendData clears the list and the flag together.
	/// </summary>
	public void ReqSendStatus(int inUnitId, int inHp, bool reliable = false) {
		CbMultiData target = reliable ? multiDataDc : multiDataNoDc;
		for (int i = 0; i < target.unitStatus.Count; i++) {
			CbMultiDataUnitStatus unitData = target.unitStatus[i];
			if (unitData.unitId == inUnitId) {
				unitData.hp = inHp;
				target.unitStatus[i] = unitData;
				return;
			}
		}
		target.unitStatus.Add(new CbMultiDataUnitStatus(inUnitId, inHp));
		if (reliable) {
			reqSendDc = true;
		} else {
			reqSendNoDc = true;
		}
	}
	/// <summary>
	/// The auto flag goes out as +1 or -1, and the receiver tests param &gt; 0.
	/// </summary>
	public void ReqSendActionStart(int inUnitId, int inTargetId, int inRandomSeed, bool inAutoActivate) {
		multiDataDc.unitEvent.Add(new CbMultiDataUnitEvent(inUnitId, UnitEventType.ACTION_START, inTargetId, inRandomSeed, inAutoActivate ? 1f : -1f));
		reqSendDc = true;
	}
	public void ReqSendActionRestart(int inUnitId) {
		multiDataDc.unitEvent.Add(new CbMultiDataUnitEvent(inUnitId, UnitEventType.ACTION_RESTART, 0, 0, 0f));
		reqSendDc = true;
	}
	/// <summary>
	/// The 0.1 offset lets the receiver's FloorToInt recover the index despite float rounding; for
	/// example, 2 goes out as 2.1 and floors back to 2.
	/// </summary>
	public void ReqSendClassSkillStart(int inUnitId, int inIdx, int inTargetId, int inRandomSeed) {
		multiDataDc.unitEvent.Add(new CbMultiDataUnitEvent(inUnitId, UnitEventType.CLASSSKILL_START, inTargetId, inRandomSeed, (float)inIdx + 0.1f));
		reqSendDc = true;
	}
	public void ReqSendSoulArtsOrder(int inUnitId, int inTargetId, int inRandomSeed, float inCostScale) {
		multiDataDc.unitEvent.Add(new CbMultiDataUnitEvent(inUnitId, UnitEventType.SOULARTS_ORDER, inTargetId, inRandomSeed, inCostScale));
		reqSendDc = true;
	}
	public void ReqSendSoulArtsStart(int inUnitId, int inTargetId, int inRandomSeed, float inCostScale) {
		multiDataDc.unitEvent.Add(new CbMultiDataUnitEvent(inUnitId, UnitEventType.SOULARTS_START, inTargetId, inRandomSeed, inCostScale));
		reqSendDc = true;
	}
	public void ReqSendUnitReviveOrder(int inUnitId, float inRecoverHpRate) {
		multiDataDc.unitEvent.Add(new CbMultiDataUnitEvent(inUnitId, UnitEventType.REVIVE_ORDER, 0, 0, inRecoverHpRate));
		reqSendDc = true;
	}
	public void ReqSendUnitRevive(int inUnitId, float inRecoverHpRate) {
		multiDataDc.unitEvent.Add(new CbMultiDataUnitEvent(inUnitId, UnitEventType.REVIVE, 0, 0, inRecoverHpRate));
		reqSendDc = true;
	}
	/// <summary>
	/// Buffs without an abnormalParam are not sent.
	/// </summary>
	public void ReqSendBuff(int inUnitId, BuffParameter inBP) {
		if (inBP == null) return;
		if (inBP.abnormalParam == null) return;
		multiDataDc.unitBuff.Add(new CbMultiDataUnitBuff(inUnitId, inBP.category, inBP.type, inBP.abnormalParam.type, inBP.DurationTime, inBP.abnormalParam.Effect, inBP.abnormalParam.recoverMask));
		reqSendDc = true;
	}
	/// <summary>
	/// Zeroes the countdown so the reliable buffer goes out on the next ProjectUpdate even inside
	/// the send interval.
	/// </summary>
	public void ReqSendDcForce() {
		reqSendDc = true;
		sendIntervalCountDc = 0f;
	}

	/// <summary>
	/// Stamps the time, wave and win state during sync (all zero otherwise), packs and sends the
	/// buffer, queues the bytes for local replay after averageRtt, and then clears the buffer and
	/// the request flag.
	/// </summary>
	private bool SendData(CbMultiData inData, ref bool req, bool reliable) {
		if (!req) return false;
		float shDelay = 0f;
		if (IsNeedGameSync()) {
			inData.sendTime = syncPastTime;
			inData.nowWave = (byte)gameManager.NowWave;
			inData.winState = (byte)gameManager.WinState;
			shDelay = averageRtt;
		} else {
			inData.sendTime = 0f;
			inData.nowWave = 0;
			inData.winState = 0;
		}
		inData.reliable = (byte)(reliable ? 1 : 0);
		SendHistory sh = new SendHistory();
		sh.data = packer.PackSingleObject(inData);
		MatchingManager.SendData(sh.data, sh.data.Length, reliable);
		sh.delay = shDelay;
		sendHistory.Enqueue(sh);
		req = false;
		inData.Clear();
		return true;
	}

	/// <summary>
	/// Reads every queued frame for each peer until MatchingManager.RecvData returns zero or less.
	/// An unpackable or invalid frame ends reading for that peer in this call. Frames from a
	/// logged-out peer are ignored and do not reset its timeout, so a logout is permanent.
	/// </summary>
	public void RecvData() {
		byte[] tmpData;
		tmpData = new byte[MAX_BYTE_NUM];
		int i;
		for (i = 0; i < userNum; i++) {
			while (true) {
				Array.Clear(tmpData, 0, tmpData.Length);
				int length = MatchingManager.RecvData(i, tmpData, tmpData.Length);
				if (length <= 0) break;
				CbMultiData cbMultiData = packer.UnpackSingleObject(tmpData);
				if (cbMultiData == null) break;
				if (!cbMultiData.IsValid()) break;
				if (CheckLogout(i)) break;
				timeOutCount[i] = 0f;
				receivedNowWave[i] = cbMultiData.nowWave;
				receivedWinState[i] = cbMultiData.winState;
				ReflectChat(cbMultiData.chatData);
				ReflectPlayerInfo(cbMultiData.playerInfo);
				ReflectUnitStatus(cbMultiData.unitStatus, cbMultiData.sendTime, cbMultiData.reliable == 1);
				ReflectUnitBuff(cbMultiData.unitBuff);
				foreach (CbMultiDataUnitEvent tmpEvent in cbMultiData.unitEvent) {
					reservedUnitEvent.Add(new ReservedUnitEvent(tmpEvent, cbMultiData.sendTime));
				}
			}
		}
		// Unit events stay queued while any time stop is active, then are applied in arrival order
		// and cleared.
		if (timeStopManager == null || !timeStopManager.IsAnyStop()) {
			ReflectUnitEvent(reservedUnitEvent);
			reservedUnitEvent.Clear();
		}
	}

	private void ReflectChat(List<CbMultiDataChat> inChatDataList) {
		if (chatGUIManager == null) return;
		foreach (CbMultiDataChat chatData in inChatDataList) {
			chatGUIManager.DispChatBalloon(chatData.playerPos, chatData.stampId);
		}
	}

	/// <summary>
	/// Entries are keyed by playerPos, so the latest info from a position replaces the earlier one.
	/// </summary>
	private void ReflectPlayerInfo(List<CbMultiDataPlayerInfo> inPlayerInfoList) {
		foreach (CbMultiDataPlayerInfo plInfo in inPlayerInfoList) {
			ReceivedUserData recvUserData = new ReceivedUserData(plInfo);
			if (!receivedUserData.ContainsKey(plInfo.playerPos)) {
				receivedUserData.Add(plInfo.playerPos, recvUserData);
			} else {
				receivedUserData[plInfo.playerPos] = recvUserData;
			}
			if (matchingGUIManager != null) {
				matchingGUIManager.SetPlayerInfo(plInfo.playerPos, recvUserData.deckData, recvUserData.userData, recvUserData.ready);
			}
		}
	}

	/// <summary>
	/// Applies HP only when the frame is newer than the unit's last update, and reliable frames
	/// also win ties. For example, with UpdateStatusTime 5.0, an unreliable frame at 5.0 is
	/// ignored, a reliable one at 5.0 is applied and any frame at 5.25 is applied.
	/// </summary>
	private void ReflectUnitStatus(List<CbMultiDataUnitStatus> inUnitStatusList, float inSendTime, bool inForce) {
		foreach (CbMultiDataUnitStatus unitStatus in inUnitStatusList) {
			UnitBase unit = formationManager.GetUnitById(unitStatus.unitId);
			if (unit != null) {
				if (unit.UpdateStatusTime < inSendTime || (inForce && unit.UpdateStatusTime == inSendTime)) {
					unit.UpdateStatusTime = inSendTime;
					unit.ReflectHp(unitStatus.hp, true);
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds a BuffParameter by casting the narrowed fields back to their enums and adds it to
	/// the unit.
	/// </summary>
	private void ReflectUnitBuff(List<CbMultiDataUnitBuff> inUnitBuffList) {
		foreach (CbMultiDataUnitBuff unitBuff in inUnitBuffList) {
			UnitBase unit = formationManager.GetUnitById(unitBuff.unitId);
			if (unit != null) {
				BuffParameter bp = new BuffParameter();
				bp.category = (BuffParameter.BUFF_CATEGORY)unitBuff.category;
				bp.type = (BuffParameter.PAEAMETER_TYPE)unitBuff.paramType;
				bp.DurationTime = unitBuff.durationTime;
				bp.abnormalParam = new AbnormalParameter((AbnormalStatus.TYPE)unitBuff.abType);
				bp.abnormalParam.Effect = unitBuff.effect;
				bp.abnormalParam.recoverMask = unitBuff.recoverMask;
				unit.AddBuff(bp);
			}
		}
	}

	/// <summary>
	/// Runs only in PLAYING; since RecvData clears the list after this call, events that arrive in
	/// other states are dropped.
	/// </summary>
	private void ReflectUnitEvent(List<ReservedUnitEvent> inUnitEventList) {
		if (gameManager == null) return;
		if (gameManager.GameState != GameManager.GAME_STATUS.PLAYING) return;
		foreach (ReservedUnitEvent unitEvent in inUnitEventList) {
			CbMultiDataUnitEvent tmpEvent = unitEvent.unitEvent;
			UnitBase unit = formationManager.GetUnitById(tmpEvent.unitId);
			if (unit != null) {
				CharController chara = unit as CharController;
				switch ((UnitEventType)tmpEvent.eventType) {
				case UnitEventType.ACTION_START:
					if (chara != null) {
						UnitBase target = formationManager.GetUnitById(tmpEvent.targetId);
						if (target != null) {
							chara.StartActionMulti(target, tmpEvent.randomSeed, tmpEvent.param > 0f);
						}
					}
					break;
				case UnitEventType.ACTION_RESTART:
					if (chara != null) {
						chara.RestartActionMulti();
					}
					break;
				case UnitEventType.CLASSSKILL_START:
					if (chara != null) {
						UnitBase target = formationManager.GetUnitById(tmpEvent.targetId);
						if (target != null) {
							chara.StartClassSkillMulti(Mathf.FloorToInt(tmpEvent.param), target, tmpEvent.randomSeed);
						}
					}
					break;
				// Unlike the other cases, the target is passed even when it was not found.
				case UnitEventType.SOULARTS_ORDER:
					if (chara != null) {
						UnitBase target = formationManager.GetUnitById(tmpEvent.targetId);
						chara.StartSoulArtsMulti(target, tmpEvent.randomSeed, tmpEvent.param);
					}
					break;
				case UnitEventType.SOULARTS_START:
					if (chara != null) {
						UnitBase target = formationManager.GetUnitById(tmpEvent.targetId);
						if (target != null) {
							skillManager.CheckStartSkillMulti(chara.SoulArts, target, tmpEvent.randomSeed, tmpEvent.param);
						}
					}
					break;
				// Only the peer that owns the unit answers with a REVIVE event, while every peer
				// marks the dead or dying character as waiting for revive.
				case UnitEventType.REVIVE_ORDER:
					if (unit.MatchingIndexMulti == MyIndex) {
						ReqSendUnitRevive(tmpEvent.unitId, tmpEvent.param);
					}
					if (chara != null) {
						if (chara.IsDead() || chara.IsForDeath()) {
							chara.WaitForRevive = true;
						}
					}
					break;
				case UnitEventType.REVIVE:
					if (chara != null) {
						chara.Revive(tmpEvent.param, -1f);
						// Stamping the event's sendTime makes ReflectUnitStatus ignore older HP
						// frames that would undo the revive.
						chara.UpdateStatusTime = unitEvent.sendTime;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Indexes outside the peer range are never treated as logged out.
	/// </summary>
	private bool CheckLogout(int inIndex) {
		if (inIndex < 0 || inIndex >= timeOutCount.Length) {
			return false;
		}
		return timeOutCount[inIndex] > TIMEOUT_SEC;
	}

	/// <summary>
	/// Maps a player position to its matching index through the stored deck before checking the
	/// timeout.
	/// </summary>
	public bool CheckLogoutByPos(int inPos) {
		if (CheckExistMultiUserData(inPos)) {
			return CheckLogout(receivedUserData[inPos].deckData.MatchingIndex);
		}
		return false;
	}

	public bool CheckExistMultiUserData(int inPos) {
		return receivedUserData.ContainsKey(inPos);
	}

	public bool GetMultiReadyState(int inPos) {
		if (CheckExistMultiUserData(inPos)) {
			return receivedUserData[inPos].ready;
		}
		return false;
	}

	/// <summary>
	/// Returns a default struct when the position is unknown.
	/// </summary>
	public MultiUserData GetMultiUserData(int inPos) {
		if (CheckExistMultiUserData(inPos)) {
			return receivedUserData[inPos].userData;
		}
		return new MultiUserData();
	}

	public MultiUserOption GetMultiUserOption(int inPos) {
		if (CheckExistMultiUserData(inPos)) {
			return receivedUserData[inPos].userOption;
		}
		return new MultiUserOption();
	}

	public CharBattleEditDatas GetMultiDeckData(int inPos) {
		if (CheckExistMultiUserData(inPos)) {
			return receivedUserData[inPos].deckData;
		}
		return null;
	}

	public void RemoveMultiUserData(int inPos) {
		if (CheckExistMultiUserData(inPos)) {
			receivedUserData.Remove(inPos);
		}
	}

	public int GetReceivedWave(int inIndex) {
		return (inIndex >= 0 && inIndex < userNum) ? receivedNowWave[inIndex] : 0;
	}

	/// <summary>
	/// True when every slot that has not logged out, including our own, has reported a wave at
	/// least as high as the given one.
	/// </summary>
	public bool CheckWaveSync(int inNowWave) {
		for (int i = 0; i < userNum; i++) {
			if (CheckLogout(i)) continue;
			if (receivedNowWave[i] < inNowWave) {
				return false;
			}
		}
		return true;
	}

	public GameManager.WIN_STATE GetReceivedWinState(int inIndex) {
		return (GameManager.WIN_STATE)((inIndex >= 0 && inIndex < userNum) ? receivedWinState[inIndex] : 0);
	}

	/// <summary>
	/// Requires an exact win-state match from every slot that has not logged out.
	/// </summary>
	public bool CheckWinStateSync(GameManager.WIN_STATE inWinState) {
		for (int i = 0; i < userNum; i++) {
			if (CheckLogout(i)) continue;
			if (receivedWinState[i] != (int)inWinState) {
				return false;
			}
		}
		return true;
	}

	private bool IsNeedGameSync() {
		if (gameManager == null) return false;
		switch (gameManager.GameState) {
		case GameManager.GAME_STATUS.READY:
		case GameManager.GAME_STATUS.PLAYING:
		case GameManager.GAME_STATUS.RESULT_CHECK:
		case GameManager.GAME_STATUS.RESULT_WAIT:
			return true;
		}
		return false;
	}


	/// <summary>
	/// Mean of the non-zero samples; for example, [100, 300, 0, 0, 0] gives 200, and all zeros give
	/// 0.
	/// </summary>
	private float CalcAverageRtt() {
		float validCount = 0;
		float res = 0;
		for (int i = 0; i < pastRtt.Length; i++) {
			if (pastRtt[i] == 0) continue;
			res += (float)pastRtt[i];
			validCount += 1;
		}
		return (validCount > 0) ? (res / validCount) : 0f;
	}
}
