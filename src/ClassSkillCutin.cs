/*
 * Plays the support skill cutin for a character. StartCutin picks one of two layouts: a full one
 * with the character's large card and detailed skill info, or a simple one. It loads front and
 * back clips for the two AE images, fills the skill labels from the given ActionBase, and then
 * shows and plays everything. Initialize must run first, since it finds the card sprite, both AE
 * images and both SkillInfo label sets under the animation object. ProjectUpdate stops the cutin
 * once the front image finishes.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////
/// ジョブスキル（サポートスキル）発動演出

public class ClassSkillCutin : CutinController {

	///////////////////////////////////////////////////////////////////
	/// メンバ変数

	/// <summary>発動演出カード画像スプライト</summary>
	private UISprite cardSprite;

	/// <summary>キャラクター画像管理クラス</summary>
	private CharAtlasManager charAtlasManager;

	/// <summary>ゲーム管理</summary>
	private GameManager gameManager;

	/// <summary>演出</summary> 
	private AEAuth3.NGUIAEImage aeAnim;

	/// <summary>モブ演出</summary>
	private AEAuth3.NGUIAEImage backAnim;

	/// <summary>スキルテキスト群</summary>
	private SkillInfo skillInfo;

	/// <summary>スキルテキスト群（モブ）</summary>
	private SkillInfo skillInfoSimple;

	/// <summary>この演出が再生されたかどうか</summary>
	private bool isPlayed;

	///////////////////////////////////////////////////////////////////
	/// コンストラクタ
	
	/// <summary>規定のコンストラクタ</summary>
	public ClassSkillCutin() {

	}


	///////////////////////////////////////////////////////////////////
	/// メンバ関数

	/// <summary>初期化処理</summary>
	/// <param name="inAnimeObj">演出оbjectのGameObject</param>
	/// <param name="inCharAtlasManager">キャラクター画像管理クラス</param>
	/// <param name="inGameManager">ゲーム管理</param>
	/// <param name="inSe">演出開始SE</param>
	public void Initialize(GameObject inAnimeObj, CharAtlasManager inCharAtlasManager, GameManager inGameManager, string inSe) {
		// base.Initialize sets AnimObj and hides it, so it has to come first: every lookup below
		// searches under AnimObj.
		base.Initialize(inAnimeObj, inSe);

		cardSprite = ProjectUtil.GetComponentFromObj<UISprite>(AnimObj, "Card");
		charAtlasManager = inCharAtlasManager;
		gameManager = inGameManager;
		aeAnim = AnimObj.GetComponent<AEAuth3.NGUIAEImage>();
		backAnim = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(AnimObj, "Back");
		// Both images are stopped so nothing plays until StartCutin.
		aeAnim.Stop();
		backAnim.Stop();
		skillInfo = new SkillInfo(AnimObj.transform.Find("SkillInfo").gameObject);
		skillInfoSimple = new SkillInfo(AnimObj.transform.Find("SkillInfo_simple").gameObject);
		isPlayed = false;
	}


	/// <summary>再生開始処理（SE再生含む）</summary>
	/// <param name="inIsPlayer">自軍のスキルかどうか</param>
	/// <param name="inMediumId">メディアIDの番号</param>
	/// <param name="inClassSkill">自軍スキル</param>
	public void StartCutin(bool inIsPlayer, int inMediumId, ActionBase inClassSkill) {
		// ProjectUpdate clears isPlayed every frame, so this guard only drops repeat calls made
		// before the next update.
		if (isPlayed) {
			return;
		}

		SkillInfo skillInfoTmp = null;

		// 自軍・モブでデータ差し替え
		if (inIsPlayer) {
			// Player layout: the card comes from the character's own atlas, and the sprite name is
			// built from the medium ID with a "_big" suffix.
			string cardSprName = CharBattleGUIManager.CreateCardName(inMediumId);
			cardSprite.atlas = charAtlasManager.GetCharAtlas(inMediumId);
			cardSprite.spriteName = cardSprName + "_big";
			skillInfo.obj.SetActive(true);
			skillInfoSimple.obj.SetActive(false);
			skillInfoTmp = skillInfo;

			// If a clip asset fails to load (null), the image keeps whichever clip it had before.
			AEAuth3.SourceClip tmpClip = AssetUtil.GetAssetBundle("CharBattle_SupportSkill_Front") as AEAuth3.SourceClip;
			if (tmpClip != null) {
				aeAnim.sourceClip = tmpClip;
			}
			AEAuth3.SourceClip tmpBackClip = AssetUtil.GetAssetBundle("CharBattle_SupportSkill_Back") as AEAuth3.SourceClip;
			if (tmpBackClip != null) {
				backAnim.sourceClip = tmpBackClip;
			}
		}
		else {
			// Simple layout: clearing the atlas removes any card image left over from an earlier
			// player cutin.
			cardSprite.atlas = null;
			skillInfo.obj.SetActive(false);
			skillInfoSimple.obj.SetActive(true);
			skillInfoTmp = skillInfoSimple;

			AEAuth3.SourceClip tmpClip = AssetUtil.GetAssetBundle("CharBattle_SupportSkill_Simple_Front") as AEAuth3.SourceClip;
			if (tmpClip != null) {
				aeAnim.sourceClip = tmpClip;
			}
			AEAuth3.SourceClip tmpBackClip = AssetUtil.GetAssetBundle("CharBattle_SupportSkill_Simple_Back") as AEAuth3.SourceClip;
			if (tmpBackClip != null) {
				backAnim.sourceClip = tmpBackClip;
			}
		}

		// スキル情報を反映
		if (skillInfoTmp != null) {
			skillInfoTmp.skillName.text = inClassSkill.SkillName;
			// Only the text before the first blank line is shown. For "A\n\nB", rposEnd is 1 and
			// Remove(1) leaves "A". Text with no "\n\n" is shown whole.
			int rposEnd = inClassSkill.Text.IndexOf("\n\n");
			if (rposEnd < 0) {
				skillInfoTmp.skillInfo.text = inClassSkill.Text;
			}
			else {
				skillInfoTmp.skillInfo.text = inClassSkill.Text.Remove(rposEnd);
			}
			skillInfoTmp.iconSkill.spriteName = inClassSkill.SkillIconName;
			skillInfoTmp.iconJob.spriteName = MediumData.GetClassSprName(inClassSkill.MyChar.MatchingClass, "jobicon");
			// The name label is optional in a layout. When there is no MultiDataManager, the label
			// is blanked rather than left showing an old name.
			if (skillInfoTmp.userName != null) {
				MultiDataManager multiDataManager = gameManager.GetMultiDataManager;
				if (multiDataManager != null) {
					// The user is looked up by the skill owner's MatchingPos.
					MultiDataManager.MultiUserData userData = multiDataManager.GetMultiUserData(inClassSkill.MyChar.MatchingPos);
					skillInfoTmp.userName.text = userData.userName;
				}
				else {
					skillInfoTmp.userName.text = string.Empty;
				}
			}
		}

		// isPlayed is set after playback starts, which blocks further calls until the next
		// ProjectUpdate.
		StartCutin();
		isPlayed = true;
	}


	/// <summary>毎フレーム処理</summary>
	/// <param name="deltaTime">経過時間</param>
	public override void ProjectUpdate(float deltaTime) {
		// The end is judged by the front AE image alone; the base check on cutinAnim is not used.
		if (IsPlaying && aeAnim.IsPlaying() == false) {
			StopCutin();	// 自動的に終了
		}
		isPlayed = false;
	}


	/// <summary>演出開始処理</summary>
	public override void StartCutin() {
		AnimObj.SetActive(true);
		// The card object is re-enabled here because StopCutin disables it separately from
		// AnimObj.
		cardSprite.gameObject.SetActive(true);
		aeAnim.Play();
		backAnim.Play();
		if (!string.IsNullOrEmpty(seName)) {
			SoundManager.Play(seName, false);
		}
		isPlaying = true;
	}


	/// <summary>演出強制終了処理</summary>
	public override void StopCutin() {
		aeAnim.Stop();
		backAnim.Stop();
		// Unlike the base StopCutin, this override does not start a following cutin.
		cardSprite.gameObject.SetActive(false);
		AnimObj.SetActive(false);
		isPlaying = false;
	}


	/// <summary>スキル情報取得クラス</summary>
	private class SkillInfo {

		/// <summary>スキル情報配置オブジェクト</summary>
		public GameObject obj;

		/// <summary>スキル名テキスト</summary>
		public UILabel skillName;

		/// <summary>スキル説明テキスト</summary>
		public UILabel skillInfo;

		/// <summary>ユーザー名テキスト</summary>
		public UILabel userName;

		/// <summary>スキルアイコン</summary>
		public UISprite iconSkill;

		/// <summary>ジョブアイコン</summary>
		public UISprite iconJob;

		/// <summary>コンストラクタ</summary>
		public SkillInfo(GameObject inObj) {
			// Each label and sprite is found by child name under the given object. StartCutin
			// treats userName as optional and checks it for null.
			obj = inObj;
			skillName = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_supportskillname");
			skillInfo = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_supportskillinfo");
			userName = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_username");
			iconSkill = ProjectUtil.GetComponentFromObj<UISprite>(obj, "icon_skill");
			iconJob = ProjectUtil.GetComponentFromObj<UISprite>(obj, "icon_job");
		}
	}
}
