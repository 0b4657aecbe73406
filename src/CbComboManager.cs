/*
 * Keeps one CbComboController per team, built in TeamList order so entry i belongs to TeamList[i].
 * It forwards per-frame update, timer countdown and chain cutting to every controller. Initialize
 * must run first because it creates the list.
 */
using System.Collections.Generic;

public class CbComboManager
{
	private List<CbComboController> comboControllerList;
	public List<CbComboController> ComboControllerList{ get{ return this.comboControllerList; } }
	
	private TeamManager teamManager;
	
	public void Initialize( TeamManager inTeamManager )
	{
		this.teamManager = inTeamManager;
		
		//チーム分作る。
		this.comboControllerList = new List<CbComboController>();
		for ( int i = 0; i < this.teamManager.TeamList.Count; i++ ) {
			this.comboControllerList.Add( new CbComboController() );
			// The controller's Initialize also stores itself on that team through ComboCntroller.
			this.comboControllerList[ i ].Initialize( this.teamManager.TeamList[ i ] );
		}
	}
	
	public void ProjectUpdate()
	{
		foreach( CbComboController controller in this.comboControllerList )
		{
			controller.ProjectUpdate();
		}
	}
	
	public void DoCount( float deltaTime )
	{
		foreach( CbComboController controller in this.comboControllerList )
		{
			controller.DoCount( deltaTime );
		}
	}
	
	//コンボ切断は、キャラごとではなく、行う
	public void CutCombo()
	{
		// Every team's chain is cut together, not just the one attacker's.
		foreach( CbComboController controller in this.comboControllerList )
		{
			controller.CutCombo();
		}
	}
}
