/*
 * Asks the server to raise a character's limit-over count, sending the target, the expected count
 * afterwards and the items to spend. The constructor builds the request in one step. The two
 * callbacks are public fields that the constructor does not set, so they fire only if the caller
 * assigns them after construction. ProcessData maps the reply and stops with an error log when
 * errorStatus is non-zero. Otherwise it hands the converted character and the item list to
 * whichever callbacks are set.
 */
using UnityEngine;
using System.Collections.Generic;

// 限界突破コマンド
public class UserCharaLimitOverCmd : AbstractCmd
{
    /// <summary>
    /// 投げるプロトコル
    /// </summary>
    public class Request : RequestData
    {
        /// <summary>
        /// 限界突破対象のキャラクターID
        /// </summary>
        public int targetCharaId;

        /// <summary>
        /// 限界突破後のキャラクター突破回数（現在のlimitOverNumに+1して、現在の値と異なる場合エラーとする）
        /// </summary>
        public int afterLimitOverNum;

        /// <summary>
        /// 消費するアイテム群
        /// </summary>
        public List<ProtocolItemData> spendItemData;

        public Request(int targetCharaId, int afterLimitOverNum, List<ProtocolItemData> spendItemData)
        {
            cmd = "user_chara_limit_over_cmd";
            this.targetCharaId = targetCharaId;
            this.afterLimitOverNum = afterLimitOverNum;
            this.spendItemData = spendItemData;
        }
    }

    /// <summary>
    /// 帰ってくるプロトコル
    /// </summary>
    public class Response : ResponseData
    {
        /// <summary>
        /// キャラデータ
        /// </summary>
        public ProtocolUserCharaData userChara;

        /// <summary>
        /// 消費・取得したアイテム群
        /// </summary>
        public List<ProtocolItemData> itemData;

        /// <summary>
        /// エラー結果値
        /// </summary>
        public int errorStatus;
    }

    /// <summary>
    /// 更新コールバック
    /// </summary>
    public CbSetUserCharadata cbChara;

    /// <summary>
    /// 更新コールバック
    /// </summary>
    public CbSetUserItemList cbItem;

    private Request req;
    private Response res;

    /// <summary>
    /// 指定のキャラクターを限界突破
    /// </summary>
    /// <param name="targetCharaId">Target chara identifier.</param>
    /// <param name="afterLimitOverNum">After limit over number.</param>
    /// <param name="spendItemData">Spend item data.</param>
    public UserCharaLimitOverCmd(int targetCharaId, int afterLimitOverNum, List<ProtocolItemData> spendItemData)
    {
        req = new Request(targetCharaId, afterLimitOverNum, spendItemData);
    }

    public override RequestData GetRequestData()
    {
        return req;
    }

    public override void ProcessData(string str)
    {
        res = LitJson.JsonMapper.ToObject<Response>(str);

        // Any non-zero errorStatus counts as failure and returns before either callback, so a
        // failed reply never updates character or item data through them.
        if (res != null && res.errorStatus != 0)
        {
            Debug.LogError("error : UserCharaLimitOverCmd : " + res.errorStatus);
            return;
        }

        // Each callback needs its own null checks because res may be null here: a null reply skips
        // the error branch and reaches this point.
        if (cbChara != null && res != null && res.userChara != null)
        {
            cbChara(ProtocolUserCharaData.createUserCharaData(res.userChara));
        }

        if (cbItem != null && res != null && res.itemData != null)
        {
            cbItem(res.itemData);
        }
    }
}
