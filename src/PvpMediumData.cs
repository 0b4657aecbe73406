
/// <summary>
/// ミコの魂のデータ
/// </summary>
public class PvpMediumData : ProjectBehaviour , ItemModel
{
	/// <summary>
	/// Soul arts data extended with a DB id, a character name and a level.
	/// </summary>
	public class PvpSoulArts : CharBaseData.SoulArtsData
	{
		public int				id;							// 識別番号（DB）
		public string			charName;				// キャラ名
		public int				level;					// レベル

		public PvpSoulArts()
		{
		}

		public PvpSoulArts(CharBaseData.SoulArtsData inData, int inId, string inCharName, int inLevel)
			: base(inData)
		{
			id = inId;
			charName = inCharName;
			level = inLevel;
		}
	}

	public class PvpAbility : CharBaseData.AbilityData
	{
		public int level;						// レベル

		public PvpAbility()
		{
		}

		/// <summary>
		/// Without an explicit level, the ability starts at level 1.
		/// </summary>
		public PvpAbility(CharBaseData.AbilityData inData)
			: base(inData)
		{
			level = 1;
		}

		public PvpAbility(CharBaseData.AbilityData inData, int inLevel)
			: base(inData)
		{
			level = inLevel;
		}
	}

	public int						id;								// ID
	public string					charName;					// 名前
	public string					eponymName;				// 呼び名
	public CharBaseData.SoulArtsData	pvpSoulArts;	// アーツ
	public CharController.RARELITY	rarelity;			// レアリティ
	public int						filterId;					// フィルタリングの識別子

// Serializableクラスに必ずInitializeを実装
	public override void Initialize()
	{
	}

	public int GetItemId()
	{
		return id;
	}

	public ItemKind GetItemKind()
	{
		return ItemKind.CHARA;
	}

	public string GetItemName()
	{
		return charName;
	}

	public string GetItemInfo()
	{
		return string.Empty;
	}

	public int GetRarity()
	{
		return (int)rarelity;
	}

	public int GetStackMax()
	{
		return 1;
	}

	public UIAtlas GetIconAtlas()
	{
		return null;
	}

	public string GetIconName()
	{
		return string.Empty;
	}

	public bool IsSceneItemView()
	{
		return false;
	}

	/// <summary>
	/// The sale price comes from the rarity master table held by the PvP medium manager.
	/// </summary>
	public int GetSalePrice()
	{
		return DataManager.GetPvpMediumManager().GetPvpMediumRarity(rarelity).selPrice;
	}

	public long GetEndTime()
	{
		return 0;
	}

	/// <summary>
	/// True for ids 3900 through 3999 inclusive, so 3950 counts and 4000 does not. For these ids
	/// the rich card hides the arts, the ability slots and the formation, and shows no attribute
	/// icon.
	/// </summary>
	public bool IsAlmightySoulArts()
	{
		return (3900 <= id) && (id <= 3999);
	}
}
