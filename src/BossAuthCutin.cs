/*
 * Shows the boss introduction cut-in: the boss name sprites, the name and loop animations, and,
 * when the object has a raid section, up to three supporting users with their character, name and
 * damage. The StartCutin overload fills the sprites and the support panel, then calls the
 * parameterless StartCutin to start the animations. ProjectUpdate stops the cut-in once
 * AuthManager reports nothing playing, unless a next cut-in is set. StopCutin clears the atlases,
 * hides everything and starts the next cut-in.
 */
using UnityEngine;
using System;
using AEAuth3;

public class BossAuthCutin : CutinController
{
	UISprite cardSprite;
	UISprite cardAddSprite;
	CharAtlasManager charAtlasManager;
	NGUIAEImage nameAnim;
	NGUIAEImage loopAnim;
	NGUIAEImage raidSupportAnim;
	float raidSupportAnimLength;
	/// <summary>
	/// UI widgets for one support slot; the parent of the name label is shown or hidden as that
	/// slot's info panel.
	/// </summary>
	struct RaidSupportInfo
	{
		public UILabel name;
		public UISprite char2d;
		public UILabel damage;
	};
	RaidSupportInfo[] raidSupportList;

	public BossAuthCutin()
	{
	}

	public void Initialize(GameObject inAnimeObj, CharAtlasManager inCharAtlasManager, CutinController inNext)
	{
		base.Initialize (inAnimeObj, string.Empty, inNext);

		cardSprite = ProjectUtil.GetComponentFromObj<UISprite>(AnimObj, "fnt_bossname");
		cardAddSprite = ProjectUtil.GetComponentFromObj<UISprite>(AnimObj, "fnt_bossname_add");
		charAtlasManager = inCharAtlasManager;
		cardSprite.gameObject.SetActive(false);
		cardAddSprite.gameObject.SetActive(false);

		nameAnim = ProjectUtil.GetComponentFromObj<NGUIAEImage>(AnimObj, "BossName");
		loopAnim = ProjectUtil.GetComponentFromObj<NGUIAEImage>(AnimObj, "Loop");
		nameAnim.Stop();
		loopAnim.Stop();

		AnimObj.transform.Find("Fade").gameObject.SetActive(false);

		// The raid section is optional; without it raidSupportAnim stays null, and each later raid
		// step checks for that.
		var updRaid = AnimObj.transform.Find("RaidBossCutIn");
		if (updRaid != null)
		{
			raidSupportList = new RaidSupportInfo[3];
			for (int i = 0; i < 3; i++)
			{
				// Slots are looked up as Info01 to Info03 and Char01 to Char03 through the
				// two-digit format.
				var temp = updRaid.Find("Info" + (i + 1).ToString("D2"));
				raidSupportList[i].char2d = ProjectUtil.GetComponentFromObj<UISprite>(updRaid, "Char" + (i + 1).ToString("D2"));
				raidSupportList[i].name = ProjectUtil.GetComponentFromObj<UILabel>(temp, "txt_username");
				raidSupportList[i].damage = ProjectUtil.GetComponentFromObj<UILabel>(temp, "num_damage");
			}
			raidSupportAnim = ProjectUtil.GetComponentFromObj<NGUIAEImage>(updRaid, "Auth");
			// Keeps the authored out time, because StartCutin overwrites playOutTime when there
			// are one or two supporters.
			raidSupportAnimLength = raidSupportAnim.playOutTime;
			raidSupportAnim.autoPlay = true;
			raidSupportAnim.playLoop = false;
			updRaid.gameObject.SetActive(false);
		}
		else
		{
			raidSupportAnim = null;
		}
	}

