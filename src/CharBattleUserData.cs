using System;

/// <summary>
/// 戦闘シーンに渡すユーザ情報
/// </summary>
[Serializable]
public class CharBattleUserData
{
	/// <summary>レベル</summary>
	public int level;

	/// <summary>ユーザ経験値</summary>
	public int exp;

	/// <summary>報酬経験値</summary>
	public int reward;

	/// <summary>
	/// NOTICE:チュートリアル抜けたあとでMasterDataManager::LoadAsync終わらせてるから、設定時に初期化する
	/// </summary>
	[NonSerialized]
	public int tacticalForm;

	/// <summary>
	/// NOTICE:チュートリアル抜けたあとでMasterDataManager::LoadAsync終わらせてるから、設定時に初期化する。serializedしない
	/// </summary>
	[NonSerialized]
	public int tacticalFormLevel;

	/// <summary>
	/// NOTICE:チュートリアル抜けたあとでMasterDataManager::LoadAsync終わらせてるから、設定時に初期化する。serializedしない
	/// </summary>
	[NonSerialized]
	public int tacticalFormExp;

	/// <summary>
	/// デフォルトコンストラクタ
	/// </summary>
	public CharBattleUserData()
	{
		level = 1;
		exp = 0;
		reward = 0;
		// -1 marks no tactical form chosen.
		tacticalForm = -1;
		tacticalFormLevel = tacticalFormExp = 0;
	}

	/// <summary>
	/// コピーコンストラクタ
	/// </summary>
	/// <param name="inData"></param>
	public CharBattleUserData(CharBattleUserData inData)
	{
		level = inData.level;
		exp = inData.exp;
		reward = inData.reward;
		// The copy drops the tactical form values on purpose; they are not serialized and are set
		// again when the data is assigned.
		tacticalForm = -1;
		tacticalFormLevel = tacticalFormExp = 0;
	}
}
