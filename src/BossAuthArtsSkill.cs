/*
 * Skill that plays a boss's appear, escape or defeat auth sequence. The constructor builds a list
 * of name and type entries from the inherited authName and the additionalAuth array. Each
 * Check*Auth method takes the first entry of its type and makes it current by copying its name
 * into authName and removing it from the list. It then either starts the skill through the
 * character (appear) or prepares and plays the sequence at once (escape, defeat). FinishAuth
 * clears the current type and authName so a later call can take another entry, and the cost check
 * always passes and the skill is never sealed.
 */
using UnityEngine;

public class BossAuthArtsSkill : SkillBase
{
	private BossAuthArts.AUTH_TYPE currentAuthType;

	private System.Collections.Generic.List<BossAuthArts.AuthInfo> authList;

	public BossAuthArtsSkill(BossAuthArts inParam) : base(inParam)
	{
		currentAuthType = BossAuthArts.AUTH_TYPE.NONE;
		authList = new System.Collections.Generic.List<BossAuthArts.AuthInfo>();
		// The base constructor has already copied inParam.authName into authName; entries with an
		// empty name or the NONE type (enum value 0) are skipped here and in the loop below.
		if (!string.IsNullOrEmpty(authName) && inParam.authType != 0)
		{
			BossAuthArts.AuthInfo item = default(BossAuthArts.AuthInfo);
			item.authName = authName;
			item.authType = inParam.authType;
			authList.Add(item);
			item.authName = string.Empty;
		}
		// Throws if additionalAuth is null.
		for (int i = 0; i < inParam.additionalAuth.Length; i++)
		{
			if (!string.IsNullOrEmpty(inParam.additionalAuth[i].authName) && inParam.additionalAuth[i].authType != 0)
			{
				BossAuthArts.AuthInfo item2 = default(BossAuthArts.AuthInfo);
				item2.authName = inParam.additionalAuth[i].authName;
				item2.authType = inParam.additionalAuth[i].authType;
				authList.Add(item2);
			}
		}
	}

	public override bool IsSeal
	{
		get
		{
			return false;
		}
	}

	protected override void SubInitialize()
	{
		foreach (BossAuthArts.AuthInfo auth in authList)
		{
			// Loads every queued entry's bundle, not just the one named by authName.
			AssetUtil.LoadAssetBundle("CharBattle/Auth/" + auth.authName, SceneManager.GetInstance().Scene.GetType(), 0);
		}
	}

	public override void ReqLoadAsset(int inPriority)
	{
		foreach (BossAuthArts.AuthInfo auth in authList)
		{
			AuthManager.AuthLoadReq(auth.authName, inPriority);
		}
	}

	protected override void PrepareAuth()
	{
		if (CheckPlayAuth())
		{
			AuthCharaData[] list = new AuthCharaData[1]
			{
				new AuthCharaData(myChar.MainModelName, 1, "A")
			};
			// Escape and defeat take over the boss's own model through TransferCharModel, while
			// any other type works on a duplicate.
			if (currentAuthType == BossAuthArts.AUTH_TYPE.ESCAPE || currentAuthType == BossAuthArts.AUTH_TYPE.DEFEAT)
			{
				list[0].SetCharaObj(myChar.TransferCharModel());
			}
			else
			{
				list[0].SetCharaObj(myChar.DuplicateCharModel());
			}
			AuthData authData = new AuthData(authName, list);
			AuthManager.AuthInitialize(authData, Vector3.zero);
		}
	}

	protected override bool PlayAuth()
	{
		if (!CheckPlayAuth())
		{
			return false;
		}
		cameraManager.RequestCamera(CameraManager.CAMERA_TYPE.OFF, 0f);
		// Option effect 2 is added for every type except escape and defeat; effects 3 and 4 are
		// added for all types.
		if (currentAuthType != BossAuthArts.AUTH_TYPE.ESCAPE && currentAuthType != BossAuthArts.AUTH_TYPE.DEFEAT)
		{
			myChar.InstantiateOptionEffect(AuthManager.GetAuthData().CharaList[0].Obj, 2);
		}
		myChar.InstantiateOptionEffect(AuthManager.GetAuthData().CharaList[0].Obj, 3);
		myChar.InstantiateOptionEffect(AuthManager.GetAuthData().CharaList[0].Obj, 4);
		AuthManager.Play();
		// The boss cut-in is started only for appear sequences.
		if (currentAuthType == BossAuthArts.AUTH_TYPE.APPEAR)
		{
			charBattleGUIManager.StartBossAuthCutin(myChar, null);
		}
		return true;
	}

