using UnityEngine;

public class BsGUIQuestMap : ProjectBehaviour
{
	/// <summary>
	/// Two-state progress marker held in step; of the shown methods, only Initialize sets it.
	/// </summary>
	private enum STEP
	{
		TEX_LOADING, 
		FINISH
	}

	private BsGUIQuestMap.STEP step;

	private UITexture bgTex;

	private UITexture mapTex;

	private TweenPosition bgTween;

	private TweenPosition mapTween;

	private UILabel stageName;

	private Camera blurCamera;

	private string lastTexPath;

	private Animation anim;

	private bool isOutAnim;

	private bool isStory;

	private GameObject progressObj;

	private GameObject melmelObj;

	private UISprite gauge;

	private readonly float MAP_SPEED = 1000f;

	private readonly float MAP_OFFSET = 3000f;

	/// <summary>
	/// Puts the step at FINISH, the later of the two states, and deactivates the whole GameObject,
	/// so the map is hidden and no texture load is marked as under way until another call changes
	/// this.
	/// </summary>
	public override void Initialize()
	{
		this.step = BsGUIQuestMap.STEP.FINISH;
		base.gameObject.SetActive(false);
	}

	public void ProjectUpdate()
	{
	}

	/// <summary>
	/// isAnim defaults to true, so callers that omit it get the animated form.
	/// </summary>
	public void SetActive(bool isActive, bool isAnim = true)
	{
	}

	public void SetType(bool inStory)
	{
	}

	public void SetData(string texPath)
	{
	}

	public void SetPos(Vector2 inPos, string inStagename, bool isSoon = false)
	{
	}

	public void SetProgressData(float inProgress)
	{
	}
}
