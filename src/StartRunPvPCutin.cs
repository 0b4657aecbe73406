/*
 * Plays the PvP start cut-in. It shows the medium character's card together with a player name, a
 * score and a rank trophy. StartCutin sets the card, the texts and the two trophy sprites, records
 * a voice sheet, and starts the animation. ProjectUpdate stops the cut-in when the animation ends
 * and plays the voice and SE once, on the first update.
 */
using UnityEngine;
using AEAuth3;

/// <summary>
/// PvP開始時のカットイン演出の制御クラス.
/// </summary>
public class StartRunPvPCutin : AEAnimCutin
{
	#region private フィールド
	/// <summary>
	/// カードスプライト
	/// </summary>
	private UISprite cardSprite;
	private UILabel		name;
	private UILabel		score;
	private UISprite	iconBase;
	private UISprite	iconRank;

	/// <summary>
	/// キャラののアトラスの管理
	/// </summary>
	private CharAtlasManager charAtlasManager;

	private string voiceMediumSheetName;

	#endregion

	#region public関数

	/// <summary>
	/// 初期処理
	/// </summary>
	/// <param name="inSe">SE名</param>
	/// <param name="inCharAtlasManager">キャラアトラスマネージャ</param>
	public void Initialize(string inSe, CharAtlasManager inCharAtlasManager)
	{
		// アニメオブジェクトは別で紐づけしているので基底クラスでは管轄しない
		base.Initialize(null, inSe);

		// The widgets are looked up under AnimObj, so AnimObj must already be bound when this
		// runs.
		cardSprite		= ProjectUtil.GetComponentFromObj<UISprite>(AnimObj, "CharImage");
		Transform tra	= AnimObj.transform.Find("UserInfo");
		name			= ProjectUtil.GetComponentFromObj<UILabel>(tra, "txt_name");
		score			= ProjectUtil.GetComponentFromObj<UILabel>(tra, "num_point");
		iconBase		= ProjectUtil.GetComponentFromObj<UISprite>(tra, "Icon_Rank");
		iconRank		= ProjectUtil.GetComponentFromObj<UISprite>(iconBase.transform, "fnt_rank");
		charAtlasManager = inCharAtlasManager;
		voiceMediumSheetName = null;
	}

	/// <summary>
	/// カットインの表示処理.
	/// </summary>
	/// <param name="inFormation">出撃隊</param>
	public void StartCutin(FormationController inFormation, string inName, long inScore, QuestPvpUserData.Rank inRank)
	{
		// 候補者の表示.
		int charId		= inFormation.PvpMediumId;
		// The id is truncated to a multiple of 10 before choosing the card and voice. For example,
		// 12345 becomes 12340.
		charId			/= 10;
		charId			*= 10;
		string resouceName = CharBattleGUIManager.CreateCardName(charId);
		cardSprite.atlas = charAtlasManager.GetCharAtlas(charId);
		cardSprite.spriteName = resouceName + "_big";
		name.text = inName;
		score.text = inScore.ToString();

		// The letter of the rank picks the trophy base. D ranks and any unlisted value fall to
		// bronze.
		switch (inRank)
		{
		case QuestPvpUserData.Rank.D3:
		case QuestPvpUserData.Rank.D2:
		case QuestPvpUserData.Rank.D1:
		default:
			// 青銅
			iconBase.spriteName = "Icon_trophy_bronze_mini";
			break;
		case QuestPvpUserData.Rank.C3:
		case QuestPvpUserData.Rank.C2:
		case QuestPvpUserData.Rank.C1:
			// 銀
			iconBase.spriteName = "Icon_trophy_silver_mini";
			break;
		case QuestPvpUserData.Rank.B3:
		case QuestPvpUserData.Rank.B2:
		case QuestPvpUserData.Rank.B1:
			// 金
			iconBase.spriteName = "Icon_trophy_gold_mini";
			break;
		case QuestPvpUserData.Rank.A3:
		case QuestPvpUserData.Rank.A2:
		case QuestPvpUserData.Rank.A1:
			// プラチナ
			iconBase.spriteName = "Icon_trophy_platinum_mini";
			break;
		case QuestPvpUserData.Rank.S3:
		case QuestPvpUserData.Rank.S2:
		case QuestPvpUserData.Rank.S1:
			// レジェンド
			iconBase.spriteName = "Icon_trophy_legend_mini";
			break;
		}

		// The digit of the rank picks the number sprite. Every x3 rank other than D3 is unlisted
		// and reaches the default, so it also gets "03". For example, S3 gives the legend trophy
		// with 03.
		switch (inRank)
		{
		case QuestPvpUserData.Rank.D3:
		default:
			iconRank.spriteName = "trophy_num_03_mini";
			break;
		case QuestPvpUserData.Rank.D2:
		case QuestPvpUserData.Rank.C2:
		case QuestPvpUserData.Rank.B2:
		case QuestPvpUserData.Rank.A2:
		case QuestPvpUserData.Rank.S2:
			iconRank.spriteName = "trophy_num_02_mini";
			break;
		case QuestPvpUserData.Rank.D1:
		case QuestPvpUserData.Rank.C1:
		case QuestPvpUserData.Rank.B1:
		case QuestPvpUserData.Rank.A1:
		case QuestPvpUserData.Rank.S1:
			iconRank.spriteName = "trophy_num_01_mini";
			break;
		}

		// The voice sheet comes from the truncated id. It is played on the next ProjectUpdate and
		// then cleared.
		voiceMediumSheetName = SoundManager.CharaIdToSheet(charId, CharController.CHAR_TYPE.HERO);

		StartCutin();
	}

	/// <summary>
	/// 毎フレームの更新処理
	/// </summary>
	/// <param name="deltaTime">前回の処理実行時からの経過時間.</param>
	public override void ProjectUpdate(float deltaTime)
	{
		if (isPlaying)
		{
			if (!aeAnim.IsPlaying())
			{
				StopCutin();
			}

			// 演出中にボイスを再生する.
			if (!string.IsNullOrEmpty(voiceMediumSheetName))
			{
				SoundManager.PlayVoice(voiceMediumSheetName, PVPMEDIUM_VOICE_TYPE.BATTLE_START01);
				voiceMediumSheetName = null;
				if (!string.IsNullOrEmpty(seName))
				{
					SoundManager.Play(seName);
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

		// アニメの初期化.
		aeAnim.Play();
		isPlaying = true;
	}
	#endregion
}
