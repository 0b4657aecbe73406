/*
 * Drives a three-part event dialog: a place (team) picker, a prayer window where the player
 * chooses how many of each soul item to spend, and a two-stage cut-in animation that ends by
 * opening the result window. Initialize must run first; it binds the child windows, buttons and
 * clips, and the caller must then call ProjectUpdate every frame. Click handlers only send a
 * request through EventSeparateManager and raise a flag (isPlaceDecide, isRequestGrace).
 * ProjectUpdate finishes that step once DataManager stops updating. ProjectUpdate also polls close
 * animations, texture loading and the cut-in state machine, so no step here completes inside the
 * click itself.
 */
using AEAuth3;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BsGUIEventWindowSeparate : ProjectBehaviour
{
	/// <summary>
	/// Stages of the cut-in sequence advanced by AnimeSeq; each playing stage is followed by a wait
	/// stage that polls until its clip stops.
	/// </summary>
	public enum ANIME_STATE
	{
		NONE,
		GRACE,
		GRACE_WAIT,
		AFTER,
		AFTER_WAIT
	}

	/// <summary>
	/// Values double as indexes into windowTrf, anim and isOutAnim; Initialize maps PLACE, GRACE
	/// and ANIMATION to the Window_TeamSelect, Window_Pray and Auth children, and the count of enum
	/// names sets the array length.
	/// </summary>
	public enum WINDOW_SEPARATE
	{
		PLACE,
		GRACE,
		ANIMATION
	}

	/// <summary>
	/// TEX_LOADING means ProjectUpdate still has to assign textures once no
	/// SceneBattleSelector-owned bundle is loading; FINISH means nothing is pending.
	/// </summary>
	protected enum STEP
	{
		TEX_LOADING,
		FINISH
	}

	public delegate void Callback();

	private BsPhaseManager phaseManager;

	private EventSeparateManager separateManager;

	private BsGUIEventResultWindow eventResult;

	private Transform[] windowTrf;

	private Animation[] anim;

	/// <summary>
	/// Set when a close clip starts; ProjectUpdate deactivates the window after the clip ends, and
	/// isWindowActive already treats such a window as closed so its buttons stop reacting.
	/// </summary>
	private bool[] isOutAnim;

	private int windowNum;

	/// <summary>
	/// Invoked after a place choice completes and after the result animation ends, so the caller
	/// can refresh its own display.
	/// </summary>
	private Callback updateDisp;

	private int selectPlaceIndex;

	private List<string> placeImage;

	private List<int> starNow;

	private STEP texStep;

	private STEP texCheckStep;

	/// <summary>
	/// ClosePlace hands closing of the place window to this callback rather than hiding the window
	/// itself.
	/// </summary>
	private Callback retrunCall;

	/// <summary>
	/// Set by ClickPlaceDecide and cleared by ProjectUpdate once DataManager is idle, which then
	/// refreshes and hides the place window.
	/// </summary>
	private bool isPlaceDecide;

	/// <summary>
	/// Set by ClickGrace; while true, ProjectUpdate waits for DataManager to go idle before
	/// starting the cut-in, and CheckBackKey swallows the back key.
	/// </summary>
	private bool isRequestGrace;

	private int ratio;

	private bool isHiGrace;

	/// <summary>
	/// Parallel to MasterData.SoulItemID: itemBaseNum holds the owned count and itemUseNum the
	/// chosen amount, kept in the range [0, owned] by UpdateGrace.
	/// </summary>
	private List<int> itemBaseNum;

	private List<int> itemUseNum;

	/// <summary>
	/// These six button lists and dispItemNum run parallel to SoulItemID; each button's
	/// BsGUIButtonCommonParam id is its index in these lists.
	/// </summary>
	private List<UIButton> graceMin;

	private List<UIButton> graceMinus10;

	private List<UIButton> graceMinus;

	private List<UIButton> gracePlus;

	private List<UIButton> gracePlus10;

	private List<UIButton> graceMax;

	private List<UILabel> dispItemNum;

	private NGUIAEImage graceLoopAuth;

	private NGUIAEImage graceLoopAuthBack;

	/// <summary>
	/// Four level clips picked by border - 1, so levels 1 to 4 map to indexes 0 to 3.
	/// </summary>
	private SourceClip[] clips;

	/// <summary>
	/// Last level returned by CalcGrace; Initialize sets -1 so that the first UpdateGrace always
	/// counts as a level change and sets the clip.
	/// </summary>
	private int border;

	private ANIME_STATE animeStep;

	private bool skipAnime;

	private Transform authTrf;

	private NGUIAEImage auth;

	private string authCharImage;

	private UITexture charTex;

	private UITexture charAddTex;

	private NGUIAEImage authAfter;

	private NGUIAEImage authAfterKira;

	private string authAfterCharImage;

	private UITexture charTexAfter;

	private UILabel authNum;

	/// <summary>
	/// While true, CheckBackKey reports the key as handled without doing anything; StartAnime
	/// clears it.
	/// </summary>
	private bool isWaitBackKey;

	public EventSeparateManager SeparateManager
	{
		set
		{
			separateManager = value;
		}
	}

	/// <summary>
	/// Read by SetUpGraceInfo when the prayer window opens and by ClickGrace and StartAnime, so set
	/// it before opening that window.
	/// </summary>
	public bool IsHiGrace
	{
		set
		{
			isHiGrace = value;
		}
	}

	public bool IsWaitBackKey
	{
		set
		{
			isWaitBackKey = value;
		}
	}

	/// <summary>
	/// Fills the prayer window each time it opens: the title styling and the extra item row for the
	/// strong mode, the owned counts per soul item, and the character image and text. It then
	/// resets every chosen amount to zero and calls UpdateGrace.
	/// </summary>
	private void SetUpGraceInfo()
	{
		if (isHiGrace)
		{
			UILabel component = ProjectUtil.findObj(windowTrf[1], "txt_title").GetComponent<UILabel>();
			component.text = "強く祈る";
			Color color;
			ColorUtility.TryParseHtmlString("#CA70FFFF", out color);
			component.gradientBottom = color;
			ColorUtility.TryParseHtmlString("#370058FF", out color);
			component.effectColor = color;
			ProjectUtil.findObj(windowTrf[1], "itemuse").gameObject.SetActive(true);
			// The row shows the owned count of the grace item next to that count minus one, the
			// number left after this prayer consumes one.
			int num = DataManager.GetUserItem(EventSeparateManager.MasterData.GraceItemID).num;
			ProjectUtil.findObj(windowTrf[1], "itemuse").Find("num_before").GetComponent<UILabel>().text = num.ToString();
			ProjectUtil.findObj(windowTrf[1], "itemuse").Find("num_after").GetComponent<UILabel>().text = (num - 1).ToString();
		}
		else
		{
			UILabel component2 = ProjectUtil.findObj(windowTrf[1], "txt_title").GetComponent<UILabel>();
			component2.text = "祈る";
			Color color2;
			ColorUtility.TryParseHtmlString("#B2B2B2FF", out color2);
			component2.gradientBottom = color2;
			ColorUtility.TryParseHtmlString("#003049FF", out color2);
			component2.effectColor = color2;
			ProjectUtil.findObj(windowTrf[1], "itemuse").gameObject.SetActive(value: false);
		}
		// The lists are rebuilt on every opening, so earlier selections never carry over.
		itemBaseNum = new List<int>();
		itemUseNum = new List<int>();
		for (int i = 0; i < EventSeparateManager.MasterData.SoulItemID.Count; i++)
		{
			itemUseNum.Add(0);
			ItemData userItem = DataManager.GetUserItem(EventSeparateManager.MasterData.SoulItemID[i]);
			int num2;
			string text;
			if (userItem != null)
			{
				num2 = userItem.num;
				text = userItem.model.GetItemName();
			}
			else
			{
				// An unowned item still gets a row with count 0, and its name is taken from the
				// item model.
				num2 = 0;
				text = ItemUtil.GetItemModel(EventSeparateManager.MasterData.SoulItemID[i]).GetItemName();
			}
			itemBaseNum.Add(num2);
			Transform transform = null;
			// Only these two IDs have UI rows; any other ID still gets list entries but no label
			// is filled here.
			switch (EventSeparateManager.MasterData.SoulItemID[i])
			{
			case 22009:
				transform = ProjectUtil.findObj(windowTrf[1], "itemuse_soul");
				break;
			case 22010:
				transform = ProjectUtil.findObj(windowTrf[1], "itemuse_soulmini");
				break;
			}
			if (transform != null)
			{
				transform.Find("txt_itemname").GetComponent<UILabel>().text = text;
				transform.Find("num_own").GetComponent<UILabel>().text = "×" + num2.ToString();
			}
		}
		string tex = separateManager.graceInfo.graceTex;
		ProjectUtil.GetComponentFromObj<CharCardScenario>(windowTrf[1], "CharImage").tex = tex;
		ProjectUtil.findObj(windowTrf[1], "txt_serif").GetComponent<UILabel>().text = separateManager.graceInfo.graceText;
		UpdateGrace();
	}

	/// <summary>
	/// Clamps the chosen amounts and asks CalcGrace for the resulting level and points. It restarts
	/// the level animation only when the level changes, then enables each adjust button according
	/// to whether that direction can still move.
	/// </summary>
	private void UpdateGrace()
	{
		for (int i = 0; i < itemUseNum.Count; i++)
		{
			// Example: owning 5 and pressing +10 from 0 gives 10, which is clamped to 5; pressing
			// -10 from 4 gives -6, which is clamped to 0.
			itemUseNum[i] = Mathf.Clamp(itemUseNum[i], 0, itemBaseNum[i]);
		}
		int getPoint;
		// Only entries 0 and 1 feed CalcGrace, so this assumes at least two soul items.
		int num = separateManager.graceInfo.CalcGrace(itemUseNum[0], itemUseNum[1], isHiGrace, isRatio: false, out getPoint);
		string text = getPoint + "pt!";
		ProjectUtil.GetComponentFromObj<UILabel>(graceLoopAuth.transform, "num_point").text = text;
		if (border != num)
		{
			border = num;
			graceLoopAuth.playTime = (graceLoopAuthBack.playTime = 0f);
			// Level 4 plays both the front and back clips, levels 1 to 3 play only the front clip
			// with the back frozen, and level 0 or below freezes both.
			if (border > 3)
			{
				graceLoopAuth.sourceClip = clips[border - 1];
				graceLoopAuth.playSpeed = 1f;
				graceLoopAuthBack.playSpeed = 1f;
				graceLoopAuth.Play();
				graceLoopAuthBack.Play();
			}
			else if (border > 0)
			{
				graceLoopAuth.sourceClip = clips[border - 1];
				graceLoopAuth.playSpeed = 1f;
				graceLoopAuthBack.playSpeed = 0f;
				graceLoopAuth.Play();
			}
			else
			{
				graceLoopAuth.playSpeed = 0f;
				graceLoopAuthBack.playSpeed = 0f;
			}
		}
		for (int j = 0; j < EventSeparateManager.MasterData.SoulItemID.Count; j++)
		{
			// Decrease buttons work only above zero and increase buttons only below the owned
			// count; the click handlers check this enabled flag before acting.
			bool flag = itemUseNum[j] > 0;
			graceMin[j].enabled = flag;
			graceMinus10[j].enabled = flag;
			graceMinus[j].enabled = flag;
			bool flag2 = itemUseNum[j] < itemBaseNum[j];
			gracePlus[j].enabled = flag2;
			gracePlus10[j].enabled = flag2;
			graceMax[j].enabled = flag2;
			dispItemNum[j].text = itemUseNum[j].ToString();
		}
		// Praying is allowed only when the chosen items reach at least level 1.
		ProjectUtil.findObj(windowTrf[1], "Btn_yes").GetComponent<UIButton>().isEnabled = (border > 0);
	}

	/// <summary>
	/// Advances the cut-in one stage per call. It is called by ProjectUpdate only while the Auth
	/// window is active. It runs the first cut-in, then the after cut-in, then hides the window,
	/// calls updateDisp, shows the result window and returns to NONE.
	/// </summary>
	private void AnimeSeq()
	{
		switch (animeStep)
		{
		// Reached when the window is active with no sequence running; the window is simply hidden.
		case ANIME_STATE.NONE:
			SetActiveWindow(WINDOW_SEPARATE.ANIMATION, isActive: false);
			skipAnime = false;
			break;
		case ANIME_STATE.GRACE:
			// Waits until no bundle owned by SceneBattleSelector is loading, not only the
			// character image, before applying the texture.
			if (!AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.SceneBattleSelector))
			{
				object assetBundle = AssetUtil.GetAssetBundle(authCharImage);
				CharUtil.setTex(charTex, assetBundle);
				CharUtil.setTex(charAddTex, assetBundle);
				authTrf.gameObject.SetActive(value: true);
				auth.playTime = 0f;
				auth.playLoop = false;
				auth.Play();
				SoundManager.Play("srb_se_event_miko_cutin");
				animeStep = ANIME_STATE.GRACE_WAIT;
				skipAnime = false;
			}
			break;
		case ANIME_STATE.GRACE_WAIT:
			if (!auth.IsPlaying())
			{
				authTrf.gameObject.SetActive(value: true);
				animeStep = ANIME_STATE.AFTER;
			}
			break;
		// Runs unconditionally in a single frame; the bundle was requested in StartAnime along
		// with the first image.
		case ANIME_STATE.AFTER:
		{
			object assetBundle2 = AssetUtil.GetAssetBundle(authAfterCharImage);
			CharUtil.setTex(charTexAfter, assetBundle2);
			authAfter.gameObject.SetActive(value: true);
			authAfter.playTime = 0f;
			authAfter.playLoop = false;
			authAfter.Play();
			// The sparkle object is active only when StartAnime was called with isHi true.
			if (authAfterKira.gameObject.activeSelf)
			{
				authAfterKira.playTime = 0f;
				authAfterKira.Play();
			}
			animeStep = ANIME_STATE.AFTER_WAIT;
			skipAnime = false;
			break;
		}
		case ANIME_STATE.AFTER_WAIT:
			if (!authAfter.IsPlaying())
			{
				authAfter.gameObject.SetActive(value: false);
				windowTrf[2].gameObject.SetActive(value: false);
				updateDisp();
				eventResult.SetActive(isActive: true);
				// The result window gets the reward, event points and grace points from the
				// manager, plus whether the current event is of type CHARA_GROW.
				eventResult.SetData(separateManager.graceResult.getReward, separateManager.graceResult.getEventPoint, separateManager.gracePoint, DataManager.GetEventData().eventType == EventData.Type.CHARA_GROW, 0);
				animeStep = ANIME_STATE.NONE;
			}
			break;
		}
	}

	/// <summary>
	/// Toggles the place window between its list view and its confirmation view for
	/// selectPlaceIndex. Entering confirmation fills the star icons and question text, then marks
	/// the selected image for loading.
	/// </summary>
	private void ChangePlaceDisp(bool isSelect)
	{
		if (isSelect)
		{
			ProjectUtil.findObj(windowTrf[0], "Select").gameObject.SetActive(value: true);
			ProjectUtil.findObj(windowTrf[0], "Check").gameObject.SetActive(value: false);
			return;
		}
		ProjectUtil.findObj(windowTrf[0], "Select").gameObject.SetActive(value: false);
		Transform transform = ProjectUtil.findObj(windowTrf[0], "Check");
		transform.gameObject.SetActive(value: true);
		// Five star icons exist; the first starNow[selectPlaceIndex] of them are shown, so 3 stars
		// shows icons 01 to 03.
		for (int i = 0; i < 5; i++)
		{
			GameObject gameObject = transform.Find("SelectTeam").Find("icon_user" + (i + 1).ToString("D2")).gameObject;
			gameObject.SetActive(i < starNow[selectPlaceIndex]);
		}
		string text = separateManager.masterData.placeData[selectPlaceIndex].placeName;
		text += "に所属しますか？";
		transform.Find("txt_question").GetComponent<UILabel>().text = text;
		// ProjectUpdate copies this place's image onto SelectTeam once loading is done.
		texCheckStep = STEP.TEX_LOADING;
	}

	public override void Initialize()
	{
	}

	/// <summary>
	/// Binds the three child windows in enum order, wires every button to its handler, loads the
	/// level clips and creates materials. It then hides all windows and the object itself. The
	/// callbacks are stored for later steps and the flags are reset so that no step is pending.
	/// </summary>
	public void Initialize(BsPhaseManager inPhaseManager, BsGUIEventResultWindow inEventResult, Callback inCallback, Callback inCallback2)
	{
		phaseManager = inPhaseManager;
		eventResult = inEventResult;
		updateDisp = inCallback;
		retrunCall = inCallback2;
		windowNum = Enum.GetNames(typeof(WINDOW_SEPARATE)).Length;
		windowTrf = new Transform[windowNum];
		anim = new Animation[windowNum];
		isOutAnim = new bool[windowNum];
		for (int i = 0; i < windowNum; i++)
		{
			switch ((WINDOW_SEPARATE)i)
			{
			case WINDOW_SEPARATE.GRACE:
			{
				// At this point i is 1, so windowTrf[1] used below is this same prayer window.
				windowTrf[i] = base.transform.Find("Window_Pray");
				anim[i] = windowTrf[i].GetComponent<Animation>();
				windowTrf[i].gameObject.SetActive(value: false);
				graceMin = new List<UIButton>();
				graceMinus10 = new List<UIButton>();
				graceMinus = new List<UIButton>();
				gracePlus = new List<UIButton>();
				gracePlus10 = new List<UIButton>();
				graceMax = new List<UIButton>();
				dispItemNum = new List<UILabel>();
				// Builds one row of six adjust buttons and a count label per soul item, tagging
				// each button with its row index m.
				for (int m = 0; m < EventSeparateManager.MasterData.SoulItemID.Count; m++)
				{
					Transform transform = null;
					switch (EventSeparateManager.MasterData.SoulItemID[m])
					{
					case 22009:
						transform = ProjectUtil.findObj(windowTrf[1], "itemuse_soul");
						break;
					case 22010:
						transform = ProjectUtil.findObj(windowTrf[1], "itemuse_soulmini");
						break;
					}
					int count = graceMin.Count;
					graceMin.Add(transform.Find("btn_min").GetComponent<UIButton>());
					graceMin[count].gameObject.AddComponent<NGUIOnClick>().add(ClickGraceMin);
					graceMin[count].gameObject.AddComponent<BsGUIButtonCommonParam>().id = m;
					graceMinus10.Add(transform.Find("btn_minus10").GetComponent<UIButton>());
					graceMinus10[count].gameObject.AddComponent<NGUIOnClick>().add(ClickGraceMinus10);
					graceMinus10[count].gameObject.AddComponent<BsGUIButtonCommonParam>().id = m;
					graceMinus.Add(transform.Find("btn_minus").GetComponent<UIButton>());
					graceMinus[count].gameObject.AddComponent<NGUIOnClick>().add(ClickGraceMinus);
					graceMinus[count].gameObject.AddComponent<BsGUIButtonCommonParam>().id = m;
					gracePlus.Add(transform.Find("btn_plus").GetComponent<UIButton>());
					gracePlus[count].gameObject.AddComponent<NGUIOnClick>().add(ClickGracePlus);
					gracePlus[count].gameObject.AddComponent<BsGUIButtonCommonParam>().id = m;
					gracePlus10.Add(transform.Find("btn_plus10").GetComponent<UIButton>());
					gracePlus10[count].gameObject.AddComponent<NGUIOnClick>().add(ClickGracePlus10);
					gracePlus10[count].gameObject.AddComponent<BsGUIButtonCommonParam>().id = m;
					graceMax.Add(transform.Find("btn_max").GetComponent<UIButton>());
					graceMax[count].gameObject.AddComponent<NGUIOnClick>().add(ClickGraceMax);
					graceMax[count].gameObject.AddComponent<BsGUIButtonCommonParam>().id = m;
					dispItemNum.Add(transform.Find("num_use").GetComponent<UILabel>());
				}
				border = -1;
				graceLoopAuth = ProjectUtil.findObj(windowTrf[i], "PowerInfo").GetComponent<NGUIAEImage>();
				graceLoopAuthBack = ProjectUtil.findObj(windowTrf[i], "Auth_back").GetComponent<NGUIAEImage>();
				// Each clip is instantiated from its bundle object rather than used directly.
				clips = new SourceClip[4];
				clips[0] = (UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("BattleSelector_EventSeparate_RelicsPower02")) as SourceClip);
				clips[1] = (UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("BattleSelector_EventSeparate_RelicsPower03")) as SourceClip);
				clips[2] = (UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("BattleSelector_EventSeparate_RelicsPower04")) as SourceClip);
				clips[3] = (UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("BattleSelector_EventSeparate_RelicsPower05")) as SourceClip);
				EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_no").GetComponent<UIButton>().onClick, CloseGrace);
				EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_yes").GetComponent<UIButton>().onClick, ClickGrace);
				ProjectUtil.findObj(windowTrf[i], "CharImage").gameObject.AddComponent<CharCardScenario>();
				break;
			}
			case WINDOW_SEPARATE.PLACE:
			{
				windowTrf[i] = base.transform.Find("Window_TeamSelect");
				windowTrf[i].gameObject.SetActive(value: false);
				ProjectUtil.findObj(windowTrf[i], "Select").gameObject.SetActive(value: false);
				ProjectUtil.findObj(windowTrf[i], "Check").gameObject.SetActive(value: false);
				// Six place buttons exist, tagged with ids 0 to 5; SetDataPlaceInfo hides the ones
				// beyond the number of places.
				for (int j = 0; j < 6; j++)
				{
					Transform obj = ProjectUtil.findObj(windowTrf[0], "Btn_team" + (j + 1).ToString("D2"));
					obj.gameObject.AddComponent<BsGUIButtonCommonParam>().id = j;
					obj.gameObject.AddComponent<NGUIOnClick>().add(ClickPlaceSelect);
				}
				EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_close").GetComponent<UIButton>().onClick, ClosePlace);
				EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "btn_yes").GetComponent<UIButton>().onClick, ClickPlaceDecide);
				EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "btn_no").GetComponent<UIButton>().onClick, ClickPlaceCancel);
				break;
			}
			case WINDOW_SEPARATE.ANIMATION:
			{
				windowTrf[i] = base.transform.Find("Auth");
				authTrf = ProjectUtil.findObj(windowTrf[i], "Auth_Cutin");
				authTrf.Find("CenterAll").gameObject.SetActive(value: true);
				auth = ProjectUtil.findObj(authTrf, "Auth").GetComponent<NGUIAEImage>();
				// A button added on the dark overlay lets a tap set skipAnime during the cut-in.
				UIButton uIButton = ProjectUtil.findObj(authTrf, "blackover").gameObject.AddComponent<UIButton>();
				EventDelegate.Add(uIButton.onClick, ClickAuthReady);
				charTex = ProjectUtil.findObj(authTrf, "CharImage01").GetComponent<UITexture>();
				charTex.mainTexture = null;
				// Each character texture gets its own new material with the CardKira shader.
				charTex.material = new Material(Shader.Find("SRB/CardKira"));
				CharUtil.setTex(charTex);
				charAddTex = ProjectUtil.findObj(authTrf, "CharImage02").GetComponent<UITexture>();
				charAddTex.mainTexture = null;
				charAddTex.material = new Material(Shader.Find("SRB/CardKira"));
				CharUtil.setTex(charAddTex);
				authAfter = ProjectUtil.findObj(windowTrf[i], "Auth_Cutin_after").GetComponent<NGUIAEImage>();
				charTexAfter = ProjectUtil.findObj(authAfter.transform, "img_chara").GetComponent<UITexture>();
				charTexAfter.mainTexture = null;
				charTexAfter.material = new Material(Shader.Find("SRB/CardKira"));
				CharUtil.setTex(charTexAfter);
				authAfterKira = ProjectUtil.findObj(authAfter.transform, "Auth_Boost_kira").GetComponent<NGUIAEImage>();
				authNum = ProjectUtil.findObj(authAfter.transform, "num_percent").GetComponent<UILabel>();
				authTrf.gameObject.SetActive(value: false);
				authAfter.gameObject.SetActive(value: false);
				// PLACE is also left with a null entry from array creation, so only the prayer
				// window plays open and close clips.
				anim[i] = null;
				break;
			}
			default:
				windowTrf[i] = null;
				anim[i] = null;
				break;
			}
			isOutAnim[i] = false;
		}
		isRequestGrace = false;
		animeStep = ANIME_STATE.NONE;
		skipAnime = false;
		isWaitBackKey = false;
		texStep = STEP.FINISH;
		texCheckStep = STEP.FINISH;
		isPlaceDecide = false;
		SetActive(isActive: false);
	}

	/// <summary>
	/// Per-frame driver. It deactivates windows whose close clip has ended, completes a pending
	/// prayer request, runs AnimeSeq while the Auth window is active, assigns place textures once
	/// loading ends and completes a pending place choice.
	/// </summary>
	public void ProjectUpdate()
	{
		for (int i = 0; i < windowNum; i++)
		{
			if (isOutAnim[i] && anim[i] != null && !anim[i].isPlaying)
			{
				SetActiveWindow((WINDOW_SEPARATE)i, isActive: false, isAnim: false);
				isOutAnim[i] = false;
			}
			// Windows that are inactive or unbound get no per-window work this frame.
			if (!(windowTrf[i] != null) || !windowTrf[i].gameObject.activeInHierarchy)
			{
				continue;
			}
			switch ((WINDOW_SEPARATE)i)
			{
			case WINDOW_SEPARATE.GRACE:
				if (isRequestGrace && !DataManager.IsUpdating())
				{
					SetActiveWindow(WINDOW_SEPARATE.GRACE, isActive: false);
					// ratio was read at click time, and isHiGrace is still the mode the window was
					// opened in.
					StartAnime(ratio, isHiGrace);
					isRequestGrace = false;
				}
				break;
			case WINDOW_SEPARATE.ANIMATION:
				AnimeSeq();
				break;
			}
		}
		switch (texStep)
		{
		// Applies every place image at once, but only after all SceneBattleSelector bundles finish
		// loading; an empty name leaves that button's texture unchanged.
		case STEP.TEX_LOADING:
			if (!AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.SceneBattleSelector))
			{
				for (int k = 0; k < placeImage.Count; k++)
				{
					Transform transform = ProjectUtil.findObj(windowTrf[0], "Btn_team" + (k + 1).ToString("D2"));
					if (!string.IsNullOrEmpty(placeImage[k]))
					{
						object assetBundle = AssetUtil.GetAssetBundle(placeImage[k]);
						transform.Find("Base").GetComponent<UITexture>().mainTexture = ((assetBundle != null) ? ((Texture)assetBundle) : null);
					}
				}
				texStep = STEP.FINISH;
			}
			break;
		case STEP.FINISH:
			break;
		}
		switch (texCheckStep)
		{
		case STEP.TEX_LOADING:
			if (!AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.SceneBattleSelector))
			{
				// Uses the index current at load end, so a newer selection made meanwhile wins.
				int num = selectPlaceIndex;
				Transform transform2 = ProjectUtil.findObj(windowTrf[0], "SelectTeam");
				if (!string.IsNullOrEmpty(placeImage[num]))
				{
					object assetBundle2 = AssetUtil.GetAssetBundle(placeImage[num]);
					transform2.Find("Base").GetComponent<UITexture>().mainTexture = ((assetBundle2 != null) ? ((Texture)assetBundle2) : null);
				}
				texCheckStep = STEP.FINISH;
			}
			break;
		case STEP.FINISH:
			break;
		}
		// Runs regardless of which window is visible, once the choice request has been processed.
		if (isPlaceDecide && !DataManager.IsUpdating())
		{
			isPlaceDecide = false;
			updateDisp();
			SetActiveWindow(WINDOW_SEPARATE.PLACE, isActive: false);
		}
	}

	/// <summary>
	/// A window counts as open only if it is active and not already playing its close clip.
	/// </summary>
	private bool isWindowActive(WINDOW_SEPARATE typ)
	{
		return windowTrf[(int)typ].gameObject.activeInHierarchy && !isOutAnim[(int)typ];
	}

	public void CloseGrace()
	{
		if (!DataManager.IsUpdating() && isWindowActive(WINDOW_SEPARATE.GRACE))
		{
			SetActiveWindow(WINDOW_SEPARATE.GRACE, isActive: false);
			SoundManager.Play("srb_se_click");
		}
	}

	/// <summary>
	/// Hides nothing here; retrunCall is responsible for closing.
	/// </summary>
	public void ClosePlace()
	{
		if (!DataManager.IsUpdating())
		{
			retrunCall();
			SoundManager.Play("srb_se_click");
		}
	}

	/// <summary>
	/// Only sets the flag; the sequence states reset it when they advance.
	/// </summary>
	public void ClickAuthReady()
	{
		skipAnime = true;
	}

	/// <summary>
	/// All six adjust handlers share this guard: no pending update, the prayer window open, and the
	/// pressed button enabled by UpdateGrace.
	/// </summary>
	public void ClickGraceMin(GameObject obj)
	{
		if (!DataManager.IsUpdating() && isWindowActive(WINDOW_SEPARATE.GRACE) && obj.GetComponent<UIButton>().enabled)
		{
			int id = obj.GetComponent<BsGUIButtonCommonParam>().id;
			itemUseNum[id] = 0;
			UpdateGrace();
			SoundManager.Play("srb_se_click");
		}
	}

	public void ClickGraceMinus10(GameObject obj)
	{
		if (!DataManager.IsUpdating() && isWindowActive(WINDOW_SEPARATE.GRACE) && obj.GetComponent<UIButton>().enabled)
		{
			int id = obj.GetComponent<BsGUIButtonCommonParam>().id;
			// The result may go below zero; UpdateGrace clamps it back.
			itemUseNum[id] -= 10;
			UpdateGrace();
			SoundManager.Play("srb_se_click");
		}
	}

	public void ClickGraceMinus(GameObject obj)
	{
		if (!DataManager.IsUpdating() && isWindowActive(WINDOW_SEPARATE.GRACE) && obj.GetComponent<UIButton>().enabled)
		{
			int id = obj.GetComponent<BsGUIButtonCommonParam>().id;
			itemUseNum[id]--;
			UpdateGrace();
			SoundManager.Play("srb_se_click");
		}
	}

	public void ClickGracePlus(GameObject obj)
	{
		if (!DataManager.IsUpdating() && isWindowActive(WINDOW_SEPARATE.GRACE) && obj.GetComponent<UIButton>().enabled)
		{
			int id = obj.GetComponent<BsGUIButtonCommonParam>().id;
			itemUseNum[id]++;
			UpdateGrace();
			SoundManager.Play("srb_se_click");
		}
	}

	public void ClickGracePlus10(GameObject obj)
	{
		if (!DataManager.IsUpdating() && isWindowActive(WINDOW_SEPARATE.GRACE) && obj.GetComponent<UIButton>().enabled)
		{
			int id = obj.GetComponent<BsGUIButtonCommonParam>().id;
			itemUseNum[id] += 10;
			UpdateGrace();
			SoundManager.Play("srb_se_click");
		}
	}

	public void ClickGraceMax(GameObject obj)
	{
		if (!DataManager.IsUpdating() && isWindowActive(WINDOW_SEPARATE.GRACE) && obj.GetComponent<UIButton>().enabled)
		{
			int id = obj.GetComponent<BsGUIButtonCommonParam>().id;
			itemUseNum[id] = itemBaseNum[id];
			UpdateGrace();
			SoundManager.Play("srb_se_click");
		}
	}

	/// <summary>
	/// Sends the chosen amounts of the first two soul items with the current rank and mode. The
	/// cut-in starts later from ProjectUpdate, once the request is processed.
	/// </summary>
	public void ClickGrace()
	{
		if (!DataManager.IsUpdating() && isWindowActive(WINDOW_SEPARATE.GRACE))
		{
			separateManager.RequestGrace(itemUseNum[0], itemUseNum[1], separateManager.graceInfo.rank, isHiGrace);
			isRequestGrace = true;
			ratio = separateManager.graceInfo.graceRatio;
			SoundManager.Play("srb_se_decide");
		}
	}

	public void ClickPlaceDecide()
	{
		if (!DataManager.IsUpdating())
		{
			separateManager.RequestChoicePlace(selectPlaceIndex);
			isPlaceDecide = true;
			SoundManager.Play("srb_se_decide");
		}
	}

	public void ClickPlaceCancel()
	{
		if (!DataManager.IsUpdating())
		{
			ChangePlaceDisp(isSelect: true);
			SoundManager.Play("srb_se_click");
		}
	}

	/// <summary>
	/// The button id picks the place, and the window switches to its confirmation view.
	/// </summary>
	public void ClickPlaceSelect(GameObject obj)
	{
		if (!DataManager.IsUpdating())
		{
			selectPlaceIndex = obj.GetComponent<BsGUIButtonCommonParam>().id;
			ChangePlaceDisp(isSelect: false);
			SoundManager.Play("srb_se_click");
		}
	}

	public void SetActive(bool isActive)
	{
		base.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// Opens or closes one window. PLACE and ANIMATION are always switched directly; GRACE plays
	/// its open or close clips. A close with a clip only marks isOutAnim, and ProjectUpdate
	/// deactivates the window later.
	/// </summary>
	public virtual void SetActiveWindow(WINDOW_SEPARATE inType, bool isActive, bool isAnim = true)
	{
		if (inType == WINDOW_SEPARATE.ANIMATION)
		{
			isAnim = false;
		}
		if (inType == WINDOW_SEPARATE.PLACE)
		{
			isAnim = false;
		}
		int num = (int)inType;
		// Clearing the flag first means reopening during a close clip cancels the pending
		// deactivation.
		isOutAnim[num] = false;
		if (isAnim)
		{
			if (isActive)
			{
				windowTrf[num].gameObject.SetActive(value: true);
				anim[num].Play("cmn_window_open_black");
				SoundManager.Play("srb_se_dialog_disp");
				if (inType == WINDOW_SEPARATE.GRACE)
				{
					// The prayer contents are set up on every animated opening, after the window
					// is active.
					SetUpGraceInfo();
					ProjectUtil.GetComponentFromObj<Animation>(windowTrf[num], "CharImage").Play("CharIn");
				}
			}
			else
			{
				anim[num].Play("cmn_window_close_black");
				SoundManager.Play("srb_se_dialog_close");
				isOutAnim[num] = true;
				if (inType == WINDOW_SEPARATE.GRACE)
				{
					ProjectUtil.GetComponentFromObj<Animation>(windowTrf[num], "CharImage").Play("CharOut");
				}
			}
		}
		else if (windowTrf[num] != null)
		{
			// Opening the place window directly always starts from the list view.
			windowTrf[num].gameObject.SetActive(isActive);
			if (inType == WINDOW_SEPARATE.PLACE && isActive)
			{
				ChangePlaceDisp(isSelect: true);
			}
		}
	}

	/// <summary>
	/// Shows one button per place with its star count and requests any place image not yet loaded
	/// or loading. Buttons beyond the place count, up to six, are hidden.
	/// </summary>
	public void SetDataPlaceInfo()
	{
		starNow = separateManager.starNow;
		// 99 serves as the starting minimum; every place whose star count equals the lowest value
		// gets the pickup mark, so stars [2,1,1] mark the second and third places.
		int num = 99;
		for (int i = 0; i < starNow.Count; i++)
		{
			if (num > starNow[i])
			{
				num = starNow[i];
			}
		}
		int j = 0;
		placeImage = new List<string>();
		for (; j < separateManager.masterData.placeData.Count; j++)
		{
			Transform transform = ProjectUtil.findObj(windowTrf[0], "Btn_team" + (j + 1).ToString("D2"));
			transform.gameObject.SetActive(value: true);
			placeImage.Add(separateManager.masterData.placeData[j].imageName2);
			if (!string.IsNullOrEmpty(placeImage[j]) && !AssetUtil.CheckAssetBundleLoaded(placeImage[j]) && !AssetUtil.IsLoadingAssetBundle(placeImage[j]))
			{
				AssetUtil.LoadAssetBundle(placeImage[j], AssetManager.OWNER.SceneBattleSelector, 3);
			}
			// Loading is flagged only when at least one place exists.
			texStep = STEP.TEX_LOADING;
			for (int k = 0; k < 5; k++)
			{
				GameObject gameObject = transform.Find("icon_user" + (k + 1).ToString("D2")).gameObject;
				gameObject.SetActive(k < starNow[j]);
			}
			transform.Find("mark_pickup").gameObject.SetActive(num == starNow[j]);
		}
		for (; j < 6; j++)
		{
			Transform transform2 = ProjectUtil.findObj(windowTrf[0], "Btn_team" + (j + 1).ToString("D2"));
			transform2.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Shows the Auth window with both cut-ins hidden, draws an effect for the player's place and
	/// requests its image. It then sets the text and sparkle for the mode and the percent label,
	/// and sets GRACE so AnimeSeq starts on the next frame.
	/// </summary>
	public void StartAnime(int inRatio, bool isHi = false)
	{
		if (isWaitBackKey)
		{
			isWaitBackKey = false;
		}
		SetActiveWindow(WINDOW_SEPARATE.ANIMATION, isActive: true);
		authTrf.gameObject.SetActive(value: false);
		authAfter.gameObject.SetActive(value: false);
		EventSeparateManager.GraceEffect graceEffect = separateManager.masterData.lotteryGraceEffect(separateManager.belongIndex, 0);
		authCharImage = graceEffect.imageName;
		if (!AssetUtil.CheckAssetBundleLoaded(authCharImage) && !AssetUtil.IsLoadingAssetBundle(authCharImage))
		{
			AssetUtil.LoadAssetBundle(authCharImage, AssetManager.OWNER.SceneBattleSelector, 3);
		}
		// Both cut-ins use the same drawn image, so the second load request is skipped when the
		// first one is already pending.
		authAfterCharImage = graceEffect.imageName;
		if (!AssetUtil.CheckAssetBundleLoaded(authAfterCharImage) && !AssetUtil.IsLoadingAssetBundle(authAfterCharImage))
		{
			AssetUtil.LoadAssetBundle(authAfterCharImage, AssetManager.OWNER.SceneBattleSelector, 3);
		}
		UILabel component = ProjectUtil.findObj(windowTrf[2], "txt_serif").GetComponent<UILabel>();
		component.text = (isHi ? graceEffect.strongText : graceEffect.normalText);
		authAfterKira.gameObject.SetActive(isHi);
		int num = inRatio;
		// Non-negative values get a plus sign: 25 shows "+25%", 0 shows "+0%", and -10 shows
		// "-10%".
		authNum.text = ((num >= 0) ? "+" : string.Empty) + num + "%";
		animeStep = ANIME_STATE.GRACE;
		skipAnime = false;
	}

	/// <summary>
	/// Returns true when the back key was consumed here. A pending prayer or the wait flag swallows
	/// it, a running animation requests a skip, and an open prayer window closes; otherwise the
	/// caller handles the key.
	/// </summary>
	public bool CheckBackKey()
	{
		bool flag = false;
		if (isRequestGrace)
		{
			return true;
		}
		if (isWaitBackKey)
		{
			return true;
		}
		if (IsAnimation())
		{
			flag = true;
			ClickAuthReady();
		}
		else if (isWindowActive(WINDOW_SEPARATE.GRACE))
		{
			flag = true;
			SetActiveWindow(WINDOW_SEPARATE.GRACE, isActive: false);
		}
		return flag;
	}

	/// <summary>
	/// True while any bound window clip plays or the cut-in sequence has not returned to NONE.
	/// </summary>
	public bool IsAnimation()
	{
		bool result = false;
		for (int i = 0; i < windowNum; i++)
		{
			if (!(anim[i] == null))
			{
				result |= anim[i].isPlaying;
			}
		}
		result |= animeStep != ANIME_STATE.NONE;
		return result;
	}
}
