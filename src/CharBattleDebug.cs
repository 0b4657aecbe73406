/*
 * Debug behaviour for the battle scene. Inspector flags switch battle cheats and test options, and
 * other fields hold local user, quest, deck, wave and PvP test data. Awake runs the parameterless
 * Initialize, which resets display toggles, adjustment steps and FPS counters and reads the
 * hardware resolution. The five-argument Initialize repeats that reset, stores the battle
 * managers, and looks up the bloom and vignette components on the main and Auth cameras.
 * IsEndScene reports isEnd, which Initialize sets to false.
 */
using UnityEngine;

public class CharBattleDebug : ProjectBehaviour
{
	private string stepStr = string.Empty;
	/// <summary>
	/// StepStr and WaveName are set-only; the stored strings can only be read inside this class.
	/// </summary>
	public string StepStr
	{
		set { this.stepStr = value; }
	}

	private string waveName = string.Empty;
	public string WaveName
	{
		set { this.waveName = value; }
	}

	private bool isEnd = false;

	private GameManager gameManager;
	private TimeStopManager timeStopManager;
	private CameraManager cameraManager;
	private CharBattleGUIManager guiManager;
    private StageManager stageManager;
	
	[HeaderAttribute("DEBUG PARAM")]
	public bool disableActionSkillCamera;
	/// <summary>
	/// The inspector default is 30.
	/// </summary>
	public int battleFPS = 30;

	public bool skipSoulArtsAuth;
	public bool soulArtsManaFull;
	public bool soulArtsReuse;
	public bool noActionCoolDown;
    public bool noDamageFriend;
    public bool noDamageEnemy;
	public bool noActionEnemy;
	
	[HeaderAttribute("OTHER")]
	public bool enableBattleOption;
	public bool stageDispCheck;
	public bool fixedIntervalCamera;
	public bool forceCharOptEffect;
	public bool enableAutoLock;
	public bool testActionRecover;
	public bool testSoulArtsDisable;
    public bool testSwapReserver;

	private float debugNowFPS;
	private float debugFPS;
	private float debugAllFPS;
	private int debugAllFrame;

	private bool isDispCameraPos;
	private bool isDispLookAtPos;
	private bool isDispStageOption;
	private bool isDispFlickParam;
	private float changeCameraSpeed;
	private float changeFlickParam;
	private int changeProvePhase;
	private Resolution initialResolution;
	private MultipleGaussianBloom bloomMain;
	private MultipleGaussianBloom bloomAuth;
	private CC_FastVignette vignetteMain;

    /// <summary>
    /// The inspector starts with two UserMediumData built through the int constructor.
    /// </summary>
    public UserMediumData[] localMediumList = new UserMediumData[] {
        new UserMediumData(2000),
        new UserMediumData(2001)
    };
	
	public CharBattleUserData userData;
	public CharBattleQuestData questData;
	public string loadMyDeckData;
	public int tacticalForm;
	public int tacticalFormLevel;
	public CharBattleCharData.ParamCoef enemyCoef;
	public int[] equipAccessoryForLeader;
    public string loadWaveData;

	public string loadLocalCoopMyDeckData;
	public MediumData.MATCHING_CLASS localCoopMatchingClass;
	public string loadLocalPvpDeckData;
	public UserPvpMediumData localPvpMedium1P;
	public int pvpSoulArtsCharIndex1P;
	public FormationController.PvpAutoSoulArtsCond pvpSoulArtsCondChar1P;
	public FormationController.PvpAutoSoulArtsCond pvpSoulArtsCondMedi1P;
	public UserPvpMediumData localPvpMedium2P;
	public int pvpSoulArtsCharIndex2P;
	public FormationController.PvpAutoSoulArtsCond pvpSoulArtsCondChar2P;
	public FormationController.PvpAutoSoulArtsCond pvpSoulArtsCondMedi2P;	

	/// <summary>
	/// Returns isEnd.
	/// </summary>
	public bool IsEndScene()
	{
		if(this.isEnd == true)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

    public void Awake()
    {
        this.Initialize();
    }

	public override void Initialize()
	{
		this.isEnd = false;
		this.isDispCameraPos = false;
		this.isDispLookAtPos = false;
		this.isDispStageOption = false;
		this.isDispFlickParam = false;
		// These are the starting step sizes for camera speed and flick parameter adjustment.
		this.changeCameraSpeed = 1.0f;
		this.changeFlickParam = 0.1f;
		this.changeProvePhase = -1;
		this.debugNowFPS = 0.0f;
		this.debugFPS = 0.0f;
		this.debugAllFPS = 0.0f;
		this.debugAllFrame = 0;
		// GameObject.Find returns null when no active object named Main exists, so this line needs
		// that object and its Initializer component in the scene.
		this.initialResolution = GameObject.Find("Main").GetComponent<Initializer>().hwResolution;
	}

	/// <summary>
	/// The reset runs first so the stored references are not cleared afterward. inCM and its
	/// MainCamera must be non-null; GetComponent returns null when a camera lacks the effect.
	/// </summary>
	public void Initialize( GameManager inGM, TimeStopManager inTSM, CameraManager inCM, CharBattleGUIManager inGuiM, StageManager inSM )
	{
		this.Initialize();
		this.gameManager = inGM;
		this.timeStopManager = inTSM;
		this.cameraManager = inCM;
		this.guiManager = inGuiM;
        this.stageManager = inSM;

		this.bloomMain = this.cameraManager.MainCamera.GetComponent<MultipleGaussianBloom>();
		// Depends on AuthManager already having an Auth camera with a cam set.
		this.bloomAuth = AuthManager.GetAuthCamera().cam.GetComponent<MultipleGaussianBloom>();
		this.vignetteMain = this.cameraManager.MainCamera.GetComponent<CC_FastVignette>();
	}
}
