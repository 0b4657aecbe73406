/*
 * Sends the list of equipped chat IDs and hands the mapped reply, which holds the server's
 * equipped chat list, straight to the callback given at construction. The callback delegate type
 * is declared inside the class and receives the whole Response.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class UserChatEquipCmd : AbstractCmd
{
    /// <summary>
    /// クライアントからサーバへのリクエストパラメータ.
    /// </summary>

    public class Request : RequestData
    {
        /// <summary>
        /// 装着しているチャットのID
        /// </summary>
        public List<int> equipChatList;

        public Request(List<int> list)
        {
            cmd = "user_chat_equip_request";
            // The list is stored by reference, so any change the caller makes to it before the
            // request is serialized is sent as well.
            equipChatList = list;
        }
    }

    /// <summary>
    /// チャットレスポンス
    /// </summary>
    public class Response : ResponseData
    {
        /// <summary>
        /// 装着チャットの一覧
        /// </summary>
        public List<int> equipChatList;
    }

    public UserChatEquipCmd(List<int> equipChatList, cbProcessData cbProcessData)
    {
        mCbProcessData = cbProcessData;
        request = new Request(equipChatList);
    }
    private Request request;
    private Response response;
    private cbProcessData mCbProcessData;

    public override RequestData GetRequestData()
    {
        return request;
    }
    public Response GetResponseData()
    {
        return response;
    }

    /// <summary>
    /// チャットレスポンスのコールバック.
    /// </summary>
    public delegate void cbProcessData(Response equipChatList);

    /// <summary>
    /// サーバへの通信結果をコールバックに渡す
    /// </summary>
    /// <param name="str">String.</param>
    public override void ProcessData(string str)
    {
        mCbProcessData(LitJson.JsonMapper.ToObject<Response>(str));
    }

}
