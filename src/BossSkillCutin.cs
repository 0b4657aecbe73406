/*
 * Shows a boss skill cut-in with the boss card and skill name over two AE animations.
 * ProjectUpdate advances both by hand, keeps them in sync and stops when the main one ends. The
 * preparation time passed to StartCutin stretches one section of the animation.
 */
using UnityEngine;
using AEAuth3;

public class BossSkillCutin : CutinController
{
	UISprite cardSprite;
	CharAtlasManager charAtlasManager;
	NGUIAEImage aeAnim;
	NGUIAEImage addAnim;
	UILabel skillName;
	float animSpeedPreparation;

	public BossSkillCutin()
	{
	}

	public void Initialize(GameObject inAnimeObj, CharAtlasManager inCharAtlasManager, string inSe)
	{
		base.Initialize (inAnimeObj, inSe);

		cardSprite = ProjectUtil.GetComponentFromObj<UISprite>(AnimObj, "Card");
		charAtlasManager = inCharAtlasManager;

		aeAnim = ProjectUtil.GetComponentFromObj<NGUIAEImage>(AnimObj, "CutinBoss");
		addAnim = ProjectUtil.GetComponentFromObj<NGUIAEImage>(AnimObj, "CutinBoss_Add");
		aeAnim.autoPlay = false;
		addAnim.autoPlay = false;
		aeAnim.Stop();
		addAnim.Stop();
		skillName = ProjectUtil.GetComponentFromObj<UILabel>(AnimObj, "txt_bossskill");

		animSpeedPreparation = 1.0f;
	}

	public void StartCutin(int inBossId, string inSkillName, float inPreparationTime)
	{
		var cardName = CharBattleGUIManager.CreateCardName(inBossId);
		cardSprite.atlas = charAtlasManager.GetCharAtlas(inBossId);
		cardSprite.spriteName = cardName + "_big";
		skillName.text = inSkillName;

		// Fits the 0.35 seconds between play times 0.15 and 0.5 into the preparation time: 0.7
		// seconds gives half speed, and 0.35 or less plays at normal speed.
		if (inPreparationTime > 0.35f)
		{
			animSpeedPreparation = 0.35f / inPreparationTime;
		}
		else
		{
			animSpeedPreparation = 1.0f;
		}

		StartCutin();
	}

	public override void ProjectUpdate(float deltaTime)
	{
		if (isPlaying == true)
		{
			if (aeAnim.IsPlaying() == true)
			{
				float rate = 1.0f;
				// Only this window runs at the slowed rate; the rest of the animation plays in
				// real time.
				if (aeAnim.playTime >= 0.15f && aeAnim.playTime <= 0.5f)
				{
					rate = animSpeedPreparation;
				}
				aeAnim.playTime = Mathf.Min(aeAnim.playTime + deltaTime * rate, aeAnim.playOutTime);
				// The additive layer copies the main layer's time instead of advancing on its own.
				addAnim.playTime = aeAnim.playTime;
			}
			else
			{
				StopCutin();
			}
		}
	}

	public override void StartCutin()
	{
		AnimObj.SetActive(true);
		cardSprite.gameObject.SetActive(true);
		aeAnim.Play();
		addAnim.Play();

		//SE
		if (!string.IsNullOrEmpty(seName))
		{
			SoundManager.Play(seName);
		}

		isPlaying = true;
	}

	public override void StopCutin()
	{
		aeAnim.Stop();
		addAnim.Stop();
		cardSprite.atlas = null;
		cardSprite.gameObject.SetActive(false);
		AnimObj.SetActive(false);

		isPlaying = false;
	}
	
	public void SetActive(bool isActive)
	{
		if (isPlaying == true)
		{
			gameObject.SetActive(isActive);
		}
	}
}
