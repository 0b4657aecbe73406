/*
 * Plays a skill cut-in. Initialize caches the card sprites, labels and animations under AnimObj,
 * and in multi matching it creates an extra player-name animation. StartCutin with character data
 * fills in the card, names, text, fade colour and name plate, then calls StartCutin(), which plays
 * all animations and hooks up the skip button. ProjectUpdate advances the main animation by hand,
 * using a speed chosen once the back animation ends. StopCutin stops everything and unhooks the
 * skip button. ClickSkip jumps the main animation to the fade-out point.
 */
using UnityEngine;
using AEAuth3;

/// <summary>
/// カットイン演出の制御クラス.
/// </summary>
public class SoulArtsCutin : CutinController {

	#region private フィールド
	/// <summary>
	/// カードスプライト
	/// </summary>
	private UISprite cardSprite;

	/// <summary>
	/// Optional second card sprite. It copies the main card's atlas and sprite when it exists.
	/// </summary>
	private UISprite cardAddSprite;

	/// <summary>
	/// キャラののアトラスの管理
	/// </summary>
	private CharAtlasManager charAtlasManager;

	/// <summary>
	/// 戦闘管理
	/// </summary>
	private GameManager gameManager;

	/// <summary>
	/// カットインのアニメンション
	/// </summary>
	private NGUIAEImage aeAnim;

	/// <summary>
	/// 背面のアニメンション
	/// </summary>
	private NGUIAEImage backAnim;

	/// <summary>
	/// フェードアウトアニメンション
	/// </summary>
	private NGUIAEImage fadeAnim;

	/// <summary>
	/// ネームアニメンション
	/// </summary>
	private NGUIAEImage nameAnim;

	private UILabel charName;

	private UILabel skillName;

	private UILabel skillText;

	/// <summary>
	/// フェードアウトのカラー
	/// </summary>
	private UISprite fadeColor;

	/// <summary>
	/// スキップボタン.
	/// </summary>
	private UIButton skipButton;

	/// <summary>
	/// 可視フラグ.
	/// </summary>
	private bool isVisible;

	/// <summary>
	/// スキップ処理.
	/// </summary>
	private bool isSkip;

	/// <summary>
	/// アニメーション速度.
	/// </summary>
	private float animSpeed;

	/// <summary>
	/// フェードアウトの時間
	/// </summary>
	private float fadeOutTime;

	#endregion


	#region public プロパティ
	/// <summary>
	/// 可視判定のプロパティ.
	/// </summary>
	public bool IsVisible
	{
		get { return isVisible; }
	}

	/// <summary>
	/// スキップ判定のプロパティ.
	/// </summary>
	public bool IsSkipped
	{
		// Reports true only after a skip was pressed and the main animation has also finished.
		get { return isSkip && !aeAnim.IsPlaying(); }
	}
	#endregion

	#region public関数

	/// <summary>
	/// 初期処理
	/// </summary>
	/// <param name="inAnimeObj">アニメオブジェクト</param>
	/// <param name="inCharAtlasManager">キャラアトラスマネージャ</param>
	public void Initialize(GameObject inAnimeObj, CharAtlasManager inCharAtlasManager, GameManager inGameManager, string inSe, float inFadeOutTime)
	{
		base.Initialize(inAnimeObj, inSe);

		cardSprite = ProjectUtil.GetComponentFromObj<UISprite>(AnimObj, "Card");
		charAtlasManager = inCharAtlasManager;
		gameManager = inGameManager;
		fadeOutTime = inFadeOutTime;

		// アニメーション系
		aeAnim = AnimObj.GetComponent<NGUIAEImage>();
		backAnim = ProjectUtil.GetComponentFromObj<NGUIAEImage>(AnimObj, "Back");
		fadeAnim = ProjectUtil.GetComponentFromObj<NGUIAEImage>(AnimObj, "AuthFade");
		aeAnim.autoPlay = false;
		aeAnim.Stop();
		backAnim.Stop();
		fadeAnim.Stop();

		// マルチバトルの場合は専用のプレイヤー名演出に切り替える
		if (gameManager.IsMultiMatching)
		{
			// Multi matching gets its own name animation, parented under the cut-in object.
			// Because nameAnim is then non-null, SetNameAnim will not replace it.
			GameObject obj = AssetUtil.InstantiateAssetBundle("Auth_Cutin_SA_Playername");
			obj.transform.SetParent(inAnimeObj.transform, false);
			nameAnim = obj.GetComponent<NGUIAEImage>();
			nameAnim.autoPlay = false;
			nameAnim.Stop();
		}
		else
		{
			// Left null so that SetNameAnim can supply a name animation later.
			nameAnim = null;
		}

		cardAddSprite = ProjectUtil.GetComponentFromObj<UISprite>(AnimObj, "Card_add"); // 無くてもOK
		charName = ProjectUtil.GetComponentFromObj<UILabel>(AnimObj, "txt_heroname");
		skillName = ProjectUtil.GetComponentFromObj<UILabel>(AnimObj, "txt_soularts");
		skillText = ProjectUtil.GetComponentFromObj<UILabel>(AnimObj, "txt_soularts_info");
		fadeColor = ProjectUtil.GetComponentFromObj<UISprite>(AnimObj.transform.Find("Fade").gameObject, "colorbase");

		// The skip button is only obtained in StartCutin, so ProjectUpdate skips its handling
		// until then.
		skipButton = null;
		isVisible = false;
		isSkip = false;
		animSpeed = 1f;
	}

