/*
 * Debug screen for browsing and playing sounds, drawn with Unity's immediate-mode GUI. Initialize
 * must run first: it sets every category volume to 1 and fills the static cue sheet list from the
 * .acb files in two sound folders. Each OnGUI call then draws volume sliders, the cue sheet list,
 * the cues of the current sheet, a voice list for voice sheets, and the stop buttons. Choosing a
 * sheet unloads the current one before the new one is loaded. Volumes are applied to SoundManager
 * on every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundTestControl : ProjectBehaviour
{
	private static string BASE_DIR = AssetManager.SOUND_FOLDER_PATH;

	private static string RESOURCEBASE_DIR = AssetManager.RESOURCE_SOUND_FOLDER_PATH;

	private float[] volume;

	private static string[] CueSheetList;

	private CriAtomExPlayback playback;

	private Vector2 scrollViewVec = Vector2.zero;

	private Vector2 scrollViewVec2 = Vector2.zero;

	private Vector2 scrollViewVec3 = Vector2.zero;

	private string soundName = string.Empty;

	private string sheet = "BGMCueSheet";

	public override void Initialize()
	{
		// One slot per SoundCategory value, indexed by the enum's int value in OnGUI.
		this.volume = new float[Enum.GetNames(typeof(SoundCategory)).Length];
		for (int i = 0; i < this.volume.Length; i++)
		{
			this.volume[i] = 1f;
		}
		// Sheet names lose their extension; entries from the first folder come first, followed by
		// the resource folder.
		string[] files = System.IO.Directory.GetFiles(SoundTestControl.BASE_DIR, "*.acb");
		string[] files2 = System.IO.Directory.GetFiles(SoundTestControl.RESOURCEBASE_DIR, "*.acb");
		SoundTestControl.CueSheetList = new string[files.Length + files2.Length];
		for (int j = 0; j < files.Length; j++)
		{
			SoundTestControl.CueSheetList[j] = System.IO.Path.GetFileNameWithoutExtension(files[j]);
		}
		for (int k = 0; k < files2.Length; k++)
		{
			SoundTestControl.CueSheetList[k + files.Length] = System.IO.Path.GetFileNameWithoutExtension(files2[k]);
		}
	}

	public void ProjectUpdate()
	{
	}

	private void OnGUI()
	{
		// Read before the sheet buttons below, so a sheet chosen in this frame shows its cues only
		// from the next frame on.
		List<string> cueNameList = SoundManager.GetCueNameList(this.sheet);
		GUILayout.BeginArea(new Rect(300f, 70f, 300f, 120f), string.Empty);
		foreach (object obj in Enum.GetValues(typeof(SoundCategory)))
		{
			SoundCategory soundCategory = (SoundCategory)obj;
			GUILayout.BeginVertical(new GUILayoutOption[0]);
			GUILayout.Label(Enum.GetName(typeof(SoundCategory), soundCategory) + " Volume " + this.volume[(int)soundCategory].ToString("0.00"), new GUILayoutOption[0]);
			this.volume[(int)soundCategory] = GUILayout.HorizontalSlider(this.volume[(int)soundCategory], 0f, 1f, new GUILayoutOption[0]);
			SoundManager.SetCategoryVolume(soundCategory, this.volume[(int)soundCategory]);
			GUILayout.EndVertical();
		}
		GUILayout.EndArea();
		GUI.Label(new Rect(10f, 10f, 180f, 20f), "Cue : " + this.sheet);
		// Each button sits 20 pixels below the last, starting at 20, so the content height is 20
		// per entry plus 10.
		this.scrollViewVec = GUI.BeginScrollView(new Rect(10f, 40f, 220f, 200f), this.scrollViewVec, new Rect(10f, 10f, 100f, (float)(20 * SoundTestControl.CueSheetList.Length + 10)));
		int num = 1;
		foreach (string text in SoundTestControl.CueSheetList)
		{
			if (GUI.Button(new Rect(10f, (float)(20 * num), 200f, 20f), text.ToString()))
			{
				SoundManager.UnloadCueSheet(this.sheet);
				this.sheet = text;
				SoundManager.LoadCueSheet(this.sheet);
			}
			num++;
		}
		GUI.EndScrollView();
		// With no cue list for the current sheet, the frame ends here, and the voice panel and the
		// stop buttons are not drawn either.
		if (cueNameList == null)
		{
			return;
		}
		GUI.Label(new Rect(10f, 250f, 180f, 20f), "Sound : " + this.soundName);
		this.scrollViewVec2 = GUI.BeginScrollView(new Rect(10f, 270f, 220f, 200f), this.scrollViewVec2, new Rect(10f, 10f, 100f, (float)(20 * cueNameList.Count + 10)));
		num = 1;
		foreach (string text2 in cueNameList)
		{
			if (GUI.Button(new Rect(10f, (float)(20 * num), 200f, 20f), text2))
			{
				// Cues named with the srb_bgm prefix go to the BGM player with three 2000
				// arguments; others play as one-shots whose playback is kept for the stop button.
				if (text2.StartsWith("srb_bgm"))
				{
					SoundManager.PlayBGM(text2, 2000, 2000, 2000);
				}
				else
				{
					this.playback = SoundManager.Play(text2, false, null, false);
				}
				this.soundName = text2;
			}
			num++;
		}
		GUI.EndScrollView();
		// Voice sheets pick their enum by prefix: cv_2 uses MEDIUM_VOICE_TYPE, cv_3 uses
		// PVPMEDIUM_VOICE_TYPE, and any other cv_ sheet uses VOICE_TYPE.
		if (this.sheet.StartsWith("cv_"))
		{
			Type type = typeof(VOICE_TYPE);
			if (this.sheet.StartsWith("cv_2"))
			{
				type = typeof(MEDIUM_VOICE_TYPE);
			}
			else if (this.sheet.StartsWith("cv_3"))
			{
				type = typeof(PVPMEDIUM_VOICE_TYPE);
			}
			this.scrollViewVec3 = GUI.BeginScrollView(new Rect(300f, 270f, 550f, 200f), this.scrollViewVec3, new Rect(10f, 10f, 100f, (float)(20 * Enum.GetValues(type).Length + 10)));
			num = 1;
			foreach (object obj2 in Enum.GetValues(type))
			{
				Enum @enum = (Enum)obj2;
				// Entries equal to these NONE values get no button and take no row.
				if (!@enum.Equals(VOICE_TYPE.NONE))
				{
					if (!@enum.Equals(MEDIUM_VOICE_TYPE.NONE))
					{
						if (GUI.Button(new Rect(10f, (float)(20 * num), 200f, 20f), @enum.ToString()))
						{
							if (type == typeof(VOICE_TYPE))
							{
								SoundManager.PlayVoice(this.sheet, (VOICE_TYPE)@enum);
							}
							else if (type == typeof(MEDIUM_VOICE_TYPE))
							{
								SoundManager.PlayVoice(this.sheet, (MEDIUM_VOICE_TYPE)@enum);
							}
							else if (type == typeof(PVPMEDIUM_VOICE_TYPE))
							{
								SoundManager.PlayVoice(this.sheet, (PVPMEDIUM_VOICE_TYPE)@enum);
							}
						}
						GUI.TextArea(new Rect(220f, (float)(20 * num), 300f, 20f), SoundManager.GetVoiceStr(this.sheet, (VOICE_TYPE)@enum));
						num++;
					}
				}
			}
			GUI.EndScrollView();
		}
		if (GUI.Button(new Rect(400f, 10f, 200f, 20f), "stop"))
		{
			// Stops only the last one-shot started above; BGM has its own button.
			SoundManager.Stop(this.playback);
		}
		if (GUI.Button(new Rect(400f, 30f, 200f, 20f), "bgm stop"))
		{
			SoundManager.StopBGM();
		}
		// The button's label shows the BGM player's current status; clicking it does nothing.
		if (GUI.Button(new Rect(400f, 50f, 200f, 20f), SoundManager.getBgmPlayer().GetStatus().ToString()))
		{
		}
	}
}
