using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PluginTests
{
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

	static object Get(object obj, string field)
	{
		return obj.GetType().GetField(field, Private | BindingFlags.Public).GetValue(obj);
	}

	// MultiDataManager as SceneCoopMatching sets it up (its own object, Initialize, the player's slot).
	static MultiDataManager Multi()
	{
		MultiDataManager multi = new GameObject("MultiDataManager").AddComponent<MultiDataManager>();
		multi.Initialize();
		multi.MyIndex = 0;
		return multi;
	}

	// What SendData does before it hands the bytes to the native matching library (not on this
	// machine): the game's packer packs the pending data.
	static byte[] Pack(MultiDataManager multi, string pending)
	{
		object packer = Get(multi, "packer");
		return (byte[])packer.GetType().GetMethod("PackSingleObject").Invoke(packer, new[] { Get(multi, pending) });
	}

	// RecvData's read: the packet in a zero-filled buffer of MAX_BYTE_NUM bytes, unpacked by the packer.
	static object Receive(MultiDataManager multi, byte[] packet)
	{
		byte[] buffer = new byte[400];
		Array.Copy(packet, buffer, packet.Length);
		object packer = Get(multi, "packer");
		return packer.GetType().GetMethod("UnpackSingleObject").Invoke(packer, new object[] { buffer });
	}

	// The sent data's echo that ProjectUpdate unpacks and reflects (SendData queues it).
	static void Echo(MultiDataManager multi, byte[] packet)
	{
		Type historyType = typeof(MultiDataManager).GetNestedType("SendHistory", BindingFlags.NonPublic);
		object history = Activator.CreateInstance(historyType);
		historyType.GetField("data").SetValue(history, packet);
		object queue = Get(multi, "sendHistory");
		queue.GetType().GetMethod("Enqueue").Invoke(queue, new[] { history });
	}

	[Fact]
	public void MultiDataChatAndPlayerInfoRoundTrip()
	{
		Engine.Fresh();
		MultiDataManager multi = Multi();
		UserData user = new UserData();
		user.name = "Alice";
		user.userLevel = 42;
		user.friendId = "F123";
		CharBattleEditDatas deck = new CharBattleEditDatas();
		UserCharaData chara = new UserCharaData();
		chara.charaId = 1005;
		chara.level = 60;
		chara.promoteItem = new bool[] { true, false, true };
		chara.equipAccessory = new int[] { 7, 0, 0, 9 };
		chara.insertTimeTick = 636000000000000000L;
		deck.charDataList = new List<UserCharaData> { chara };
		deck.mediumList = new List<UserMediumData> { new UserMediumData(3001) };
		deck.leader = 0;
		deck.MatchingIndex = 1;
		MultiDataManager.MultiUserOption option = new MultiDataManager.MultiUserOption();
		option.skipSoulArtsAuth = true;

		multi.ReqSendChat(1, 20);
		multi.ReqSendPlayerInfo(true, 1, MediumData.MATCHING_CLASS.HEALER, deck, user, option);
		byte[] chatPacket = Pack(multi, "multiDataNoDc");
		byte[] infoPacket = Pack(multi, "multiDataDc");
		Assert.True(infoPacket.Length <= 400);

		object chat = Receive(multi, chatPacket);
		Assert.Equal("XRPY", Get(chat, "header"));
		object stamp = ((IList)Get(chat, "chatData"))[0];
		Assert.Equal((byte)1, Get(stamp, "playerPos"));
		Assert.Equal(20, Get(stamp, "stampId"));

		Echo(multi, infoPacket);
		multi.ProjectUpdate(0f);
		Assert.True(multi.GetMultiReadyState(1));
		Assert.Equal("Alice", multi.GetMultiUserData(1).userName);
		Assert.Equal(42, multi.GetMultiUserData(1).userLevel);
		Assert.Equal("F123", multi.GetMultiUserData(1).friendId);
		Assert.True(multi.SkipSoulArtsAuth);
		CharBattleEditDatas got = multi.GetMultiDeckData(1);
		Assert.Equal(MediumData.MATCHING_CLASS.HEALER, got.matchingClass);
		Assert.Equal(1, got.MatchingIndex);
		Assert.Equal(1005, got.charDataList[0].charaId);
		Assert.Equal(60, got.charDataList[0].level);
		Assert.Equal(new[] { true, false, true }, got.charDataList[0].promoteItem);
		Assert.Equal(new[] { 7, 0, 0, 9 }, got.charDataList[0].equipAccessory);
		Assert.Equal(636000000000000000L, got.charDataList[0].insertTimeTick);
		Assert.Equal(3001, got.mediumList[0].charaId);
	}

	// The game's save files read anew, as at the app's next start (PlayerPrefsCustom is made on
	// first use and reads its files then).
	static void RestartPrefs()
	{
		typeof(PlayerPrefsCustom).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	[Fact]
	public void OptionsSavedAreLoadedAtTheNextStart()
	{
		Engine.Fresh();
		RestartPrefs();
		OptionData saved = new OptionData();
		saved.volumeBgm = 3;
		saved.notifyEvent = false;
		saved.senarioText = 2;
		saved.loginBonusAllSkip = true;
		saved.Save();

		RestartPrefs();
		OptionData loaded = new OptionData();
		loaded.Load();
		Assert.Equal(3, loaded.volumeBgm);
		Assert.False(loaded.notifyEvent);
		Assert.Equal(2, loaded.senarioText);
		Assert.True(loaded.loginBonusAllSkip);
		Assert.Equal(OptionData.VOLUME_MAX, loaded.volumeSe);
	}

	// Nothing saved yet (a first start): the options fall back to their defaults and a master
	// table counts as loaded, empty, so the boot does not wait on it.
	[Fact]
	public void AbsentSaveKeysGiveDefaults()
	{
		Engine.Fresh();
		RestartPrefs();
		OptionData options = new OptionData();
		options.volumeVoice = 1;
		options.notifyStamina = false;
		options.Load();
		Assert.Equal(OptionData.VOLUME_MAX, options.volumeVoice);
		Assert.True(options.notifyStamina);

		CloneMstController<MstNewsInfo> news = new CloneMstController<MstNewsInfo>(CloneMstData.ID.NEWS_INFO);
		news.LoadByStorage();
		Assert.True(news.IsLoadFinish());
		Assert.Empty(news.getList());
	}
}