	/// <summary>
	/// staticカットインを利用する場合にネーム部分をカットインに組み込むため上書きする
	/// </summary>
	/// <param name="inAnim"></param>
	public void SetNameAnim(NGUIAEImage inAnim)
	{
		// すでにマルチバトル用のプレイヤーネーム表示が出来ているときは上書きしない
		if (nameAnim != null)
		{
			// A name animation already set, including one from an earlier call, is kept.
			return;
		}
		nameAnim = inAnim;
	}

	/// <summary>
	/// カットインの表示処理.
	/// </summary>
	/// <param name="inId">キャラクター</param>
	public void StartCutin(CharController inChar, int inId, string inName, SkillBase inSkill)
	{
		// カードの表示.
		string resouceName = CharBattleGUIManager.CreateCardName(inId);
		// The atlas is chosen by character id, and the sprite name is the generated card name plus
		// "_big".
		cardSprite.atlas = charAtlasManager.GetCharAtlas(inId);
		cardSprite.spriteName = resouceName + "_big";
		if (cardAddSprite != null)
		{
			cardAddSprite.atlas = cardSprite.atlas;
			cardAddSprite.spriteName = cardSprite.spriteName;
		}

		// 情報表示系.
		charName.text = inName;
		skillName.text = inSkill.SkillName;
		skillText.text = inSkill.Text;
		// Only the text before the first blank line is shown. For example, "A\n\nB" becomes "A",
		// and text without "\n\n" is shown whole.
		int pos = inSkill.Text.IndexOf("\n\n");
		if (pos < 0)
		{
			skillText.text = inSkill.Text;
		}
		else
		{
			skillText.text = inSkill.Text.Remove(pos);
		}

		// フェードカラー
		fadeColor.color = inSkill.FadeOutColor;

		// マルチバトルのプレイヤーネーム表示
		if (nameAnim != null)
		{
			MultiDataManager multiDataManager = gameManager.GetMultiDataManager;
			// Multi data plus a character sets the user name by match position and a
			// class-specific base sprite. Otherwise, in PVP, the enemy side shows the enemy name
			// on red with the mark hidden, and the own side shows the user name on blue with the
			// mark shown. In other cases the name plate is left unchanged.
			if (multiDataManager != null && inChar != null)
			{
				MultiDataManager.MultiUserData md = multiDataManager.GetMultiUserData(inChar.MatchingPos);
				UILabel nameLabel = ProjectUtil.GetComponentFromObj<UILabel>(nameAnim.gameObject, "txt_username");
				nameLabel.text = md.userName;
				UISprite nameBase = ProjectUtil.GetComponentFromObj<UISprite>(nameAnim.gameObject, "namebase");
				nameBase.spriteName = MediumData.GetClassSprName(inChar.MatchingClass, "sa_playerbase");
			}
			else if (gameManager.GameType == GameManager.GAME_TYPE.PVP)
			{	// PVPの場合は、プレイヤーネーム or 敵プレイヤー名を表示
				UILabel pvpName = ProjectUtil.GetComponentFromObj<UILabel>(nameAnim.gameObject, "txt_username");
				Transform trans = nameAnim.transform.Find("namebase");
				UISprite sprBase = ProjectUtil.GetComponentFromObj<UISprite>(trans, "base");
				UISprite sprMark = ProjectUtil.GetComponentFromObj<UISprite>(trans, "mark_you");

				if (inSkill.TeamType == TeamController.TEAM_TYPE.ENEMY)
				{
					pvpName.text = gameManager.QuestData.pvpEnemyName;
					sprBase.color = ProjectUtil.GetColorFromInt(255, 0, 0, 255);
					sprMark.enabled = false;
				}
				else
				{
					pvpName.text = DataManager.GetUserData().name;
					sprBase.color = ProjectUtil.GetColorFromInt(0, 167, 255, 255);
					sprMark.enabled = true;
				}
			}
		}

		StartCutin();
	}

