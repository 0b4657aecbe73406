/*
 * Draws a user title banner from nickname master data. Each SetNickNameID overload resets the
 * widgets, stores the title ids and calls UpdateTitle. UpdateTitle draws either a set title
 * (framed, with an icon) or a front-plus-back text pair, and falls back to master id 50001 when
 * every id is zero. A framed set title may name an effect in mEffName. Update then steps
 * mLoadPhase through loading that effect's asset bundle, caches an instantiated clip in the static
 * mList shared by every instance, and attaches it to the effect widget. Clear drops that shared
 * cache.
 */
using UnityEngine;
using System.Collections.Generic;
using AEAuth3;

public class ControlUserTitle : ProjectBehaviour {
	//================================================
	// フィールド.
	//================================================
	[SerializeField]
	private GameObject mThisObj;			// 称号描画オブジェクト

	/// <summary>
	/// A non-zero set id takes priority over the front/back pair.
	/// </summary>
	private int mThisSetTitleId;			// セット称号のID
	private int mThisCombiFrontTitleId;		// フロント称号のID
	private int mThisCombiBackTitleId;		// バック称号のID

	/// <summary>
	/// Stays true while nickname master data is unavailable, so Update keeps retrying the draw each
	/// frame.
	/// </summary>
	private bool mUpdate;					// 称号情報を書き換えたか

	// スタンプ系の色.
	public bool mCombiFront;
	public bool mCombiBack;

	/// <summary>
	/// 0 registers or requests the bundle, 1 waits for it, 2 attaches the clip, 3 clears the name,
	/// 4 and above idle; each redraw resets it to 0.
	/// </summary>
	private int mLoadPhase;
	private string mEffName;


	/// <summary>
	/// When true, set titles never request an effect.
	/// </summary>
	public bool mEffDisable;

	// 読み込み済みエフェクト.
	private static Dictionary<string, SourceClip> mList = null;

	//================================================
	// メソッド.
	//================================================
	public override void Initialize() {
		// 必ず最初に消す対象を明確にする.
		mThisObj.transform.Find("base").GetComponent<UISprite>().spriteName = null;
		// The disable sprite is cleared as well, because only framed set titles assign it.
		mThisObj.transform.Find ("UserTitle_disable").GetComponent<UISprite> ().spriteName = null;
		mThisObj.transform.Find("Usertitle_icon").gameObject.SetActive(false);
		mThisObj.transform.Find("txt_Usertitle_01").gameObject.SetActive(false);
		mThisObj.transform.Find("txt_Usertitle_02").gameObject.SetActive(false);
		// The effect widget is switched back on only in load phase 2.
		mThisObj.transform.Find("Usertitle_eff_New").gameObject.SetActive(false);
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update ()
    {
		// 称号関連.
		UpdateTitle();

		// Nothing loads while no effect is requested, whatever the phase.
		if( ! string.IsNullOrEmpty(mEffName) ){
			switch( mLoadPhase ){
				case 0:
					// The cache is created lazily, including after Clear has set it to null.
					if( mList == null ){
						mList = new Dictionary<string, SourceClip>();
					}

					mLoadPhase++;
					// A key already present means another banner registered this name, so this one
					// skips to phase 2 and waits there for the clip. The null placeholder added
					// below makes later banners see the key, so each name requests its bundle
					// once.
					if( mList.ContainsKey( mEffName )== true ){
						mLoadPhase++;
					} else {
						mList.Add( mEffName, null );
						AssetUtil.LoadAssetBundle( "Common/GUI/SourceClip/" + mEffName , AssetManager.OWNER.Data );
					}
					break;

				case 1:
					// A waiting banner may have copied the clip in phase 2 and unloaded the bundle.
					if( mList[mEffName] != null ){
						mLoadPhase++;
					} else if( AssetUtil.CheckAssetBundleLoaded(mEffName) == true ){
						// Instantiate makes an independent copy, which lets the bundle be unloaded
						// on the next line.
						mList[ mEffName ] = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle(mEffName) ) as SourceClip;
						AssetUtil.UnloadAssetBundle( mEffName , AssetManager.OWNER.Data, true );
						mLoadPhase++;
					}
					break;

				case 2:
					// A bundle whose requesting banner changed title before phase 1 ended is
					// copied into the cache here, so waiting banners still get the clip.
					if( mList[mEffName] == null && AssetUtil.CheckAssetBundleLoaded(mEffName) == true ){
						mList[ mEffName ] = UnityEngine.Object.Instantiate( AssetUtil.GetAssetBundle(mEffName) ) as SourceClip;
						AssetUtil.UnloadAssetBundle( mEffName , AssetManager.OWNER.Data, true );
					}
					// Waits in phase 2 until some banner has filled the cache entry.
					if( mList[mEffName] != null ){
						mThisObj.transform.Find("Usertitle_eff_New").gameObject.SetActive(true);
						mThisObj.transform.Find("Usertitle_eff_New").GetComponent<NGUIAEImage>().sourceClip = mList[ mEffName ];
						mThisObj.transform.Find("Usertitle_eff_New").GetComponent<NGUIAEImage>().playOutTime = mThisObj.transform.Find("Usertitle_eff_New").GetComponent<NGUIAEImage>().duration;
						mLoadPhase++;
					}
					break;

				case 3:
					// Clearing the name makes the outer check skip the switch from the next frame
					// on.
					mEffName=null;

					mLoadPhase++;
					break;

				default:
					break;
			}
		}
	}

