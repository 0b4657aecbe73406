/*
 * Shows a one-time popup that announces a newly opened mode. Update drives it as a step machine.
 * INIT looks up the display data for mType, fills the labels and buttons, starts the looping front
 * and back animations and requests the info texture bundle. WAIT holds until that bundle is
 * loaded, LIVE waits for a button or a close request, FINISH plays the animation's tail once, and
 * END unloads the texture and hides the object. The outcome reaches CmnWindow through shared
 * fields: mModeOpenStep marks the popup as done, and mModeJump or mModeHome tells CmnWindow what
 * to do next.
 */
using System;
using UnityEngine;

public class CmnWindowModeOpen : ProjectBehaviour
{
	/// <summary>
	/// Steps run in declaration order from INIT to END. NONE is the idle state after the popup
	/// hides itself, and Update does nothing there. A failed data lookup in INIT jumps straight to
	/// NONE.
	/// </summary>
	public enum STEP
	{
		INIT = 0,
		WAIT,
		LIVE,
		FINISH,
		END,

		NONE
	}

	/// <summary>
	/// Picks the entry that UserUtil.GetModeOpenData returns. CITY, GUILD_JOIN and GUILD_RELEASE
	/// also change how the close button is wired and which CmnWindow flag is raised on close.
	/// </summary>
	public enum TYPE
	{
		CHALLANGE = 0, // 討伐戦
		ISEKI1, // 秘蹟
		CITY, // 都市未解放
		ISEKI2, // 秘蹟
		SUBQUEST, // クエスト未解放
		ISEKI3, // 秘蹟
		MULTI, // 協力未解放
		MIKO3, // 巫女
		ISEKI4, // 秘蹟
		MIKO4, // 巫女
		ISEKI5, // 秘蹟
		HARDMODE, // ハードモード
		ISEKI6, // 秘蹟
		MIKO6, // 巫女
		ISEKI7, // 秘蹟
		ISEKI8, // 秘蹟
		MIKO8, // 巫女
		ISEKI9, // 秘蹟
		PROVE, // 神託の道場未解放
		MIK10, // 巫女
		MIK12, // 巫女
		MIK14, // 巫女
		ISEKI10, // 秘蹟
		ISEKI11, // 秘蹟
		ISEKI12, // 秘蹟
		ISEKI13, // 秘蹟
		ISEKI14, // 秘蹟
		ISEKI15, // 秘蹟
		ISEKI16, // 秘蹟
		PROVE_GUIDE, // 神託の道場
		GUILD,
		CHALLANGE2, // 討伐戦 アナザー解放
		ISEKI17,
		ISEKI18,
		GUILD_JOIN,
		GUILD_RELEASE,
		ISEKI19,
		ISEKI20,
		ISEKI21,
		ISEKI22,
		ISEKI23,
		ISEKI24,
		ISEKI25,
		ISEKI26,
		ISEKI27,
		ISEKI28,
		ISEKI29,
		ISEKI30,
		ISEKI31,
		ISEKI32,
		ISEKI33,
		ISEKI34,
		ISEKI35,
		ISEKI36,
		ISEKI37,
		ISEKI38,
		ISEKI39,
		ISEKI40,
		PVP,
		RAIDBOSS_START,
		RAIDBOSS_END,
		VOLUME2_START_TOP,
		VOLUME2_START_BS,
		MIKO_V2_03,

		NONE
	}

	public STEP mStep = STEP.INIT;

	/// <summary>
	/// Read only in the INIT step, to choose the data and the button layout, so it must be assigned
	/// before the first Update.
	/// </summary>
	public TYPE mType = TYPE.NONE;

	private CmnWindowModeOpenData.ModeOpen mData;

	/// <summary>
	/// Front and back layers share one timeline and are driven together. Only the front layer's
	/// duration and playing state are checked.
	/// </summary>
	private AEAuth3.NGUIAEImage mAnmF;

	private AEAuth3.NGUIAEImage mAnmB;

	/// <summary>
	/// Sets the loop window, two time units before the front animation's end. For example, with
	/// duration 5 mFrame is 3: the first pass plays 0 to 4, later loops replay 3 to 4, and FINISH
	/// plays 4 to 5 once.
	/// </summary>
	private float mFrame = 0f;

	//-----------------------------
	//! 初期化.
	//-----------------------------
	public override void Initialize()
	{
	}

