/*
 * Shows the chain popup for character battles. Initialize stores the combo controller, atlas
 * manager and time stop manager, takes two animation players (this object's and the "BG" child's),
 * loads five foreground and five background clips from asset bundles, finds the card sprites and
 * text labels, and then hides the object; it must run before ProjectUpdate. ProjectUpdate keeps
 * the object visible only while the controller reports combo time left. When the combo number
 * differs from the displayed one, it replays both animations, fills card and text from the last
 * chained character and plays a cue. It then records the number as displayed, so each change shows
 * once.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("System/Battle/CharBattle/GUI/ChainDisp")]
public class CbChainDisp : ProjectBehaviour
{
	//--------------------------------------------------------------------------
	//		チェイン表示のリソース
	//--------------------------------------------------------------------------
	
	// 演出
	private AEAuth3.NGUIAEImage _anim = null;
	private AEAuth3.NGUIAEImage _animBg = null;
	// リソース定義
	private static readonly string[] _sourceClipSuffix = { "01", "02", "03", "04", "_max" };
	private static readonly string[] _sourceClipBgSuffix = { "01_bg", "02_bg", "03_bg", "04_bg", "_max_bg" };
	// リソースの格納变数
	private List<AEAuth3.SourceClip> _clip = null;
	private List<AEAuth3.SourceClip> _clipBg = null;
	// カード
	private UISprite _card = null;
	private UISprite _cardAdd = null;
	// テキスト
	private UILabel _charName = null;
	private UILabel _skillName = null;
	private UILabel _skillInfo = null;
	private UILabel _effectInfo = null;
	
	//--------------------------------------------------------------------------
	//		コントローラ
	//--------------------------------------------------------------------------
	
	// コンボ操作コントローラ
	private CbComboController _comboCtrl = null;
	
	//--------------------------------------------------------------------------
	//		キャラアトラス
	//--------------------------------------------------------------------------
	
	private CharAtlasManager _charAtlasManager = null;

	private TimeStopManager _timeStopManager = null;

	//--------------------------------------------------------------------------
	//		アクセサ
	//--------------------------------------------------------------------------

	public override void Initialize()
	{
	}
	
	/// <summary>
	/// Each clip path is inPath plus a suffix, for example the default path followed by "01".
	/// Because of the `as` cast, a loaded asset that is not a SourceClip is stored as null.
	/// </summary>
	public void Initialize(CbComboController inCbComboController, CharAtlasManager inCharAtlasManager, TimeStopManager inTimeStopManager, string inPath = "CharBattle/GUI/SourceClip/CharBattle_chain")
	{
		// 各コントローラ設定
		_comboCtrl = inCbComboController;
		_charAtlasManager = inCharAtlasManager;
		_timeStopManager = inTimeStopManager;
		// アニメ設定
		_anim = gameObject.GetComponent<AEAuth3.NGUIAEImage>();
		// Both players are stopped and prepared with autoPlay on and play-in time zero, and
		// ProjectUpdate later swaps their source clips before each Play.
		_anim.Stop();
		_anim.autoPlay = true;
		_anim.playInTime = 0f;
		_animBg = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(transform, "BG");
		_animBg.Stop();
		_animBg.autoPlay = true;
		_animBg.playInTime = 0f;

		// リソース設定(アニメと背景)
		_clip = new List<AEAuth3.SourceClip>();
		foreach (string suffix in _sourceClipSuffix)
		{
			AEAuth3.SourceClip tempClip = AssetUtil.GetAssetBundle(inPath + suffix) as AEAuth3.SourceClip;
			_clip.Add(tempClip);
		}
		_clipBg = new List<AEAuth3.SourceClip>();
		foreach (string suffix in _sourceClipBgSuffix)
		{
			AEAuth3.SourceClip tempClip = AssetUtil.GetAssetBundle(inPath + suffix) as AEAuth3.SourceClip;
			_clipBg.Add(tempClip);
		}
		
		// カード
		_card = ProjectUtil.GetComponentFromObj<UISprite>(transform, "Card_chain");
		_cardAdd = ProjectUtil.GetComponentFromObj<UISprite>(transform, "Card_chain_add");
		// テキスト
		_charName = ProjectUtil.GetComponentFromObj<UILabel>(transform, "txt_heroname");
		_skillName = ProjectUtil.GetComponentFromObj<UILabel>(transform, "txt_skillname");
		_skillInfo = ProjectUtil.GetComponentFromObj<UILabel>(transform, "txt_skillinfo");
		// This label is looked up under the "txt_effect" child, and ProjectUpdate checks it for
		// null before writing to it.
		_effectInfo = ProjectUtil.GetComponentFromObj<UILabel>(transform.Find("txt_effect"), "num_effect");
		// 無効化
		gameObject.SetActive(false);
	}
	
	//--------------------------------------------------------------------------
	//		更新 & 削除
	//--------------------------------------------------------------------------
	
	public void ProjectUpdate()
	{
		// コンボ継続時間
		gameObject.SetActive(_comboCtrl.GetRestTimeRate() > 0f);
		
		// コンボナンバーの差異チェック
		if ((_comboCtrl.DispComboNum != _comboCtrl.ComboNum) && (_comboCtrl.ComboNum >= 0))
		{
			// チェイン变化の表示
			int i = _comboCtrl.ChainCheck.Count-1;
			// The last entry of ChainCheck is taken as the character that just joined the chain,
			// so ChainCheck must hold at least one entry whenever ComboNum changes to a
			// non-negative value.
			CharController chara = _comboCtrl.ChainCheck[i];
			int charaId = chara.Id;
			// アニメーション
			int num = Mathf.Clamp(_comboCtrl.ComboNum, 0, _clip.Count-1);
			_anim.sourceClip = _clip[num];
			// The out time is the length of the clip's first composition, so each player runs its
			// own clip to that point.
			_anim.playOutTime = _anim.sourceClip.compositions[0].duration;
			_anim.Play();
			_animBg.sourceClip = _clipBg[num];
			_animBg.playOutTime = _animBg.sourceClip.compositions[0].duration;
			_animBg.Play();
			// テキスト
			string cardName = CharBattleGUIManager.CreateCardName(charaId);
			// Atlases come from CharAtlasManager, which caches one per character id. The add
			// sprite copies the main card's atlas and sprite name, so both layers always show the
			// same image.
			_card.atlas = _charAtlasManager.GetCharAtlas(charaId);
			_card.spriteName = cardName + "_chain";
			_cardAdd.atlas = _card.atlas;
			_cardAdd.spriteName = _card.spriteName;
			ActionBase skill = chara.ActionSkill;
			_charName.text  = chara.CharName;
			_skillName.text = skill.SkillName;
			_skillInfo.text = skill.Text;
			if (_effectInfo != null)
			{
			// Shows one plus the combo bonus to one decimal place; for example, a bonus of 0.5 is
			// shown as "1.5".
			_effectInfo.text = (1f+_comboCtrl.GetComboBonus()).ToString("F1");
			}
			
			// 効果音
			if (_comboCtrl.ComboNum >= 4)
			{
				// Cues step up by threshold to match the clip index: combos 4 and above share the
				// top cue, and combos 3, 2, 1 and 0 each have their own. The outer check already
				// guarantees ComboNum >= 0, so the last branch catches 0.
				SoundManager.Play("srb_se_ui_chain_five", false);
			}
			else if (_comboCtrl.ComboNum >= 3)
			{
				SoundManager.Play("srb_se_ui_chain_four", false);
			}
			else if (_comboCtrl.ComboNum >= 2)
			{
				SoundManager.Play("srb_se_ui_chain_three", false);
			}
			else if (_comboCtrl.ComboNum >= 1)
			{
				SoundManager.Play("srb_se_ui_chain_two", false);
			}
			else if (_comboCtrl.ComboNum >= 0)
			{
				SoundManager.Play("srb_se_ui_chain_one", false);
			}
		}
		
		// コンボ数更新
		_comboCtrl.DispComboNum = _comboCtrl.ComboNum;
	}
	
	//--------------------------------------------------------------------------
	//		リザルト時の停止処理
	//--------------------------------------------------------------------------
	
	public void Pause(bool inSw)
	{
		// Pause(true) clears autoPlay on both players, and Pause(false) sets it again.
		_anim.autoPlay = !inSw;
		_animBg.autoPlay = !inSw;
	}
}
