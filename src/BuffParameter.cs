/*
 * Plain data for one buff or debuff entry: its source category, whether it raises or lowers, an
 * effective flag, duration and interval held in ScrFloat fields, and optional abnormality and
 * knockback parameters.
 */
using UnityEngine;

public class BuffParameter {
	// ***********************************************
	// 列挙型
	// ***********************************************
	public enum BUFF_CATEGORY {
		SKILL = 0,
		SOUL_ARTS,
		ABILITY,
		ABILITY_WAVE,
	}
	
	public enum PAEAMETER_TYPE {
		BUFF = 0,
		DEBUFF,
	}

	// ***********************************************
	// メンバ
	// ***********************************************
	public BUFF_CATEGORY				category;
	public PAEAMETER_TYPE				type;
	public bool							effective;
	private ScrFloat					durationTime;
	private ScrFloat					interval;
	public AbnormalParameter			abnormalParam;		// 状態異常情報
	public BlowParameter				blowParam;			// 吹き飛びパラメータ

	public float DurationTime { 
		get { return durationTime.Val; } 
		set { durationTime.Val = value; } 
	}

	public float Interval { 
		get { return interval.Val; } 
		set { interval.Val = value; } 
	}

	/// <summary>
	/// Starts as an inactive SKILL buff with zero duration and interval and no attached parameters.
	/// </summary>
	public BuffParameter () {
		category = BUFF_CATEGORY.SKILL;
		type = PAEAMETER_TYPE.BUFF;
		effective = false;
		durationTime = new ScrFloat (0f);
		interval = new ScrFloat (0f);
		abnormalParam = null;
		blowParam = null;
	}
}
