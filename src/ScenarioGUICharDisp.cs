/*
 * Shows one character illustration on a UITexture and applies position, tint and animation effects
 * to it. dispChar loads the image, sizes the texture from its file name and makes the object
 * visible. setEffect resets position and colour for the chosen effect. For effect types without
 * their own case, it also plays a named clip from the Animation component at a scaled speed.
 * Initialize must run first: it caches the texture and Animation components the other methods use,
 * and it hides the object until an image is shown.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.IO;

public class ScenarioGUICharDisp : ProjectBehaviour
{
	private UITexture tex;
	private Animation anime;
	
	/// <summary>
	/// Default width and height, used when the file name carries no _S_ size suffix.
	/// </summary>
	private readonly int TEX_BASE_SIZE_X = 476;
	private readonly int TEX_BASE_SIZE_Y = 720;
	/// <summary>
	/// Indexed by the integer value of CHAR_EFFECT_TYPE, so the entries must stay in that enum's
	/// order. An empty entry means the effect plays no clip.
	/// </summary>
	public static readonly string[] CHAR_EFFECT_ANIME_NAME = { 
		// NORMAL
		string.Empty,
		// STAND_UP
		"chara_jump",
		// HANDSHAKING
		string.Empty,
		// CALLING_OUT
		string.Empty,
		// SHAKING_BACK_AND_FORTH_FEAR
		"chara_shake_fear",
		// SHAKING_BACK_AND_FORTH_SURPRISE
		"chara_shake_surprise",
		// SHAKING_BACK_AND_FORTH_ACTION
		"chara_shake_action",
		// APPEARANCE_FADE_IN
		"chara_fadein",
		// APPEARED_DISAPPEAR_FADE_OUT
		"chara_fadeout",
		// APPEARANCE_INTO_SCREEN_FROM_LEFT_SIDE
		"chara_in_left",
		// APPEARED_STEP_DOWN_FROM_SCREEN_ON_LEFT_SIDE
		"chara_out_left",
		// APPEARANCE_INTO_SCREEN_FROM_RIGHT_SIDE
		"chara_in_right",
		// APPEARED_STEP_DOWN_FROM_SCREEN_ON_RIGHT_SIDE
		"chara_out_right",
		// CONTRACTURE
		"chara_damage",
		// APPEARED_MIST_DISAPPEARS
		"chara_out_particle",
		// APPEARED_FEED_SCREEN_OUT_IN_DOWNWARD_DIRECTION
		"chara_out_down",
		// APPEARANCE_FEED_SCREEN_INTO_IN_UPWARD_DIRECTION
		"chara_in_up",
		// SHIFT_POSITION_TO_LEFT
		"chara_move_L",
		// SHIFT_POSITION_TO_RIGHT
		"chara_move_R",
		// MOVE_FROM_CENTER_TO_LEFT
		"chara_move_CtoL",
		// MOVE_FROM_CENTER_TO_RIGHT
		"chara_move_CtoR",
		// MOVE_FROM_LEFT_TO_CENTER
		"chara_move_LtoC",
		// MOVE_FROM_RIGHT_TO_CENTER
		"chara_move_RtoC",
		// SHADOW_OF_APPEARANCE_FADE_IN
		"chara_fadein_shadow",
		// SHADOW_OF_APPEARANCE_FADE_OUT
		"chara_fadeout_shadow",
		// APPEARED_FEED_SCREEN_OUT_IN_UPWARD_DIRECTION
		"chara_out_up",
		// PHANTASM_OF_APPEARED_FADEIN
		"chara_fadein_silhouette",
		// PHANTASM_OF_APPEARED_FADEOUT
		"chara_fadeout_silhouette",
		// HIDE
		string.Empty,
		// APPERARANCE_FEED_SCREEN_INTO_IN_DOWNWARD_DIRECTION
		"chara_in_down" };
	/// <summary>
	/// Indexed by CHAR_EFFECT_COLOR_TYPE. Full white leaves the texture untinted, 128 grey darkens
	/// it for the shadow look, and black turns it into a silhouette.
	/// </summary>
	public static readonly Color[] CHAR_EFFECT_COLOR_NAME = { 
		// 通常
		ProjectUtil.GetColorFromInt(255, 255, 255, 255), 
		// 影
		ProjectUtil.GetColorFromInt(128, 128, 128, 255), 
		// シルエット
		ProjectUtil.GetColorFromInt(0, 0, 0, 255) };
	
	
	public override void Initialize ()
	{
		tex = gameObject.GetComponent<UITexture>();
		tex.mainTexture = null;
		tex.material = new Material(Shader.Find("SRB/CardKira"));
		CharUtil.setTex(tex, null, null, null);
		
		anime = gameObject.GetComponent<Animation>();
		
		// Stays hidden until dispChar assigns an image.
		gameObject.SetActive(false);
	}
	
	public void ProjectUpdate ()
	{
	}
	
	public void dispChar (string inPath)
	{
		object asset = AssetUtil.GetAssetBundle(inPath);
		
		CharUtil.setTex(tex, asset, null, null);
		
		string fileName = Path.GetFileName(inPath);
		// IndexOf must be above zero, so a name that begins with _S_ gets the default size.
		if (fileName.IndexOf("_S_") > 0)
		{
			// Both groups are greedy: for hero_S_512x768, sizeX is 512 and sizeY is 768. int.Parse
			// throws unless both captured parts are plain integers.
			Regex regex = new Regex(".*_S_(?<sizeX>.*)x(?<sizeY>.*)");
			Match match = regex.Match(fileName);
			
			string sizeX = match.Groups["sizeX"].Value;
			string sizeY = match.Groups["sizeY"].Value;
			tex.width = int.Parse(sizeX);
			tex.height = int.Parse(sizeY);
		}
		else
		{
			tex.width = TEX_BASE_SIZE_X;
			tex.height = TEX_BASE_SIZE_Y;
		}
		
		gameObject.SetActive(true);
	}
	
	public void setEffect (ScenarioConstans.CHAR_EFFECT_TYPE inType, ScenarioConstans.SPEED_TYEP inSpeedType)
	{
		// Stops any running clip first, so it cannot keep moving or fading the illustration after
		// the new position and tint are set.
		anime.Stop();
		
		switch(inType)
		{
		case ScenarioConstans.CHAR_EFFECT_TYPE.NORMAL:
			transform.localPosition = Vector3.zero;
			SetColorEffect(ScenarioConstans.CHAR_EFFECT_COLOR_TYPE.NORMAL);
			break;
			
		case ScenarioConstans.CHAR_EFFECT_TYPE.SHADOW:
			transform.localPosition = Vector3.zero;
			SetColorEffect(ScenarioConstans.CHAR_EFFECT_COLOR_TYPE.SHADOW);
			break;
			
		case ScenarioConstans.CHAR_EFFECT_TYPE.SILHOUETTE:
			transform.localPosition = Vector3.zero;
			SetColorEffect(ScenarioConstans.CHAR_EFFECT_COLOR_TYPE.SILHOUETTE);
			break;
			
		case ScenarioConstans.CHAR_EFFECT_TYPE.HIDE:
			// Moves the illustration 800 units up to take it out of view; the tint is left as it
			// was.
			transform.localPosition = new Vector3(0,800,0);
			break;
			
		// Animated effects start from the centre with normal colour, so each clip runs from a
		// known state.
		default:
			transform.localPosition = Vector3.zero;
			SetColorEffect(ScenarioConstans.CHAR_EFFECT_COLOR_TYPE.NORMAL);
			SetAnimationEffect(inType, inSpeedType);
			break;
			
		}
	}
	
	private void SetAnimationEffect (ScenarioConstans.CHAR_EFFECT_TYPE inType, ScenarioConstans.SPEED_TYEP inSpeedType)
	{
		string AnimeName = CHAR_EFFECT_ANIME_NAME[(int)inType];
		// Effects with an empty clip name play nothing and leave the animation speed unchanged.
		if (AnimeName == string.Empty)
		{
			return;
		}
		
		// The speed is set before Play, so the clip starts at the rate taken from SPEED_RATE.
		ProjectUtil.SetAnimationSpeed (anime, ScenarioConstans.SPEED_RATE[(int)inSpeedType]);
		
		anime.Play(AnimeName);
	}
	
	public void SetColorEffect (ScenarioConstans.CHAR_EFFECT_COLOR_TYPE inType)
	{
		tex.color = CHAR_EFFECT_COLOR_NAME[(int)inType];
	}
}