	protected override void FinishAuth()
	{
		AuthManager.AuthDestroy(true);
		cameraManager.RequestCamera(CameraManager.CAMERA_TYPE.PLAYING, 0f);
		// Resetting both lets the next Check*Auth call take a new entry; until then CheckPlayAuth
		// returns false.
		currentAuthType = BossAuthArts.AUTH_TYPE.NONE;
		authName = string.Empty;
	}

	protected override bool CheckPlayAuth()
	{
		// Unlike the base check, this ignores the skip setting and does not require myChar.
		if (string.IsNullOrEmpty(authName))
		{
			return false;
		}
		return true;
	}

	protected override void StartCutIn()
	{
		if (currentAuthType == BossAuthArts.AUTH_TYPE.APPEAR)
		{
			charBattleGUIManager.StartBossInCutin();
		}
		charBattleGUIManager.SetActiveRegularInfo(false, false);
	}

	protected override bool IsPlayingCutInIntro()
	{
		if (currentAuthType == BossAuthArts.AUTH_TYPE.APPEAR)
		{
			return charBattleGUIManager.IsPlayingBossInCutin();
		}
		return false;
	}

	protected override bool IsSkippedCutIn()
	{
		return false;
	}

	protected override void StopCutIn()
	{
		charBattleGUIManager.StopBossAuthCutin();
		charBattleGUIManager.SetActiveRegularInfo(true, false);
	}

	public override bool IsEnoughCost()
	{
		return true;
	}

	/// <summary>
	/// With play false, this only reports whether an appear entry is still in the list. With play
	/// true and nothing current, the first appear entry is taken. While currentAuthType stays
	/// APPEAR, repeated calls keep returning true until FinishAuth clears it, except that an
	/// already ordered skill returns false. If another type is current, it returns false.
	/// </summary>
	public override bool CheckAppearAuth(bool play = true)
	{
		if (!play)
		{
			return authList.FindIndex((BossAuthArts.AuthInfo t) => t.authType == BossAuthArts.AUTH_TYPE.APPEAR) >= 0;
		}
		if (currentAuthType == BossAuthArts.AUTH_TYPE.NONE)
		{
			int num = authList.FindIndex((BossAuthArts.AuthInfo t) => t.authType == BossAuthArts.AUTH_TYPE.APPEAR);
			if (num >= 0)
			{
				currentAuthType = authList[num].authType;
				authName = authList[num].authName;
				authList.RemoveAt(num);
			}
		}
		if (currentAuthType == BossAuthArts.AUTH_TYPE.APPEAR)
		{
			if (base.IsOrdered)
			{
				return false;
			}
			// IsUsed is cleared before the character starts the skill.
			base.IsUsed = false;
			myChar.StartSoulArts();
			return true;
		}
		return false;
	}

	public override bool CheckEscapeAuth(bool play = true)
	{
		if (!play)
		{
			return authList.FindIndex((BossAuthArts.AuthInfo t) => t.authType == BossAuthArts.AUTH_TYPE.ESCAPE) >= 0;
		}
		if (currentAuthType == BossAuthArts.AUTH_TYPE.NONE)
		{
			int num = authList.FindIndex((BossAuthArts.AuthInfo t) => t.authType == BossAuthArts.AUTH_TYPE.ESCAPE);
			if (num >= 0)
			{
				currentAuthType = authList[num].authType;
				authName = authList[num].authName;
				authList.RemoveAt(num);
			}
		}
		// Escape runs PrepareAuth and PlayAuth directly instead of going through StartSkill and
		// the SkillBase state machine.
		if (currentAuthType == BossAuthArts.AUTH_TYPE.ESCAPE)
		{
			myChar.SetBattleOptionEffect(false);
			PrepareAuth();
			PlayAuth();
			return true;
		}
		return false;
	}

	public override bool CheckDefeatAuth(bool play = true)
	{
		if (!play)
		{
			return authList.FindIndex((BossAuthArts.AuthInfo t) => t.authType == BossAuthArts.AUTH_TYPE.DEFEAT) >= 0;
		}
		if (currentAuthType == BossAuthArts.AUTH_TYPE.NONE)
		{
			int num = authList.FindIndex((BossAuthArts.AuthInfo t) => t.authType == BossAuthArts.AUTH_TYPE.DEFEAT);
			if (num >= 0)
			{
				currentAuthType = authList[num].authType;
				authName = authList[num].authName;
				authList.RemoveAt(num);
			}
		}
		// Defeat follows the same direct path as escape.
		if (currentAuthType == BossAuthArts.AUTH_TYPE.DEFEAT)
		{
			myChar.SetBattleOptionEffect(false);
			PrepareAuth();
			PlayAuth();
			return true;
		}
		return false;
	}
}