	//---------------------------------------------------------------------------
	//! Unityスクリプト Update処理.
	//! TouchUpでのSE再生は CmnWindow::isOK()/isClose()のGameSE再生を無効化してから行う.
	//---------------------------------------------------------------------------
	private void Update()
	{
		// Each case finishes within one frame and usually sets the step the next Update continues
		// from.
		switch (mStep)
		{
			case STEP.INIT:

				// データを取得してセットする
				mData = UserUtil.GetModeOpenData(mType);
				// With no data for this type, the popup is skipped. CmnWindow is told the step is
				// finished and the object hides with no animation or sound.
				if (mData == null)
				{
					CmnWindow.GetInstance().mModeOpenStep = CmnWindow.INFO_OPEN_STEP.FINISH;
					gameObject.SetActive(false);
					mStep = STEP.NONE;
					break;
				}
				// SEを一旦消す
				ProjectUtil.destroyComponent<UIPlaySound>(transform);

				ProjectUtil.findObj(transform, "CharImage").gameObject.AddComponent<CharCardScenario>().tex = mData.chara;

				ProjectUtil.GetComponentFromObj<UILabel>(transform, "txt_info").text = mData.message;
				ProjectUtil.GetComponentFromObj<UILabel>(transform, "txt_serif").text = mData.serif;
				ProjectUtil.GetComponentFromObj<UILabel>(transform, "txt_go").text = mData.jump;
				// The bundle loads under the CmnInfo owner. WAIT polls it by the same name, and
				// END unloads everything owned by CmnInfo.
				AssetUtil.LoadAssetBundle("Textures/ModeOpen/" + mData.info, AssetManager.OWNER.CmnInfo, 0);
				// Stays blank until WAIT assigns the loaded texture.
				ProjectUtil.GetComponentFromObj<UITexture>(transform, "Texture").mainTexture = null;

				// とりあえずボタンの設定
				if (String.IsNullOrEmpty(mData.jump))
				{
					// With no jump text, only the centered close button stays visible, and it just
					// closes the popup.
					ProjectUtil.findObj(transform, "BtnAll_GuildInvite").gameObject.SetActive(false);
					ProjectUtil.findObj(transform, "Btn_go").gameObject.SetActive(false);
					ProjectUtil.findObj(transform, "Btn_close").gameObject.SetActive(false);
					EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(transform, "Btn_close_center").onClick, CloseWindow);
				}
				else
				{
					// With jump text, Btn_go jumps and Btn_close depends on the type: hidden for
					// CITY, going home for the guild types, and a plain close otherwise.
					ProjectUtil.findObj(transform, "BtnAll_GuildInvite").gameObject.SetActive(false);
					EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(transform, "Btn_go").onClick, ClickGo);
					if (mType == TYPE.CITY)
					{
						// CITYに戻るボタンは非表示
						ProjectUtil.findObj(transform, "Btn_close").gameObject.SetActive(false);
					}
					else if(mType == TYPE.GUILD_RELEASE || mType == TYPE.GUILD_JOIN )
					{
						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(transform, "Btn_close").onClick, ClickHome);
						// The label of the side button is replaced for the guild types, because
						// that button leads home.
						ProjectUtil.GetComponentFromObj<UILabel>(transform, "txt_no").text = "ホームへ";
					}
					else
					{
						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(transform, "Btn_close").onClick, CloseWindow);
					}
					ProjectUtil.findObj(transform, "Btn_close_center").gameObject.SetActive(false);
				}

				// アニメーション
				mAnmF = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(transform, "Auth_Front");
				mAnmB = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(transform, "Auth_Back");
				mFrame = mAnmF.duration - 2.0f;
				// Playback starts at 0 and loops up to mFrame + 1. Once the first pass passes
				// mFrame, WAIT and LIVE move the loop start to mFrame.
				mAnmB.playInTime = mAnmF.playInTime = 0.0f;
				mAnmB.playOutTime = mAnmF.playOutTime = mFrame + 1.0f;
				mAnmB.playTime = mAnmF.playTime = 0.0f;
				mAnmB.playLoop = mAnmF.playLoop = true;
				mAnmB.autoPlay = mAnmF.autoPlay = true;

				// SE
				SoundManager.Play("srb_se_modeopen");

				mStep = STEP.WAIT;
				// The close query's result is ignored here and in WAIT. A close request therefore
				// cannot end the popup before it reaches LIVE.
				CmnWindow.GetInstance().isClose(); // SE抑制
				break;

			case STEP.WAIT:

				// 画像が読み込まれるまで遅延させる
				if (mAnmF.playTime > mFrame)
				{
					mAnmF.playInTime = mFrame;
				}
				if (mAnmB.playTime > mFrame)
				{
					mAnmB.playInTime = mFrame;
				}
				CmnWindow.GetInstance().isClose(); // SE抑制
				// Polled every frame. The step moves to LIVE only after the bundle named by
				// mData.info has loaded and its texture is shown.
				if (AssetUtil.CheckAssetBundleLoaded(mData.info))
				{
					ProjectUtil.GetComponentFromObj<UITexture>(transform, "Texture").mainTexture = AssetUtil.GetAssetBundle(mData.info) as Texture2D;
					mStep = STEP.LIVE;
				}
				break;

			case STEP.LIVE:

				if (mAnmF.playTime > mFrame)
				{
					mAnmF.playInTime = mFrame;
				}
				if (mAnmB.playTime > mFrame)
				{
					mAnmB.playInTime = mFrame;
				}
				// The back layer's collider is disabled while CmnWindow reports an open web view,
				// and it is enabled again once the view closes.
				ProjectUtil.GetComponentFromObj<BoxCollider>(transform, "Auth_Back").enabled = !CmnWindow.GetInstance().IsWebViewOpenActive;
				// A close request counts only when no web view is open and the loop start has
				// moved past 1.0. That happens after the first pass passes mFrame; with duration
				// 5, mFrame is 3, which qualifies.
				if (!CmnWindow.GetInstance().IsWebViewOpenActive && CmnWindow.GetInstance().isClose() && mAnmF.playInTime > 1.0f)
				{
					// The type decides which follow-up flag CmnWindow receives. Other types just
					// finish.
					if (mType == TYPE.CITY) // 都市ページならCITIEに戻る
					{
						CmnWindow.GetInstance().mModeJump = true;
					}
					else if(mType == TYPE.GUILD_JOIN || mType == TYPE.GUILD_RELEASE )
					{
						// ギルドのリリース、加入開放ならHOMEに戻る
						CmnWindow.GetInstance().mModeHome = true;
					}
					mStep = STEP.FINISH;
				}
				break;

			case STEP.FINISH:
				// Both layers jump to the loop end and play on to the full duration without
				// looping, so the outro plays once: 4 to 5 in the duration-5 example.
				mAnmB.playTime = mAnmF.playTime = mAnmF.playOutTime;
				mAnmB.playOutTime = mAnmF.playOutTime = mAnmF.duration;
				mAnmB.playLoop = mAnmF.playLoop = false;
				mStep = STEP.END;
				break;

			case STEP.END:
				// Only the front layer is checked. When it stops, the texture reference is
				// cleared, the CmnInfo bundles are unloaded, and CmnWindow is told the popup is
				// finished.
				if (!mAnmF.IsPlaying())
				{
					ProjectUtil.GetComponentFromObj<UITexture>(transform, "Texture").mainTexture = null;
					AssetUtil.UnloadAssetBundle(null, AssetManager.OWNER.CmnInfo, true);
					CmnWindow.GetInstance().mModeOpenStep = CmnWindow.INFO_OPEN_STEP.FINISH;
					gameObject.SetActive(false);
					mStep = STEP.NONE;
				}
				break;
		}
	}

	//---------------------------------------------------------------------------
	//! コールバック.
	//---------------------------------------------------------------------------
	private void CloseWindow()
	{
		// Button handlers act only in LIVE, so presses during loading or the outro do nothing.
		// FINISH then runs the outro.
		if (mStep == STEP.LIVE)
		{
			mStep = STEP.FINISH;
			SoundManager.Play("srb_se_click");
		}
	}

	/// <summary>
	/// Also raises mModeJump for CmnWindow to act on once the popup ends.
	/// </summary>
	private void ClickGo()
	{
		if (mStep == STEP.LIVE)
		{
			mStep = STEP.FINISH;
			CmnWindow.GetInstance().mModeJump = true;
			SoundManager.Play("srb_se_click");
		}
	}

	/// <summary>
	/// Opens a help page in CmnWindow's web view without leaving LIVE. While that view is open,
	/// LIVE ignores close requests.
	/// </summary>
	private void ClickWeb()
	{
		if (mStep == STEP.LIVE)
		{	
			CmnWindow.GetInstance().SetCmnWindowWebOpen(true, "help/index.do?help=1721", "ヘルプ", false);
			SoundManager.Play("srb_se_click");
		}
	}

	/// <summary>
	/// Wired to Btn_close only for the guild types, in place of CloseWindow.
	/// </summary>
	private void ClickHome()
	{
		if (mStep == STEP.LIVE)
		{
			mStep = STEP.FINISH;
			CmnWindow.GetInstance().mModeHome = true;
			SoundManager.Play("srb_se_click");
		}
	}
}
