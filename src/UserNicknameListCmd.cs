/*
 * Fetches all of the user's titles and can ask the server to update the browse time. ProcessData
 * parses the reply and stores its title list through the static DataManager.SetNicknameAllData.
 * The command has no callback.
 */
using System.Collections.Generic;
using LitJson;

// 称号情報取得
public class UserNicknameListCmd : AbstractCmd
{
    // リクエストパラメータ
    public class Request : RequestData
    {
        public bool updateNicknameBrowseTime;

        public Request(bool isUpdate)
        {
            cmd = "user_nickname_list_request";

            // Set from the constructor argument, so each request object keeps one fixed value of
            // the flag.
            updateNicknameBrowseTime = isUpdate;
        }
    }

    // レスポンスパラメータ
    public class Response : ResponseData
    {
        public System.Collections.Generic.List<ProtocolUserNicknameData> nicknameDataList;
    }

    // パラメータ
    Request request;

    // コンストラクタ
    public UserNicknameListCmd(bool isUpdateBrowseTime)
    {
        request = new Request(isUpdateBrowseTime);
    }

    public override RequestData GetRequestData()
    {
        return request;
    }

    public override void ProcessData(string str)
    {
        // レスポンス
        var respons = JsonMapper.ToObject<Response>(str);

        DataManager.SetNicknameAllData(respons.nicknameDataList);
    }
}
