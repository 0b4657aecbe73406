using UnityEngine;
using Xunit;

public class BootTests
{
	// The player's boot (Initializer and the CRI object) runs past the service-end date check in
	// close mode, through SceneManager's boot steps, to the title scene.
	[Fact]
	public void BootReachesTheTitleInCloseMode()
	{
		Engine.Fresh();
		Program.Boot();
		Assert.True(Engine.StepUntil(() => SceneManager.GetInstance() != null && SceneManager.GetInstance().Scene is SceneTitle, 300));
		Assert.Equal(DataManager.CloseModeState.STATE.OFFLINE, DataManager.GetCloseModeState().GetState());
	}
}
