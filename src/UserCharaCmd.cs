/*
 * Loads the user's whole character setup from one reply and spreads it over several callbacks.
 * GetRequestData creates a fresh request each time it is called, and that request carries only its
 * cmd string. ProcessData maps the reply, converts each protocol list into client types and calls
 * back in a fixed order: characters, mediums, the main, tower and prove decks, multi decks, PvP
 * decks, medium levels grouped by character, and then tactical forms. The character, medium and
 * tactical form callbacks get empty collections when their list is missing, while each deck
 * callback runs only when its list is present.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// ※キャラクター情報要求
public class UserCharaCmd : AbstractCmd
{
    private UserCharaRequest req;

    private UserCharaResponse res;

    private CbSetUserCharaList cbCharaList;
    private CbSetUserMediumList cbMediumList;
    private CbSetUserDeck cbUserDeck;
    private CbSetUserDeck cbUserDeckTower;
   	private CbSetUserDeck cbUserDeckProve;
    private CbSetUserDeckMulti cbUserDeckMulti;
    private CbSetBaseMediumLevel cbMediumLevel;
    private CbSetUserDeckPvp cbUserDeckPvp;
    private CbSetUserTacticalFormList cbUserTacticalFormList;


    public UserCharaCmd(CbSetUserCharaList cbCharaList, CbSetUserMediumList cbMediumList, CbSetUserDeck cbUserDeck, CbSetUserDeckMulti cbUserDeckMulti, CbSetBaseMediumLevel cbMediumLevel, CbSetUserDeck cbUserDeckTower, CbSetUserDeck cbUserDeckProve, CbSetUserDeckPvp cbUserDeckPvp, CbSetUserTacticalFormList cbUserTacticalFormList)

    {
        this.cbCharaList = cbCharaList;
        this.cbMediumList = cbMediumList;
        this.cbUserDeck = cbUserDeck;
        this.cbUserDeckTower = cbUserDeckTower;
        this.cbUserDeckProve= cbUserDeckProve;
        this.cbUserDeckMulti = cbUserDeckMulti;
        this.cbMediumLevel = cbMediumLevel;
        this.cbUserDeckPvp = cbUserDeckPvp;
        this.cbUserTacticalFormList = cbUserTacticalFormList;
    }

    public override RequestData GetRequestData()
    {
        // A new UserCharaRequest replaces req on every call, so req holds the most recent request.
        req = new UserCharaRequest();
        return req;
    }

    public override void ProcessData(string str)
    {
        res = LitJson.JsonMapper.ToObject<UserCharaResponse>(str);

        if (res != null)
        {
            //プレヤーキャラクターデータを登録
            List<UserCharaData> xAryCharaList = new List<UserCharaData>();
            // A missing character list yields an empty list rather than null, so the callback
            // still receives a list.
            if (res.userCharaList != null){
                foreach (ProtocolUserCharaData xChara in res.userCharaList){
                    xAryCharaList.Add(ProtocolUserCharaData.createUserCharaData(xChara));
                }
            }
            cbCharaList(xAryCharaList);

            //プレヤーメダルデータを登録
            List<UserMediumData> xAryMediumList = new List<UserMediumData>();
			if (res.userMediumList != null){
				foreach (ProtocolUserMediumData xUserMedium in res.userMediumList){
					xAryMediumList.Add(xUserMedium.cnv());
				}
			}
            cbMediumList(xAryMediumList);

            // デッキ情報を登録
            if (res.userDeckList != null)
            {
                // Only the main deck list carries mainDeckIndex from the reply; the tower and
                // prove decks use the same callback type with index 0.
                cbUserDeck(UserDeck.cnvList(res.userDeckList),res.mainDeckIndex);
            }
            if (res.userDeckTowerList != null){
                cbUserDeckTower(UserDeck.cnvList(res.userDeckTowerList),0);
            }
            if (res.userDeckProveList != null){
                cbUserDeckProve(UserDeck.cnvList(res.userDeckProveList),0);
            }
            if (res.userDeckMultiList != null){
                cbUserDeckMulti(UserDeckMulti.cnvList(res.userDeckMultiList));
            }
            if (res.userDeckPvpList != null){
                List<UserDeckPvp> _userDeckPvpList = new List<UserDeckPvp>();
                foreach (ProtocolUserDeckPvp userDeckPvp in res.userDeckPvpList){
                    _userDeckPvpList.Add (new UserDeckPvp (userDeckPvp));
                }
                cbUserDeckPvp (_userDeckPvpList);
            }

            // The master medium-level rows are copied into a new list, so the sort below reorders
            // only the copy and leaves the source list in its original order.
            List<ProtocolMediumLevel> mediumLevelList = new List<ProtocolMediumLevel>(CloneMstManager.GetInstance().cloneMstData.mMediumLevel.getList()); 
            if(mediumLevelList != null){
            
                Dictionary<int,List<MediumLevel>> levelList = new Dictionary<int, List<MediumLevel>>();

                // Sorts by charaId, then by level within each character. For rows given as
                // (charaId, level) of (2,3), (1,5), (2,1), the order becomes (1,5), (2,1), (2,3).
                mediumLevelList.Sort(delegate(ProtocolMediumLevel a, ProtocolMediumLevel b) {
                    if (a.charaId == b.charaId){
                        return a.level - b.level;
                    }
                    else{
                        return a.charaId - b.charaId;
                    }
                });

                // Rows are grouped into one list per charaId, and each list is created the first
                // time its ID is seen. With the sorted example, key 1 gets the level 5 entry and
                // key 2 gets level 1 and then level 3.
                foreach (ProtocolMediumLevel mediumLevel in mediumLevelList){
                    if (!levelList.ContainsKey(mediumLevel.charaId)){
                        levelList.Add(mediumLevel.charaId,new List<MediumLevel>());
                    }
                    List<MediumLevel> levelPack = levelList[mediumLevel.charaId];

                    levelPack.Add(mediumLevel.cnv());
                }

                cbMediumLevel(levelList);
            }

            // Forms are keyed by tacticalFormIndex, and Dictionary.Add throws when an index
            // repeats. A missing list gives an empty dictionary.
            Dictionary<int,ProtocolUserTacticalForm> userTacticalFormDict = new Dictionary<int, ProtocolUserTacticalForm>();
            if(res.userTacticalFormList != null){
                foreach(var formData in res.userTacticalFormList){
                    userTacticalFormDict.Add(formData.tacticalFormIndex,formData);
                }
            }
            cbUserTacticalFormList(userTacticalFormDict);
        }

        UnityEngine.Debug.Log(string.Empty);
    }

    public UserCharaResponse getResponseData()
    {
        return res;
    }

}

public class UserCharaRequest : RequestData
{
    public UserCharaRequest()
    {
        cmd = "user_chara_request";
    }
}

public class UserCharaResponse : ResponseData
{
    public List<ProtocolUserCharaData> userCharaList;
    public List<ProtocolUserMediumData> userMediumList;
    public List<ProtocolUserDeck> userDeckList;
    public List<ProtocolUserDeckMulti> userDeckMultiList;
    public List<ProtocolUserDeck> userDeckTowerList;
    public List<ProtocolUserDeck> userDeckProveList;
    public List<ProtocolUserDeckPvp> userDeckPvpList;
    public List<ProtocolUserTacticalForm> userTacticalFormList;
    public int mainDeckIndex;
}
