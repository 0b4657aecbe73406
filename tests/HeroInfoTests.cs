using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class HeroInfoTests
{
	static ProtocolMstCharaPromoteParam Row(int id, int gold, int[] mat, int[] num)
	{
		return new ProtocolMstCharaPromoteParam { promoteId = id, param = new int[8], matItemId = mat, matItemNum = num, gold = gold };
	}

	// DataManager as Initializer makes it; the promote and user-param masters as
	// ItemTable.Initialize builds them; the user's items and gold as the login reply copies them
	// (CopyUserData), the login counted as done.
	static void Setup(int owned10001, int owned10002, int gold)
	{
		Engine.Fresh();
		new GameObject("Main").AddComponent<DataManager>();
		DataManager.GetInstance().Initialize();
		ItemTable table = DataManager.GetItemTable();
		table.itemPromoteTable = new Dictionary<int, ItemPromoteParam>();
		foreach (ProtocolMstCharaPromoteParam row in new[] {
			Row(10001, 0, new int[0], new int[0]),
			Row(10002, 0, new int[0], new int[0]),
			// 10001 twice (1 + 1) and 10002 once; an empty slot (0) is no material.
			Row(10010, 500, new[] { 10001, 10002, 10001, 0 }, new[] { 1, 1, 1, 5 }) })
			table.itemPromoteTable.Add(row.promoteId, new ItemPromoteParam(row));
		table.itemUserParamTable = new Dictionary<int, ItemCommonData>();
		ItemDef.SetItemUserParam(ref table.itemUserParamTable);

		List<ProtocolItemData> items = new List<ProtocolItemData> { new ProtocolItemData(ItemDef.ITEM_ID_GOOLD, gold) };
		if (owned10001 > 0) items.Add(new ProtocolItemData(10001, owned10001));
		if (owned10002 > 0) items.Add(new ProtocolItemData(10002, owned10002));
		table.userData.CopyUserData(new ProtocolUserData { commonItemList = items });
		table.userData.mInit = true;
	}

	[Theory]
	[InlineData(2, 1, 500, 10010, 0)]	// enough of each, gold just enough
	[InlineData(2, 0, 500, 10010, 1)]	// 10002 not owned
	[InlineData(1, 1, 500, 10010, 2)]	// 10001: one of the two
	[InlineData(2, 1, 499, 10010, 4)]	// gold short
	[InlineData(1, 0, 0, 10010, 7)]
	[InlineData(2, 1, 500, 10099, 3)]	// no master
	public void CheckPromoteReadsTheMasterAndTheUsersItems(int owned10001, int owned10002, int gold, int promoteId, int expected)
	{
		Setup(owned10001, owned10002, gold);
		Assert.Equal(expected, SceneHeroInfo.checkPromote(promoteId));
	}

	// The soul arts text with the parameters as a hero's prefab carries them: values grown by the
	// level (level 1 = base), a colour around each, calcOnly keeping the first paragraph.
	[Fact]
	public void SoulArtsTextPutsTheGrownValues()
	{
		Engine.Fresh();
		GameObject obj = new GameObject("SoulArts");
		SoulArtsParameter damage = obj.AddComponent<SoulArtsParameter>();
		damage.actionType = SoulArtsParameter.TYPE.DAMAGE;
		damage.skillRate = 2f;
		damage.growthRate = 0.1f;
		SoulArtsParameter heal = obj.AddComponent<SoulArtsParameter>();
		heal.actionType = SoulArtsParameter.TYPE.HEAL;
		heal.healRate = 0.5f;
		heal.growthRate = 0.1f;
		SoulArtsParameter[] prm = obj.GetComponents<SoulArtsParameter>();

		Assert.Equal("A[ff0000]2.4[-]/[ff0000]0.6[-]", SceneHeroInfo.soulartsSklMsg("A{0}/{1}\n\nB", prm, 3, true, "ff0000"));
		Assert.Equal("A2/0.5\n\nB", SceneHeroInfo.soulartsSklMsg("A{0}/{1}\n\nB", prm, 1));
	}
}
