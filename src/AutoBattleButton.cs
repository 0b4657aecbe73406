/*
 * Button that runs the base click handling, then passes its sw value as the auto-battle setting of
 * the formation given at Initialize.
 */
using UnityEngine;

public class AutoBattleButton : GUIButtonController
{
	FormationController currentFormation;

	public AutoBattleButton ()
	{
	}

	public void Initialize (FormationController inCurrentFormation)
	{
		base.Initialize ();

		currentFormation = inCurrentFormation;
	}

	protected override void ClickButtonInternal ()
	{
		base.ClickButtonInternal ();

		currentFormation.SetAutoBattle (sw);
	}

}