	//--------------------------------
	// 称号描画.
	//--------------------------------
	private void UpdateTitle() {
		// If master data is still missing, mUpdate is left true so the next Update tries again.
		if(mUpdate==false) return;
		if(DataManager.GetNicknameAllData()==null) return;
		mUpdate=false;
		
		// With all three ids zero, master id 50001 is drawn as a set title.
		if(mThisCombiFrontTitleId==0 && mThisCombiBackTitleId==0 && mThisSetTitleId==0){
			SetUserTitleSetData(DataManager.GetNicknameAllData().GetMstNicknameData(50001));
			return;
		}
		
		if(mThisSetTitleId!=0){
			SetUserTitleSetData(DataManager.GetNicknameAllData().GetMstNicknameData(mThisSetTitleId));
		} else {
			// Each half is looked up separately, and a half whose record is null contributes empty
			// text.
			SetUserTitleCombiData(DataManager.GetNicknameAllData().GetMstNicknameData(mThisCombiFrontTitleId),DataManager.GetNicknameAllData().GetMstNicknameData(mThisCombiBackTitleId));
		}
	}
	
	/// <summary>
	/// Initialize runs first so that an icon or effect from the previous title does not remain. The
	/// draw is then attempted at once, and Update finishes it if the data is not ready.
	/// </summary>
	public void SetNickNameID(int front,int back, int set) {
		Initialize();
		
		mThisCombiFrontTitleId=front;
		mThisCombiBackTitleId=back;
		mThisSetTitleId=set;
		
		mUpdate=true;
		UpdateTitle();
	}
	/// <summary>
	/// Shows only a set title; both combination ids are zeroed.
	/// </summary>
	public void SetNickNameID(int set) {
		Initialize();
		
		mThisCombiFrontTitleId=0;
		mThisCombiBackTitleId=0;
		mThisSetTitleId=set;

		mUpdate=true;
		UpdateTitle();
	}
	/// <summary>
	/// Shows only a front/back combination; the set id is zeroed.
	/// </summary>
	public void SetNickNameID(int front, int back) {
		Initialize();
		
		mThisCombiFrontTitleId=front;
		mThisCombiBackTitleId=back;
		mThisSetTitleId=0;

		mUpdate=true;
		UpdateTitle();
	}
	
	
	/// <summary>
	/// Cancels any pending effect load and shows the two names concatenated on the plain base.
	/// </summary>
	private void SetUserTitleCombiData(ProtocolMstNicknameData frontData,ProtocolMstNicknameData backData) {
		mEffName = null;
		mLoadPhase = 0;
		mThisObj.transform.Find("Usertitle_eff_New").gameObject.SetActive(false);
			
		mThisObj.transform.Find("base").GetComponent<UISprite>().spriteName = "titlebase_0000";
		
		mThisObj.transform.Find("Usertitle_icon").gameObject.SetActive(false);
		mThisObj.transform.Find("txt_Usertitle_01").gameObject.SetActive(false);
		mThisObj.transform.Find("txt_Usertitle_02").gameObject.SetActive(true);
		
		string frontText=string.Empty;
		if(frontData!=null){
			if(mCombiFront==true){
				// The name is wrapped in an NGUI color tag, and the flag is consumed so later
				// draws are uncolored.
				frontText="[36d0fd]"+frontData.nicknameStr+"[-]";
				mCombiFront=false;
			}else{
				frontText=frontData.nicknameStr;
			}
		}
		string backText=string.Empty;
		if(backData!=null){
			if(mCombiBack==true){
				backText="[36d0fd]"+backData.nicknameStr+"[-]";
				mCombiBack=false;
			}else{
				backText=backData.nicknameStr;
			}
		}
		
		mThisObj.transform.Find("txt_Usertitle_02").GetComponent<UILabel>().text = frontText +backText;
	}
	
	
	/// <summary>
	/// backFrameIndex 0 gives plain text on the default base. Otherwise sprite names are built with
	/// zero padding: frame 12 gives "titlebase_0012", icon type 7 gives "Usertitle_icon_0007", and
	/// effect type 3 gives "Cmn_Usertitle_Eff03".
	/// </summary>
	private void SetUserTitleSetData(ProtocolMstNicknameData mstData) {
		// Resetting the name and phase abandons a load still pending from the previous title.
		mEffName = null;
		mLoadPhase = 0;
		mThisObj.transform.Find("Usertitle_eff_New").gameObject.SetActive(false);
		
		if (mstData.backFrameIndex == 0) {
			mThisObj.transform.Find("base").GetComponent<UISprite>().spriteName="titlebase_0000";
			
			mThisObj.transform.Find("Usertitle_icon").gameObject.SetActive(false);
			mThisObj.transform.Find("txt_Usertitle_01").gameObject.SetActive(false);
			mThisObj.transform.Find("txt_Usertitle_02").gameObject.SetActive(true);

			mThisObj.transform.Find("txt_Usertitle_02").GetComponent<UILabel>().text=mstData.nicknameStr;
		}else{
			mThisObj.transform.Find("base").GetComponent<UISprite>().spriteName="titlebase_"+mstData.backFrameIndex.ToString("D4");
			mThisObj.transform.Find ("UserTitle_disable").GetComponent<UISprite> ().spriteName = "titlebase_" + mstData.backFrameIndex.ToString("D4");
			mThisObj.transform.Find("Usertitle_icon").gameObject.SetActive(true);
			mThisObj.transform.Find("Usertitle_icon").GetComponent<UISprite>().spriteName="Usertitle_icon_"+mstData.iconTypeIndex.ToString("D4");
			mThisObj.transform.Find("txt_Usertitle_01").gameObject.SetActive(true);
			mThisObj.transform.Find("txt_Usertitle_02").gameObject.SetActive(false);

			mThisObj.transform.Find("txt_Usertitle_01").GetComponent<UILabel>().text=mstData.nicknameStr;

			// Effects are only requested for framed titles.
			if( mEffDisable == false && mstData.IsDispEffect==true ){
				mEffName = "Cmn_Usertitle_Eff"+mstData.effectType.ToString("D2");
			}
		}
	}

	//================================================
	// static.
	//================================================
	public static void Clear() {
		// After this the next requested effect creates a new cache and loads its bundle again.
		mList=null;
	}
}
