/*
 * Keeps one CharBattleHUD for each added unit as a child of this object, passes the per-frame
 * update on to them, and records which unit's HUD was clicked during the current frame. Initialize
 * must run before AddHud, because it creates the list and stores the managers and GUI camera that
 * every new HUD receives. When HUDs overlap, several click callbacks can arrive in one frame.
 * CbClick keeps the nearest of them, and ProjectLateUpdate clears the result, so TouchedUnit only
 * holds clicks from the frame being processed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharBattleHUDManager : ProjectBehaviour
{
	/// <summary>
	/// Owned list: Dest and RemoveHud destroy each HUD's object as they drop it from here.
	/// </summary>
	private List<CharBattleHUD> hudList;
	private GameManager gameManager;
	private CameraManager cameraManager;
	private TimeStopManager timeStopManager;
	private Camera guiCamera;
	/// <summary>
	/// Unit picked by this frame's clicks, or null when nothing was touched; cleared in Initialize
	/// and ProjectLateUpdate.
	/// </summary>
	private UnitBase touchedUnit;

	public List<CharBattleHUD>	HudList {
		get { return hudList; }
	}

	public override void Initialize()
	{
	}
	
	public void Initialize(GameManager inGameManager, TeamManager inTeamManager, CameraManager inCameraManager, TimeStopManager inTimeStopMangaer, Camera inGuiCamera)
	{
		gameObject.SetActive(true);
		
		gameManager = inGameManager;
		cameraManager = inCameraManager;
		timeStopManager = inTimeStopMangaer;
		guiCamera = inGuiCamera;
		
		hudList = new List<CharBattleHUD>();

		touchedUnit = null;
	}
	
	public void ProjectUpdate(float deltaTime)
	{
		foreach (CharBattleHUD hud in hudList) {
			hud.ProjectUpdate(deltaTime);
		}
	}

	public void ProjectLateUpdate()
	{
		// Cleared after the frame so a click is seen only during the frame it arrived in, not
		// again on the next one.
		touchedUnit = null;
	}

	public void Dest()
	{
		foreach (CharBattleHUD hud in hudList)
		{
			AssetUtil.DestroyAssetBundle(hud.gameObject);
		}
		hudList.Clear();
	}

	/// <summary>
	/// Sets the aimed marker.
	/// </summary>
	/// <param name="unitList">Unit list.</param>
	public void SetAimedMarker(List<UnitBase> unitList) {

		// A HUD counts as aimed when its unit appears anywhere in unitList, and every other HUD is
		// set to false, so an empty list clears all markers.
		foreach (CharBattleHUD hud in hudList) {
			bool aim = false;
			foreach (UnitBase unit in unitList) {
				if(unit == hud.Unit) {
					aim = true;
					break;
				}
			}
			hud.IsAimed = aim;
		}
	}

	public void AddHud(UnitBase inUnit)
	{
		GameObject hudObj = AssetUtil.InstantiateAssetBundle("Player_hp", null);

		hudObj.transform.SetParent(gameObject.transform, false);
		
		CharBattleHUD hud = hudObj.AddComponent<CharBattleHUD>();
        hud.Initialize(gameManager, inUnit, cameraManager, timeStopManager, guiCamera);
		
		// Briefly activated while the click handler is attached, then deactivated at the end, so a
		// newly added HUD starts hidden.
		hudObj.SetActive(true);
		
		//あたり判定はCharBattleHUDにつける
		hudObj.AddComponent<NGUIOnClick>().add(CbClick);
		
		hudObj.SetActive(false);
		
		hudList.Add(hud);
	}
	
	//--------------------------------------------------
	/// <summary>
	/// HUDの削除
	/// </summary>
	/// <param name="inHud">In hud.</param>
	public void RemoveHud(CharBattleHUD inHud)
	{
		// A HUD that is not in the list is ignored, and its object is not destroyed.
		int index = hudList.IndexOf(inHud);
		if(index >= 0){
			hudList.RemoveAt(index);
			
			AssetUtil.DestroyAssetBundle(inHud.gameObject);
		}
	}
	
	//--------------------------------------------------
	// コールバック
	private void CbClick (GameObject inObj)
	{
		CharBattleHUD hud = inObj.GetComponent<CharBattleHUD>();
		if (hud == null) {
			return;
		}
		//重なっている場合
		if (touchedUnit != null) {
			// Among overlapping HUDs, the unit with strictly smaller z wins. Example: a stored z
			// of 5 and a new z of 3 gives a replacement; a new z of 5 keeps the first click
			// received.
			if (touchedUnit.transform.position.z <= hud.Unit.transform.position.z) {
				return;
			}
		}
		
		touchedUnit = hud.Unit;
	}

	public UnitBase TouchedUnit
	{
		get { return touchedUnit; }
		set { touchedUnit = value; }
	}
}
