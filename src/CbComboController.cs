/*
 * Counts one team's hit chain and turns the count into a damage bonus. IncrementCombo records each
 * attacking character, restarts the chain timer from BattleParam.chainTime, and cuts the chain
 * first when the same character attacks again. DoCount only runs the timer down and never cuts the
 * chain. GetComboBonus and GetRestTimeRate read the count and timer. Initialize must run before
 * any other call, because it creates the chainCheck list and registers this controller on its
 * team.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/***************************************
* combo区間
* 味方1キャラ区間
***************************************/
public class CbComboController
{
	//コンボ中のキャラが持っているコンボ数。つまり攻撃ヒット数。
	private int comboNum;
	/// <summary>
	/// Reports one less than the stored hit count, so it is 0 after the first hit and -1 with no
	/// hits.
	/// </summary>
	public int ComboNum{ get{ int retComboNum = comboNum - 1; return retComboNum; } }
	
	private float comboTimeCount;

    private int totalDamage;
    public int TotalDamage { get { return totalDamage; } }

	private List<CharController> chainCheck;
    public List<CharController> ChainCheck { get { return chainCheck; } }

	private int maxComboCount;
	public int MaxComboCount { get { return maxComboCount; } }

    public int DispComboNum { get; set; }
    
	private TeamController teamController;
	
	public void CutCombo()
	{
		this.comboNum = 0;
		this.comboTimeCount = 0.0f;

		this.totalDamage = 0;
		this.chainCheck.Clear();

        // CutCombo and Initialize both reset this to -1; this class never reads it.
        this.DispComboNum = -1;
	}
	
	public void Initialize( TeamController inTeamController )
	{
		this.teamController = inTeamController;
		this.teamController.ComboCntroller = this;
		
		this.chainCheck = new List<CharController>();
		this.maxComboCount = 0;

        this.DispComboNum = -1;
	}
	
	public void ProjectUpdate()
	{
	}

	public void DoCount( float deltaTime )
	{
        // Clamped at zero so GetRestTimeRate stays within 0..1; reaching zero does not reset the
        // count.
        this.comboTimeCount = Mathf.Max( 0.0f, this.comboTimeCount - deltaTime );
	}

	public float GetComboBonus()
	{
		float retBonus = 0.0f;
		// -1 means no hits yet, so there is no bonus.
		if( this.ComboNum < 0 )
		{
			return retBonus;
		}
		
		// Indexes the rate table by ComboNum and clamps past its end: with the default {0.0, 0.1,
		// 0.2, 0.3, 0.5}, three hits give index 2 and a rate of 0.2, while seven hits give index
		// 6, which falls back to the last entry, 0.5.
		if( this.ComboNum < SceneCharBattle.BattleParam.chainAddDamageRateList.Length )
		{
			retBonus = SceneCharBattle.BattleParam.chainAddDamageRateList[ this.ComboNum ];
		}
		else
		{
			retBonus = SceneCharBattle.BattleParam.chainAddDamageRateList[ SceneCharBattle.BattleParam.chainAddDamageRateList.Length - 1 ];
		}
		
		return retBonus;
	}

	public bool CheckComboJoined( CharController inChar )
	{
		int idx = this.chainCheck.IndexOf( inChar );
		return ( idx >= 0 );
	}

	//コンボ可能判定はコンボコントローラ側で行う
	public void IncrementCombo( CharController inChar )
	{
		//同一キャラのコンボは切る
		if ( this.CheckComboJoined( inChar ) ) {
			// After the cut the method goes on, so the repeating character starts a new chain with
			// comboNum 1.
			this.CutCombo();
		}
		
		this.comboNum++;
		this.comboTimeCount = SceneCharBattle.BattleParam.chainTime;

		this.chainCheck.Add( inChar );

		// This adds one on every hit at or past the fifth, not once per chain: hits 5, 6 and 7
		// raise maxComboCount by 3.
		if( this.IsMaxCombo() == true )
		{
			this.maxComboCount++;
		}
	}

	public float GetRestTimeRate()
	{
		// Equals 1 right after a hit and falls to 0; with chainTime 8 and 2 seconds counted down
		// it gives 6 / 8 = 0.75.
		return ( this.comboTimeCount / SceneCharBattle.BattleParam.chainTime );
	}

	public bool IsMaxCombo()
	{
		return ( this.comboNum >= 5 );
	}
}