	/// <summary>
	/// 毎フレームの更新処理
	/// </summary>
	/// <param name="deltaTime">前回の処理実行時からの経過時間.</param>
	public override void ProjectUpdate(float deltaTime)
	{
		if (isVisible)
		{
			// isPlaying is cleared here, so this retiming runs once per cut-in, when the back
			// animation ends. lenTime is the overall length minus the part after fadeOutTime. The
			// speed stretches what remains before fadeOutTime over lenTime. For example, length 3,
			// playOutTime 4, fadeOutTime 3 give lenTime 2, and at playTime 2 the speed is 1/2 =
			// 0.5. When lenTime is 0 or less, the speed is left unchanged.
			if (isPlaying && !backAnim.IsPlaying())
			{
				backAnim.Stop();
				isPlaying = false;
				// アニメ再生時間調整.
				float lenTime = AuthManager.GetAuthLength() - (aeAnim.playOutTime - fadeOutTime);
				if (lenTime > 0)
				{
					float nowLenTime = fadeOutTime - aeAnim.playTime;
					animSpeed = nowLenTime / lenTime;
				}
			}
			if (aeAnim.IsPlaying())
			{
				// The main animation is stepped manually by deltaTime × animSpeed and clamped at
				// playOutTime. Once it passes fadeOutTime, the speed returns to 1.
				aeAnim.playTime = Mathf.Min(aeAnim.playTime + (deltaTime * animSpeed), aeAnim.playOutTime);
				if (aeAnim.IsPlaying() && aeAnim.playTime >= fadeOutTime)
				{
					animSpeed = 1f;
				}

				// マルチバトル用。アニメーション速度制御に絡めて同期させる
				if (nameAnim != null)
				{
					// The name animation is stepped with the same speed, so it stays in step with
					// the main animation.
					nameAnim.playTime = Mathf.Min(nameAnim.playTime + (deltaTime * animSpeed), nameAnim.playOutTime);
				}
			}

			// スキップボタンの表示制御.
			if (skipButton != null)
			{
				if (!isSkip)
				{
					// The skip button is shown only while the auth manager is playing and the main
					// animation is before the fade-out point. After a skip it stays hidden.
					skipButton.gameObject.SetActive(AuthManager.IsPlaying() && aeAnim.playTime < fadeOutTime);
				}
				else
				{
					skipButton.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// カットインを開始する.
	/// </summary>
	public override void StartCutin()
	{
		// オブジェクトの表示設定.
		AnimObj.SetActive(true);
		cardSprite.gameObject.SetActive(true);

		// アニメの初期化.
		aeAnim.Play();
		backAnim.Play();
		fadeAnim.Play();
		if(nameAnim != null)
		{
			nameAnim.Play();
		}
		if (!string.IsNullOrEmpty(seName))
		{
			SoundManager.Play(seName);
		}
		isPlaying = true;
		isVisible = true;
		animSpeed = 1f;
		isSkip = false;

		// スキップボタンの処理確保.
		UIButton skipBtn = ProjectUtil.GetComponentFromObj<UIButton>(transform.parent, "Btn_authskip");
		// In tutorial or multi matching the button is hidden and not stored, so no skip is
		// possible. Otherwise ClickSkip is registered, and StopCutin removes it.
		if (gameManager.IsTutorial || gameManager.IsMultiMatching)
		{
			skipBtn.gameObject.SetActive(false);
		}
		else
		{
			skipButton = skipBtn;
			EventDelegate.Add(skipButton.onClick, ClickSkip);
		}
	}

	/// <summary>
	/// カットインを終了する.
	/// </summary>
	public override void StopCutin()
	{
		// アニメの初期化.
		aeAnim.Stop();
		backAnim.Stop();
		fadeAnim.Stop();
		if (nameAnim != null)
		{
			nameAnim.Stop();
		}

		// オブジェクトの非表示設定.
		cardSprite.gameObject.SetActive(false);
		AnimObj.SetActive(false);
		isPlaying = false;
		isVisible = false;

		// スキップボタンの開放.
		if (skipButton != null)
		{
			EventDelegate.Remove(skipButton.onClick, ClickSkip);
			skipButton.gameObject.SetActive(false);
		}
		// Cleared so that ProjectUpdate stops touching the button until the next StartCutin.
		skipButton = null;
	}
	#endregion

	#region private 関数
	/// <summary>
	/// スキップボタンの処理.
	/// </summary>
	private void ClickSkip()
	{
		// Acts once per cut-in. It jumps straight to the fade-out point at normal speed and plays
		// the click sound.
		if (!isSkip)
		{
			isSkip = true;
			aeAnim.playTime = fadeOutTime;
			animSpeed = 1f;
			// SE再生.
			SoundManager.Play("srb_se_click");
		}
	}
	#endregion
}
