/*
 * Holds the player's option settings, stores them as JSON under a fixed key in slot 1 of
 * PlayerPrefsCustom, and applies volume and screen orientation to the engine. The constructor
 * fills in defaults through Initialize. Load replaces the values from storage, or with defaults
 * when nothing is stored, and then calls Reflect. Save writes the JSON and flushes it, and
 * SaveNotify hands Save to a network command.
 */
using UnityEngine;
using LitJson;

//! オプションデータ
public class OptionData
{
	private static readonly string PREFIX_OPTION    = "Opntion";	//!< プレフィックス

	// Not readonly: LitJson writes the public static fields too and sets them back on Load, which
	// .NET refuses for a readonly one.
	public static byte            VOLUME_MAX        = 10;
	/// <summary>
	/// Declared after VOLUME_MAX, so it reads 10 when the type initializes, which makes full volume
	/// the default; later changes to VOLUME_MAX do not update it.
	/// </summary>
	private static readonly byte  VOLUME_DEF        = VOLUME_MAX;

	//===============================================

	//! コンストラクタ
	public OptionData()
	{
		Initialize();
	}

	//! コピー
	public void CopyOptionData(OptionData data)
	{
		// Copies field by field, so anyone holding this instance sees the loaded values without
		// the reference changing.
		this.battleOption = data.battleOption;
		this.dispPosition = data.dispPosition;
		this.dispQuality = data.dispQuality;
		this.notifyStamina = data.notifyStamina;
		this.notifyFacility = data.notifyFacility;
		this.notifyGuerrillaQuest = data.notifyGuerrillaQuest;
		this.notifyEvent = data.notifyEvent;
		this.notifyInformation = data.notifyInformation;
		this.senarioText = data.senarioText;
		this.volumeBgm = data.volumeBgm;
		this.volumeSe = data.volumeSe;
		this.volumeVoice = data.volumeVoice;
		this.loginBonusAllSkip = data.loginBonusAllSkip;
		this.matchingFilter = data.matchingFilter;
	}

	//! 初期化
	public void Initialize()
	{
		battleOption.Initialize();
		this.dispPosition = 0;
		this.dispQuality = 1;
		this.notifyStamina = true;
		this.notifyFacility = true;
		this.notifyGuerrillaQuest = true;
		this.notifyEvent = true;
		this.notifyInformation = true;
		this.senarioText = 0;
		this.volumeBgm = VOLUME_DEF;
		this.volumeSe = VOLUME_DEF;
		this.volumeVoice = VOLUME_DEF;
		this.loginBonusAllSkip = false;
		this.matchingFilter.Initialize();
	}

	//! 反映
	public void Reflect()
	{
		ReflectVolume(SoundCategory.BGM, volumeBgm);
		ReflectVolume(SoundCategory.SE, volumeSe);
		ReflectVolume(SoundCategory.VOICE, volumeVoice);
		ReflectOrientation(dispPosition);
	}

	//! 音量反映
	public static void ReflectVolume(SoundCategory inKind, int inVolume)
	{
		// Casts to float before dividing so the level becomes a fraction: 7 / 10 gives 0.7 rather
		// than the integer result 0.
		SoundManager.SetCategoryVolume(inKind, (float)inVolume / VOLUME_MAX);
	}

	//! 表示向き反映
	public static void ReflectOrientation(int inPosition)
	{
		// 1 and 2 lock the screen to one landscape side; 0 and any other value fall back to
		// auto-rotation.
		switch (inPosition)
		{
			case 1: Screen.orientation = ScreenOrientation.LandscapeLeft;		break;
			case 2: Screen.orientation = ScreenOrientation.LandscapeRight;		break;
			default: Screen.orientation = ScreenOrientation.AutoRotation;		break;
		}
	}

	//! 読み込み
	public void Load()
	{
		string json = PlayerPrefsCustom.GetInstance().mPlayerPrefsList[1].GetString(PREFIX_OPTION);
		// When nothing is stored, defaults are used instead of parsing.
		if (json != null)
		{
			OptionData data = JsonMapper.ToObject<OptionData>(json);
			CopyOptionData(data);
		}
		else
		{
			Initialize();
		}

		// Runs on both paths so the engine matches whichever values were just set.
		Reflect();
	}

	//! 保存
	public void Save()
	{
		string json = LitJson.JsonMapper.ToJson(this);
		PlayerPrefsCustom.GetInstance().mPlayerPrefsList[1].SetString(PREFIX_OPTION, json);
		PlayerPrefsCustom.GetInstance().mPlayerPrefsList[1].Flush();
	}

	//! 保存通知
	public int SaveNotify()
	{
		// Save is passed as a delegate, not called here, so the local write is left to the
		// command; the request's result is returned unchanged.
		return NetworkManager.Request(new OptionSetCmd(this, Save));
	}

	//===============================================
	//===============================================

	//! 戦闘設定
	public BattleOptionData battleOption;

	//! 表示向き
	public byte dispPosition;
	//! 表示品質
	public byte dispQuality;

	//! 通知（スタミナ回復）
	public bool notifyStamina;
	//! 通知（施設強化完了）
	public bool notifyFacility;
	//! ゲリラクエスト開始
	public bool notifyGuerrillaQuest;
	//! 通知（イベント開始）
	public bool notifyEvent;
    //! 通知（お知らせ追加）
    public bool notifyInformation;

	//! シナリオテキスト速度
	public byte senarioText;
	//! 音量（BGM）
	public byte volumeBgm;
	//! 音量（SE）
	public byte volumeSe;
	//! 音量（ボイス）
	public byte volumeVoice;

	//! ログインボーナス全スキップ
	public bool loginBonusAllSkip = false;

	//! マッチングフィルタ
	public MatchingFilterData matchingFilter;
}
