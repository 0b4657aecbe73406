/*
 * Queues ordered skills and runs at most one at a time. OrderSkill appends a skill; in multiplayer
 * this happens only on the master and once per matching index. CheckStartSkill takes queued skills
 * from the front until one passes CanSkill, and ProjectUpdate drives the current skill while
 * dropping it, or any queued skill, whose owner is no longer available. A 0.5 s interval, counted
 * down only while no skill runs, separates local starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillManager
{
	private SkillBase nowSkill;

	private List<SkillBase> orderSkillList;

	private float skillInterval;

	private GameManager gameManager;

	private TeamManager teamManager;

	public float SkillInterval
	{
		set
		{
			skillInterval = value;
		}
	}

	public void Initialize(GameManager inGameManager, TeamManager inTeamManager)
	{
		nowSkill = null;
		orderSkillList = new List<SkillBase>();
		skillInterval = 0f;
		gameManager = inGameManager;
		teamManager = inTeamManager;
	}

	public void ProjectUpdate()
	{
		if (nowSkill != null && !nowSkill.IsAvailable)
		{
			nowSkill.StopSkill();
			nowSkill = null;
		}
		int num = 0;
		// Removing without advancing the index keeps the next entry from being skipped.
		while (num < orderSkillList.Count)
		{
			if (!orderSkillList[num].IsAvailable)
			{
				orderSkillList[num].StopSkill();
				orderSkillList.RemoveAt(num);
			}
			else
			{
				num++;
			}
		}
		if (nowSkill != null)
		{
			nowSkill.ProjectUpdate();
			if (nowSkill.IsFinish)
			{
				nowSkill.StopSkill();
				nowSkill = null;
			}
		}
	}

	public void DoCount(float deltaTime)
	{
		if (nowSkill != null)
		{
			nowSkill.DoCount(deltaTime);
			// The interval only runs down between skills.
			return;
		}
		skillInterval = Mathf.Max(0f, skillInterval - deltaTime);
	}

	public void OrderSkill(SkillBase inSkill, UnitBase inTargetUnit, int inRandomSeed, float inCostScale)
	{
		MultiDataManager getMultiDataManager = gameManager.GetMultiDataManager;
		if (getMultiDataManager != null)
		{
			if (!getMultiDataManager.IsMaster)
			{
				return;
			}
			foreach (SkillBase orderSkill in orderSkillList)
			{
				if (orderSkill.MatchingIndexMulti == inSkill.MatchingIndexMulti)
				{
					return;
				}
			}
		}
		// A skill that is already ordered is not queued twice.
		if (!inSkill.IsOrdered)
		{
			inSkill.IsOrdered = true;
			inSkill.TargetUnit = inTargetUnit;
			inSkill.RandomSeed = inRandomSeed;
			inSkill.CostScale = inCostScale;
			orderSkillList.Add(inSkill);
		}
	}

	public bool IsOrderSkill()
	{
		return orderSkillList.Count > 0;
	}

	public void CheckStartSkill()
	{
		if (nowSkill != null)
		{
			return;
		}
		MultiDataManager getMultiDataManager = gameManager.GetMultiDataManager;
		if (getMultiDataManager != null)
		{
			if (!getMultiDataManager.IsMaster)
			{
				return;
			}
			// Value 0 is the first member of the formation state enum; any other state delays
			// starting.
			if (teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation.FormState != 0)
			{
				return;
			}
		}
		while (orderSkillList.Count > 0 && !(skillInterval > 0f))
		{
			if (orderSkillList[0].CanSkill(getMultiDataManager != null))
			{
				// The master only sends a start request with the target, seed and cost scale
				// instead of calling StartSkill, so TargetUnit must be set; a skill without a
				// character is dropped.
				if (getMultiDataManager != null)
				{
					nowSkill = orderSkillList[0];
					if (nowSkill.MyChar != null)
					{
						getMultiDataManager.ReqSendSoulArtsStart(nowSkill.MyChar.UnitId, nowSkill.TargetUnit.UnitId, nowSkill.RandomSeed, nowSkill.CostScale);
					}
					else
					{
						nowSkill = null;
						orderSkillList[0].IsOrdered = false;
					}
				}
				else
				{
					nowSkill = orderSkillList[0];
					nowSkill.StartSkill();
					skillInterval = 0.5f;
				}
			}
			else
			{
				// Skills that fail CanSkill are dequeued and cleared so they can be ordered again.
				orderSkillList[0].IsOrdered = false;
			}
			orderSkillList.RemoveAt(0);
			if (nowSkill != null)
			{
				// At most one skill starts per call, and failed skills ahead of it are discarded
				// in the same call.
				break;
			}
		}
	}

	public void CheckStartSkillMulti(SkillBase inSkill, UnitBase inTargetUnit, int inRandomSeed, float inCostScale)
	{
		// Starts the given skill directly, replacing any current one, without calling CanSkill.
		nowSkill = inSkill;
		nowSkill.TargetUnit = inTargetUnit;
		nowSkill.RandomSeed = inRandomSeed;
		nowSkill.CostScale = inCostScale;
		nowSkill.StartSkill();
		skillInterval = 0.5f;
	}
}
