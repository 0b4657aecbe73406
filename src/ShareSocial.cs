/*
 * Shares a screen to Twitter through a small per-frame state machine. Awake runs Initialize, which
 * builds the static share URLs from the server base and sets the step to INIT, and Update then
 * moves through WAIT to LIVE in two frames and stays there. ShareTwitter or ShareTwitterHero
 * stores the scene and sets mConnect, after which Update in LIVE runs three phases. First it
 * requests the DataManager Twitter entry point and starts a screenshot, then it posts once both
 * are done, and last it clears the state, frees the texture and turns touch effects back on.
 */
using UnityEngine;
using System.Text;
using System;

public class ShareSocial : ProjectBehaviour
{
	public enum SELECT_SCENE
	{
		GACHA_RESULT,
		PRESENT_HERO,
		BATTLE_RESULT,
		RELICS_RESULT,
		EVENT_BERSERK,
		MAX,
	}

	public enum STEP
	{
		INIT = 0,
		WAIT,
		LIVE,
		FINISH,
		END,
		NONE,
	}
	private STEP mStep;
	private SELECT_SCENE mSelectScene;
	private bool mConnect;
	private int mPhase;

	public bool IsConnect{
		get{
			return mConnect;
		}
	}



	static string DLurl = null;
	string[] dayOfWeekJP = new string[] { "日曜日", "月曜日", "火曜日", "水曜日", "木曜日", "金曜日", "土曜日" };
	string[] dayOfWeekEN = new string[] { "sunday", "monday", "tuesday", "wednesday", "thursday", "friday", "saturday" };
	static string HERO_INTRODUCE_FILE_URL;
	static string RELICS_FILE_URL;

	/// <summary>画面シェア用パラメータ</summary>
	string playerName;
	string getSceneName;  //取得画面タイプ, ガチャ, 達人の証, イベント入手
	string heroName;
	int heroId;	// 達人のID
	int relicsScore;
	Texture2D texScreenShot;

	const int BEFORE_LENGTH = 5;
	const int AFTER_LENGTH = 8;

	void Awake()
	{
		Initialize ();
	}
	
	// Use this for initialization.
	public override void Initialize()
	{
		mStep = STEP.INIT;
		string dataBaseUrl = AuthenticManager.GetInstance ().TwitterDataServerBase;

		DLurl = dataBaseUrl + "sev/appli_forward.jsp";
		HERO_INTRODUCE_FILE_URL = dataBaseUrl + "sev/hero.jsp?p=";
		RELICS_FILE_URL = dataBaseUrl + "relics_";
	}
	
	void Update()
	{
		switch(mStep)
		{
		case STEP.INIT:
			{
				mStep = STEP.WAIT;
			}
			break;
			
		case STEP.WAIT:
			{
				mStep = STEP.LIVE;
			}
			break;
			
		case STEP.LIVE:
			{
				if( mConnect )
				{
					switch( mPhase )
					{
					case 0:
						{
							DataManager.TwitterEntryPoint entryPoint = DataManager.TwitterEntryPoint.INVALID;
							// Scenes without a case, such as MAX, leave the entry point INVALID.
							switch( mSelectScene )
							{
							case SELECT_SCENE.GACHA_RESULT:	entryPoint = DataManager.TwitterEntryPoint.GACHA_RESULT;	break;
							case SELECT_SCENE.PRESENT_HERO:	entryPoint = DataManager.TwitterEntryPoint.PRESENT_HERO;	break;
							case SELECT_SCENE.EVENT_BERSERK:	entryPoint = DataManager.TwitterEntryPoint.EVENT_SELECTOR;	break;
							case SELECT_SCENE.BATTLE_RESULT:	entryPoint = DataManager.TwitterEntryPoint.BATTLE_RESULT;	break;
							case SELECT_SCENE.RELICS_RESULT:	entryPoint = DataManager.TwitterEntryPoint.PROVE_RESULT;	break;
							default:
								break;
							}
							DataManager.RequestExecuteTwitter( entryPoint );
							// スクリーンショット取得中はタッチエフェクトを出さない
							TouchEffectController.GetInstance().Suspend = true;
							StartCoroutine( GetScreenShot() );
							++mPhase;
						}
						break;
					case 1:
						{
							// Stays in this phase, checking every frame, until the DataManager
							// request has finished and the coroutine has produced the screenshot.
							if(DataManager.IsUpdating() == false && texScreenShot != null)
							{
								Tweet(mSelectScene);
								++mPhase;
							}
						}
						break;
					case 2:
						// twitter通信完了待ち.
						mPhase = 0;
						mConnect = false;
						// MAX marks that no share is pending.
						mSelectScene = SELECT_SCENE.MAX;
						if ( texScreenShot != null )
						{
							DestroyImmediate( texScreenShot );
							texScreenShot = null;
						}
						// スクリーンショット取得終了後はタッチエフェクトを出すようにする
						TouchEffectController.GetInstance().Suspend = false;
						break;
					}
				}
			}
			break;
		default:
			break;
		}
	}
	
