/*
 * Declares the void callback delegate types that receive data such as user, deck, item, quest,
 * gacha, purchase and guild chat results. A caller passes a method matching one of these
 * signatures, and the code holding the delegate invokes it with the result. Most take one value,
 * list, dictionary or response object. CbNoahIdSetResult, CbSetUserDeck and CbSetUserEventData
 * take two, CbSetQuestEndData takes seven, and CbSetItemContinue and CbSaveOption take none.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public delegate void CbUserStatus( ProtocolUserStatus stat );
public delegate void CbSetRegistedDorbetorId( string dorbetorId );
public delegate void CbNoahIdSetResult( int result, string friendId );
public delegate void CbSetResult( int result );
public delegate void CbSetEventData ( EventData eventData );
public delegate void CbSetMikoPresentStat ( int stat );
public delegate void CbSetHeroGrowStatus ( int status );

public delegate void CbSetUserMediumList ( List<UserMediumData> list );
public delegate void CbSetUserMediumData ( UserMediumData ucd );
public delegate void CbSetUserDeck(List<UserDeck> list, int mainDeckIndex);
public delegate void CbSetUserDeckMulti ( List<UserDeckMulti> list );
public delegate void CbSetUserDeckPvp ( List<UserDeckPvp> list );
/// <summary>
/// Unlike the list callbacks around it, tactical forms arrive in a Dictionary keyed by int, so a
/// handler looks them up by key rather than by position.
/// </summary>
public delegate void CbSetUserTacticalFormList ( Dictionary<int, ProtocolUserTacticalForm> list );
public delegate void CbSetUserTacticalFormData ( ProtocolUserTacticalForm putf );

public delegate void CbSetUserItemList(List<ProtocolItemData> list);
public delegate void CbSetUserItem(ProtocolItemData item);
public delegate void CbSetUserCharaList(List<UserCharaData> list);
public delegate void CbSetUserCharadata(UserCharaData ucd);

/// <summary>
/// Each int key maps to its own list of MediumLevel entries, so one call delivers several groups at
/// once.
/// </summary>
public delegate void CbSetBaseMediumLevel(Dictionary<int,List<MediumLevel>> list); 
/// <summary>
/// Delivers the quest end data in one call: the ints before and after, a level-up result, an event
/// reward, a star count, an item list and the full QuestEndResponse. A handler can still read
/// response fields that are not passed separately.
/// </summary>
public delegate void CbSetQuestEndData (
	int                            before
  , int                            after
  , ProtocolUserLevelUpResult      result
  , QuestEndEventReward            eventReward
  , int                            starNum
  , List<ProtocolItemData>         itemDataList
  , QuestEndResponse               res
);


public delegate void CbSetUserCityFacilityList(List<UserCityFacility> list);
public delegate void CbSetUserEventData( UserEventData userEventData , EventInfoResponse res);


public delegate void CbSetAppConifg(AppConfigResponse res); 

public delegate void CbSetItemStamina(List<ProtocolItemStaminaData> list);
public delegate void CbSetItemContinue(); 
public delegate void CbSetItemQuestKey(List<ProtocolItemQuestKeyData> list);
public delegate void CbSetItemHeroExp(List<ProtocolItemHeroExpData> list); 
public delegate void CbSetItemHeroLimitOver(List<ProtocolItemHeroLimitOverData> list); 
public delegate void CbSetItemMikoPresent(List<ProtocolItemMikoPresentData> list);
public delegate void CbSetItemGachaTicket(List<ProtocolItemGachaTicketData> list);

public delegate void CbSetItemEffectFinishTime(DateTime time);


public delegate void CbSetAppConifgByTime(long startTime);
public delegate void CbQuestStart(QuestStartData data);
public delegate void CbQuestSubStaminaResult(int result);


/// <summary>
/// This and the next callback take the nested Response class of a command type, so a change to that
/// class changes what these handlers receive.
/// </summary>
public delegate void CbQuestOpenCheck(QuestOpenCheckCmd.Response data);
public delegate void CbSaleResult(UserItemSaleCmd.Response res);

public delegate void CbGachaInfoResult(UserGachaInfoCmd.Response respons);
public delegate void CbGachaActionResult(UserGachaActionCmd.Response respons);
public delegate void CbPurchaseInfoResult(UserPurchaseInfoCmd.Response respons);
public delegate void CbPurchaseActionResult(UserPurchaseActionCmd.Response respons);
public delegate void CbLoginBonusData(LoginBonusCmd.Response loginBonus);
public delegate void CbAppFirstCmdResult(AppFirstCmd.Response respons);

public delegate void CbSaveOption();

public delegate void CbUserData(ProtocolUserData data);

public delegate void CbUserCityFacilityList(ProtocolUserCityData protocolUserCityData);
public delegate void CbUserCityActionResult(ProtocolCityActionResultData result);


public delegate void CbUserChallengeResult(UserChallengeCmd.Response respons);

public delegate void CbAtomRewardCmdResult(AtomRewardCmd.Response respons);

public delegate void CbUserNewsInfoResult(UserNewsInfoCmd.Response respons);

public delegate void CbUpdateChatData(GuildChatData inData);
