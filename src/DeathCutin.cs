/*
 * Plays a death cutin built on an AE image named "All". StartCutin(charUid) loads the character's
 * large card into the card sprite and into a black mask sprite, fits the card width to the
 * sprite's aspect ratio, then shows and plays the cutin. ProjectUpdate stops it when the AE image
 * stops. StopCutin clears both atlases, so each start has to set them again.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////
/// NGUIAEImage死亡演出

public class DeathCutin : CutinController {

	///////////////////////////////////////////////////////////////////
	/// メンバ変数

	/// <summary>演出カード画像スプライト</summary>
	private UISprite cardSprite;

	/// <summary>演出カード画像スプライト（カード反転用ブラックマスク）</summary>
	private UISprite cardAddSprite;

	/// <summary>キャラクター画像管理クラス</summary>
	private CharAtlasManager charAtlasManager;

	/// <summary>演出</summary> 
	protected AEAuth3.NGUIAEImage aeAnim;


	///////////////////////////////////////////////////////////////////
	/// コンストラクタ
	
	/// <summary>規定のコンストラクタ</summary>
	public DeathCutin() {

	}


	///////////////////////////////////////////////////////////////////
	/// メンバ関数

	/// <summary>初期化処理</summary>
	/// <param name="inAnimeObj">演出оbjectのGameObject</param>
	/// <param name="inCharAtlasManager">キャラクター画像管理クラス</param>
	/// <param name="inSe">演出開始時に流すSEのファイルパス</param>
	public void Initialize(GameObject inAnimeObj, CharAtlasManager inCharAtlasManager, string inSe) {
		base.Initialize(inAnimeObj, inSe);

		// Card and mask are looked up under the AE image, so "All" must have "Card" and
		// "CardAdd/CardBlack" beneath it.
		aeAnim = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(AnimObj, "All");
		cardSprite = ProjectUtil.GetComponentFromObj<UISprite>(aeAnim.transform, "Card");
		cardAddSprite = ProjectUtil.GetComponentFromObj<UISprite>(aeAnim.transform.Find("CardAdd"), "CardBlack");
		charAtlasManager = inCharAtlasManager;
	}


	/// <summary>再生開始処理（SE再生含む）</summary>
	/// <param name="charUid">キャラキャラクターのUID</param>
	public void StartCutin(int charUid) {

		// キャラ画像取得
		if (charUid != CharBaseData.CHAR_ID_INVALID) {
			string cardSprName = CharBattleGUIManager.CreateCardName(charUid);
			cardSprite.atlas = charAtlasManager.GetCharAtlas(charUid);
			cardSprite.spriteName = cardSprName + "_big";

			// 反転時黒カバー用スプライト
			cardAddSprite.atlas = cardSprite.atlas;
			cardAddSprite.spriteName = cardSprite.spriteName;

			if (cardSprite.atlas != null) {
				UISpriteData uiSprite = cardSprite.atlas.GetSprite(cardSprite.spriteName);
				if (uiSprite != null) {
					// Height is kept and width changed to match the sprite. Example: a 200x300
					// widget (aspect 0.67) with a 400x500 sprite (aspect 0.8) becomes 240 wide.
					float aspect = (float)cardSprite.width / (float)cardSprite.height;
					float aspectTarget = (float)uiSprite.width / (float)uiSprite.height;

					if (!Mathf.Approximately(aspect, aspectTarget)) {
						cardSprite.width = (int)((float)cardSprite.height * aspectTarget);
						// The mask follows the card's new width.
						cardAddSprite.width = cardSprite.width;
					}
				}
			}
		}

		StartCutin();
	}


	/// <summary>毎フレーム処理</summary>
	/// <param name="deltaTime">経過時間</param>
	public override void ProjectUpdate(float deltaTime) {
		if (isPlaying && aeAnim.IsPlaying() == false) {
			// The end is judged by the AE image instead of the base cutinAnim check.
			StopCutin();	// 自動的に終了
		}
	}


	/// <summary>演出開始処理</summary>
	public override void StartCutin() {
		AnimObj.SetActive(true);
		aeAnim.Play();
		if (!string.IsNullOrEmpty(seName)) {
			SoundManager.Play(seName, false);
		}
		isPlaying = true;
	}


	/// <summary>演出強制終了処理</summary>
	public override void StopCutin() {
		aeAnim.Stop();
		AnimObj.SetActive(false);
		// Clearing the atlases means a later start with an invalid ID shows no card.
		cardSprite.atlas = null;
		cardAddSprite.atlas = null;
		isPlaying = false;
	}
}