	System.Collections.IEnumerator GetScreenShot()
	{
		// Waiting for the end of the frame lets ReadPixels copy the fully rendered screen.
		yield return new WaitForEndOfFrame();
		if ( mConnect && texScreenShot == null )
		{
			int texWidth = Screen.width;
			int texHeight = Screen.height;
			int ofstX = 0, ofstY = 0;
			float aspectRatio = (float)texWidth / (float)texHeight;
			// Crops to a centered area with the default aspect ratio: for a ratio of 1.5 on a 2400
			// by 1080 screen, the width becomes 1620 and the left offset 390.
			if (aspectRatio > CameraAdjustAspect.defaultAspectRatio)
			{
				texWidth = (int)(texHeight * CameraAdjustAspect.defaultAspectRatio);
				ofstX = (Screen.width - texWidth) / 2;
			}
			else if (aspectRatio < CameraAdjustAspect.defaultAspectRatio)
			{
				texHeight = (int)(texWidth / CameraAdjustAspect.defaultAspectRatio);
				ofstY = (Screen.height - texHeight) / 2;
			}
			// An RGB24 texture without mipmaps, owned here and destroyed in phase 2.
			texScreenShot = new Texture2D(texWidth, texHeight, TextureFormat.RGB24, false);
			texScreenShot.ReadPixels(new Rect(ofstX, ofstY, texWidth, texHeight), 0, 0, false);
			texScreenShot.Apply();
		}
	}

	public void ShareTwitter(SELECT_SCENE scene, int score = 0)
	{
		mSelectScene = scene;
		mConnect = true;
		// Only relic results keep the score. The day index from DateTime.DayOfWeek, 0 for Sunday,
		// picks the English day name for the log.
		if (scene == SELECT_SCENE.RELICS_RESULT)
		{
			relicsScore = score;
			DateTime dt = TimeManager.Now;
			int dayOfWeek = (int)dt.DayOfWeek;
			Debug.Log("Today is " + dayOfWeek + " Score is " + score + " URL: " + RELICS_FILE_URL + dayOfWeekEN[dayOfWeek]);
		}
	}

	public void ShareTwitterHero(SELECT_SCENE scene, string getScene, string charName, int charId)
	{
		mSelectScene = scene;
		mConnect = true;

		//超適当
		string viewUserName = DataManager.GetUserData().name;

		Debug.Log(viewUserName + getScene + charName + charId + " URL: " + HERO_INTRODUCE_FILE_URL + siteHeroUrlParam(heroId.ToString()));
		playerName = DataManager.GetUserData().name;
		getSceneName = getScene;
		heroName = charName;
		heroId = charId;
	}


	//-----------------------------------------------------------------------------------------

	void Tweet(SELECT_SCENE scene)
	{
		string text = string.Empty;
		string url = string.Empty;
		
		switch (scene)
		{
		case SELECT_SCENE.EVENT_BERSERK:
			url = "https://share.example/collabo";
			break;
		default:
			break;
		}

		// The event scene gets a link instead of an image, and every other scene posts the
		// screenshot as JPG if one exists; the text is always empty.
		bool hasImage = texScreenShot != null && scene != SELECT_SCENE.EVENT_BERSERK;

		SocialConnector.PostMessage(
			SocialConnector.ServiceType.Twitter, 
			text, 
			url, 
			hasImage ? texScreenShot.EncodeToJPG() : null);
	}


	/// <summary>
	///  座標に使用するパラメータをを返します
	/// </summary>
	static string siteHeroUrlParam(string text)
	{
		string param = null;
		
		//パラメータをランダムに生成
		Encoding enc = System.Text.Encoding.GetEncoding("UTF-8");
		// The random hex prefix and suffix come from fresh GUIDs, whose N format is 32 hex digits
		// with no hyphens.
		string bryHead = System.Guid.NewGuid().ToString("N").Substring(0,5);	//ヘッド部、5桁固定
		string bryTail = System.Guid.NewGuid().ToString("N").Substring(0,8);	//テール部、8桁固定	
		
		//変更後のパラメータ
		string afterParam = System.Convert.ToBase64String(enc.GetBytes(bryHead + text + bryTail ));
		param = afterParam;			
		
		//seriarize処理	
		param = param.Replace('+', '_');
		param = param.Replace('/', '-');
		param = param.Replace('=', '.');	
		
		return param;
	}
}