	public void StartCutin(CharController inChar, CharBattleQuestData.RaidSupportUser[] inRaidSuppotUserList)
	{
		//テクスチャを指定
		if (inChar != null) {
			// For Id 12 the sprite is fnt_0012 and the additive sprite is fnt_0012_add, both taken
			// from that character's atlas.
			var spriteName = "fnt_" + inChar.Id.ToString ("D4");
			cardSprite.atlas = charAtlasManager.GetCharAtlas (inChar.Id);
			cardSprite.spriteName = spriteName;
			cardAddSprite.atlas = cardSprite.atlas;
			cardAddSprite.spriteName = spriteName + "_add";
		} else {
			cardSprite.atlas = null;
			cardAddSprite.atlas = null;
		}

		if (raidSupportAnim != null)
		{
			if (inRaidSuppotUserList != null && inRaidSuppotUserList.Length > 0)
			{
				for (int i = 0; i < raidSupportList.Length; i++)
				{
					// Only the first three supporters are shown; slots beyond the list length are
					// cleared and hidden.
					if (i < inRaidSuppotUserList.Length)
					{
						//アトラスID設定
						raidSupportList[i].char2d.atlas = charAtlasManager.GetCharAtlas(inRaidSuppotUserList[i].charId);
						raidSupportList[i].char2d.spriteName = "card_" + inRaidSuppotUserList[i].charId.ToString("D4") + "_big";
						raidSupportList[i].name.text = inRaidSuppotUserList[i].name;
						raidSupportList[i].damage.text = inRaidSuppotUserList[i].damage.ToString();
						raidSupportList[i].char2d.gameObject.SetActive(true);
						raidSupportList[i].name.transform.parent.gameObject.SetActive(true);
					}
					else
					{
						raidSupportList[i].char2d.atlas = null;
						raidSupportList[i].char2d.gameObject.SetActive(false);
						raidSupportList[i].name.transform.parent.gameObject.SetActive(false);
					}
				}

				//ゲージを満タンにしておく
				if (inChar != null && inChar.GuiHud != null)
				{
					inChar.GuiHud.GaugeAnimHp = 1.0f;
				}

				// Rewinds to the in point so that each start replays the animation. One supporter
				// plays to 0.8 and two play to 1.6; three or more use the stored full out time.
				raidSupportAnim.playTime = raidSupportAnim.playInTime;
				//支援者分の長さでアニメさせる
				if (1 == inRaidSuppotUserList.Length)
				{
					raidSupportAnim.playOutTime = 0.8f;
				}
				else if (2 == inRaidSuppotUserList.Length)
				{
					raidSupportAnim.playOutTime = 1.6f;
				}
				else
				{
					raidSupportAnim.playOutTime = raidSupportAnimLength;
				}
				raidSupportAnim.transform.parent.gameObject.SetActive(true);
				SoundManager.Play("srb_se_ui_guildmember_cutin", false);
			}
			else
			{
				raidSupportAnim.transform.parent.gameObject.SetActive(false);
			}
		}
		StartCutin();
	}

	public override void ProjectUpdate(float deltaTime)
	{
		// While a next cut-in is set, this never stops the cut-in; only a StopCutin call does, and
		// that call starts the next cut-in.
		if(isPlaying && nextCutin == null && AuthManager.IsPlaying() == false)
		{
			StopCutin();
			isPlaying = false;
		}
	}

	public override void StartCutin()
	{
		AnimObj.SetActive(true);
		cardSprite.gameObject.SetActive(true);
		cardAddSprite.gameObject.SetActive(true);
		nameAnim.Play();
		loopAnim.Play();
		isPlaying = true;
	}

	public override void StopCutin()
	{
		nameAnim.Stop();
		loopAnim.Stop();
		cardSprite.atlas = null;
		cardSprite.gameObject.SetActive(false);
		cardAddSprite.atlas = null;
		cardAddSprite.gameObject.SetActive(false);
		if (raidSupportAnim != null)
		{
			for (int i = 0; i < raidSupportList.Length; i++)
			{
				raidSupportList[i].char2d.atlas = null;
			}
			raidSupportAnim.transform.parent.gameObject.SetActive(false);
		}
		AnimObj.SetActive(false);
		// The next cut-in starts only if this one was playing, so a repeated StopCutin does not
		// start it twice.
		if (isPlaying == true)
		{
			if (nextCutin != null)
			{
				nextCutin.StartCutin();
			}
			isPlaying = false;
		}
	}
}
