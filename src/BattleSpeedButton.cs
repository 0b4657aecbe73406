/*
 * Sets the battle speed. Outside PvP, a click runs the base click handling, then sets the game
 * speed to the speed-up rate if sw is set, or to 1 if not. In PvP, clicks cycle through speed
 * steps, and each step swaps the button image and scales the rate.
 */
using UnityEngine;

public class BattleSpeedButton : GUIButtonController
{
	public enum SpeedType
	{
		SpeedType_None = 0,
		SpeedType_Normal,
		SpeedType_Double,
		SpeedType_Triple,
		SpeedType_Max
	};

	GameManager gameManager;

	float speedRate;
	int nowSpeedType;
	bool isPvP;
	protected string[] speedTypeSprite;

	public BattleSpeedButton ()
	{
	}

	public void Initialize (GameManager inGameManager, bool inPvp)
	{
		base.Initialize ();

		gameManager = inGameManager;

		speedRate = SceneCharBattle.BattleParam.speedUpRate;
		isPvP = inPvp;

		nowSpeedType = (int)SpeedType.SpeedType_None;

		// Indexed by SpeedType value; SetSpeedTypeSprite does not fill entry 0 (None) or entries
		// at Max and above.
		speedTypeSprite = new string[(int)SpeedType.SpeedType_Max];
	}

	public int NowSpeedType {
		get {
			return nowSpeedType;
		}
		set {
			SetSpeedType(value);
		}
	}

	public void SetSpeedTypeSprite(int inId, string inSpriteName)
	{
		if (inId > (int)SpeedType.SpeedType_None && inId < (int)SpeedType.SpeedType_Max) {
			speedTypeSprite[inId] = inSpriteName;
		}
	}

	protected override void ClickButtonInternal ()
	{
		if (isPvP == false) {
			base.ClickButtonInternal ();
	
			gameManager.SpeedRate = sw ? speedRate : 1f;
		} else {
			//何回かタッチすると戻るため, NowSpeedTypeはNomalから始まるように調整
			nowSpeedType++;
			// The type starts at None, so the first click moves to Normal; after Triple it wraps
			// back to Normal, not to None.
			if (nowSpeedType >= (int)SpeedType.SpeedType_Max) {
				nowSpeedType = (int)SpeedType.SpeedType_Normal;
			}
			SetSpeedType (nowSpeedType);
			sw = true;
		}
	}

	protected void SetSpeedType (int inSpeedType)
	{
		if (isPvP == true) {
			nowSpeedType = inSpeedType;
			if (inSpeedType > (int)SpeedType.SpeedType_None && inSpeedType < (int)SpeedType.SpeedType_Max) {
				//変更されたら画像を差し替える
				UISprite imgSpeed = ProjectUtil.findObj (button.transform, "img_speedy").GetComponent<UISprite> ();
				imgSpeed.spriteName = speedTypeSprite [inSpeedType];

				// Example: with a speed-up rate of 1.5, Normal gives 1, Double gives 1.5 and
				// Triple gives 3, because the rate is multiplied by the number of steps above
				// Normal.
				gameManager.SpeedRate = sw ? ((inSpeedType <= (int)SpeedType.SpeedType_Normal) ? 1f : speedRate * (inSpeedType - (int)SpeedType.SpeedType_Normal)) : 1f;
			}
		}
	}
}
