/*
 * Plays the battle-start cut-in showing up to six formation cards. Initialize caches six card
 * slots, Card01 to Card06, each with an optional "_add" copy. StartCutin orders the characters,
 * fills the slots from the right, picks one non-friend character at random to speak, and starts
 * the animation. On the first ProjectUpdate after that, the chosen voice and the SE play once. The
 * cut-in stops itself when the animation ends.
 */
using UnityEngine;
using System.Collections.Generic;
using AEAuth3;

/// <summary>
/// カットイン演出の制御クラス.
/// </summary>
public class StartRunCutin : CutinController
{
	/// <summary>
	/// A main card sprite paired with an optional back-side sprite that mirrors it.
	/// </summary>
	class CardSprite
	{
		public UISprite card;
		public UISprite cardAdd;
	}

	#region private フィールド
	/// <summary>
	/// キャラののアトラスの管理
	/// </summary>
	private CharAtlasManager charAtlasManager;

	/// <summary>
	/// ボイスを再生するキャラクター.
	/// </summary>
	private CharController voiceChar;

	/// <summary>
	/// カットインのアニメンション
	/// </summary>
	private NGUIAEImage aeAnim;

	private List<CardSprite> cardSprite;
	#endregion

	#region public関数

	/// <summary>
	/// 初期処理
	/// </summary>
	/// <param name="inAnimeObj">アニメオブジェクト</param>
	/// <param name="inCharAtlasManager">キャラアトラスマネージャ</param>
	public void Initialize(GameObject inAnimeObj, CharAtlasManager inCharAtlasManager, string inSe)
	{
		base.Initialize(inAnimeObj, inSe);

		charAtlasManager = inCharAtlasManager;

		// アニメーション系のの生成
		aeAnim = AnimObj.GetComponent<NGUIAEImage>();
		aeAnim.Stop();

		cardSprite = new List<CardSprite>();
		// Builds the names Card01 to Card06 with "D2". The back-side sprite is looked up as the
		// component at spriteName under the child named spriteName + "_add", and is null when that
		// child is missing.
		for (int i = 0; i < 6; ++i)
		{
			string spriteName = "Card" + (i + 1).ToString("D2");
			CardSprite cardSp = new CardSprite();
			cardSp.card = ProjectUtil.GetComponentFromObj<UISprite>(AnimObj, spriteName);
			Transform addTrans = AnimObj.transform.Find(spriteName + "_add");
			cardSp.cardAdd = addTrans != null ? ProjectUtil.GetComponentFromObj<UISprite>(addTrans, spriteName) : null;
			cardSprite.Add(cardSp);
		}

		voiceChar = null;
	}

	/// <summary>
	/// カットインの表示処理.
	/// </summary>
	/// <param name="inFormation">出撃隊</param>
	public void StartCutin(FormationController inFormation, bool isMulti)
	{
		List<CharController> charList = new List<CharController>();
		// Multi keeps the formation order. Otherwise non-leaders keep their order and the leader
		// is moved to the end; if several are flagged, the last one found is used.
		if( isMulti )
		{
			charList.AddRange(inFormation.CharList);
		}
		else
		{
			CharController leader = null;
			foreach (CharController chara in inFormation.CharList)
			{
				if(chara.IsLeader)
				{
					leader = chara;
				}
				else
				{
					charList.Add(chara);
				}
			}
			if (leader != null)
			{
				charList.Add(leader);
			}
		}

		// 使用キャラ数と格納順を考慮してセットする.
		int emptyEnd = Mathf.Max(0, cardSprite.Count - charList.Count);
		int charIndex = 0;
		for (int i = 0; i < cardSprite.Count; ++i)
		{
			CardSprite cardSp = cardSprite[i];
			if (i < emptyEnd)
			{
				cardSp.card.atlas = null;
				if (cardSp.cardAdd != null)
				{
					cardSp.cardAdd.atlas = null;
				}
			}
			else
			{
				CharController chara = charList[charIndex++];
				// カードの表示.
				string resouceName = CharBattleGUIManager.CreateCardName(chara.Id);
				cardSp.card.atlas = charAtlasManager.GetCharAtlas(chara.Id);
				cardSp.card.spriteName = resouceName + "_big";

				// カード裏側への適用
				if (cardSp.cardAdd != null)
				{
					cardSp.cardAdd.atlas = cardSp.card.atlas;
					cardSp.cardAdd.spriteName = cardSp.card.spriteName;
				}
			}
		}

		// ボイス再生キャラの決定.
		// プレイヤーキャラクタを除外する.
		charList.RemoveAll(item => item.IsFriend == true);
		// 再生対象キャラを抽選する.
		if (charList.Count > 0)
		{
			// Random.Range with int arguments excludes the maximum, so every index from 0 to Count
			// − 1 can be drawn.
			voiceChar = charList[Random.Range(0, charList.Count)];
		}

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
			// Stops once the animation ends. The voice check below still runs in that same frame.
			if (!aeAnim.IsPlaying())
			{
				StopCutin();
			}

			// 演出中にボイスを再生する.
			if (voiceChar != null)
			{
				// The voice and the SE play together on the first update after start. voiceChar is
				// then cleared, so they do not repeat.
				voiceChar.PlayVoice(VOICE_TYPE.BATTLE_START01);
				voiceChar = null;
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

	/// <summary>
	/// カットインを終了する.
	/// </summary>
	public override void StopCutin()
	{
		// アニメの初期化.
		aeAnim.Stop();

		// オブジェクトの非表示設定.
		AnimObj.SetActive(false);
		isPlaying = false;
	}
	#endregion
}
