/*
 * Shows a read-only five-member party panel. Initialize builds five card icons from one
 * asset-bundle template, placed under the slots icon_chara01 to icon_chara05. SetData fills the
 * title, the formation name, each card's character data and the leader's skill texts, then moves
 * the leader mark over the leader's slot. SetActive opens or closes the window; an animated close
 * is finished by ProjectUpdate once the close animation stops, so the owner must call
 * ProjectUpdate every frame. Initialize must run before SetData or SetActive, because both rely on
 * charIconList and anim.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//---------------------------------------------------------------------------
// ユニット編成表示画面
//---------------------------------------------------------------------------
public class BsGUIProveDeck : ProjectBehaviour
{
	//=========================================================================
	// メンバ変数
	//=========================================================================
	private Animation anim			= null;
	/// <summary>
	/// Set only by an animated close; while true, ProjectUpdate waits for anim to stop playing and
	/// then hides the window.
	/// </summary>
	private bool isOutAnim			= false;

	private List<CharCardIcon> charIconList = null;

	//=========================================================================
	// メソッド
	//=========================================================================
	public override void Initialize()
	{
		ProjectUtil.findObj(transform,"Btn_close").gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(CloseButton));

		// The template is instantiated once, stripped of its fnt_get and gacha_info children,
		// cloned five times and then destroyed, so only the five clones stay in the hierarchy.
		Transform cardPrefab = AssetUtil.InstantiateAssetBundle("Card_Icon",transform).transform;
		cardPrefab.transform.localScale = Vector3.one;
		ProjectUtil.SetLayer(cardPrefab.gameObject, LayerMask.NameToLayer("CmnWindow"));
		ProjectUtil.findObj(cardPrefab,"Card").gameObject.AddComponent<CharCardIcon>();
		ProjectUtil.destroyObj(cardPrefab,"fnt_get");
		ProjectUtil.destroyObj(cardPrefab,"gacha_info");

		charIconList = new List<CharCardIcon>();
		for(int i=0; i<5; ++i)
		{
			Transform cardObj = UnityEngine.Object.Instantiate(cardPrefab.gameObject).transform;
			cardObj.gameObject.name = "Card_Icon";
			// ToString("D2") gives two-digit slot names, so i=0 gives "icon_chara01" and i=4 gives
			// "icon_chara05"; passing false keeps the clone's local transform relative to its
			// slot.
			cardObj.SetParent(ProjectUtil.findObj(transform,"icon_chara"+(i+1).ToString("D2")),false);
			charIconList.Add(ProjectUtil.findObj(cardObj,"Card").GetComponent<CharCardIcon>());
		}
		UnityEngine.Object.Destroy(cardPrefab.gameObject);

		// アニメーション設定
		anim = GetComponent<Animation>();
		isOutAnim = false;
	}
	public void ProjectUpdate()
	{
		if(isOutAnim && !anim.isPlaying)
		{
			SetActive(false,false);
			isOutAnim = false;
		}
	}
	public void CloseButton(GameObject obj)
	{
		SetActive(false,true);
		// サウンド再生
		SoundManager.Play("srb_se_click",false,null,false);
	}

	/// <summary>
	/// Without animation the object is only toggled. An animated open activates the object before
	/// playing. An animated close leaves it active and defers deactivation to ProjectUpdate.
	/// </summary>
	public void SetActive( bool isActive, bool isAnim = true )
	{
		if(isAnim)
		{
			if( isActive )
			{
				gameObject.SetActive(true);
				anim.Play("cmn_window_open_black");
				// サウンド再生
				SoundManager.Play("srb_se_dialog_disp",false,null,false);
				isOutAnim = false;
			}
			else
			{
				anim.Play("cmn_window_close_black");
				// サウンド再生
				SoundManager.Play("srb_se_dialog_close",false,null,false);
				isOutAnim = true;
			}
		}
		else
		{
			gameObject.SetActive( isActive );
		}
	}

	/// <summary>
	/// Reads exactly five charaList entries and matches leaderIndex against 0..4; if no index
	/// matches, the leader texts and mark keep their previous values.
	/// </summary>
	public void SetData(string inName, QuestProveUserDeck inData)
	{
		ProjectUtil.findObj(transform,"txt_title").GetComponent<UILabel>().text = inName+"のパーティ";
		string formStr = TacticalForm.GetTacticalFormParam(inData.tacticalForm).formName;
		ProjectUtil.findObj(transform,"txt_position").GetComponent<UILabel>().text = formStr;
		for(int i=0; i<5; ++i)
		{
			CharBaseData baseData = ItemUtil.GetItemModel(inData.charaList[i].charaId) as CharBaseData;
			CharData data = new CharData( baseData , inData.charaList[i] ,
											DataManager.mCityParam , null , true );
			charIconList[i].info = data;
			if(i == inData.leaderIndex)
			{
				ProjectUtil.findObj(transform,"txt_leaderskill").GetComponent<UILabel>().text = data.leaderSkillName;
				ProjectUtil.findObj(transform,"txt_leaderskill_info").GetComponent<UILabel>().text = data.leaderSkillText;

				Transform leaderMark = ProjectUtil.findObj(transform,"mark_leader");
				Vector3 pos = leaderMark.localPosition;
				// Only x is copied, so the mark keeps its own y and z.
				pos.x = ProjectUtil.findObj(transform,"icon_chara"+(i+1).ToString("D2")).localPosition.x;
				leaderMark.localPosition = pos;
			}
		}
	}
}
