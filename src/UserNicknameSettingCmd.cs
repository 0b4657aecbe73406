// 称号情報更新
public class UserNicknameSettingCmd : AbstractCmd
{
    // リクエストパラメータ
    public class Request : RequestData
    {
        public int  frontNicknameId;
        public int  backNicknameId;
        /// <summary>
        /// Third title ID, sent with the front and back IDs and later copied into user data.
        /// </summary>
        public int  setNicknameId;
 
        public Request()
        {
            cmd = "user_nickname_setting_request";
        }
    }

    // パラメータ
    Request request;

    // コンストラクタ
    public UserNicknameSettingCmd(int frontNicknameId, int backNicknameId, int setNicknameId)
    {
        // The three IDs are kept in the request, and ProcessData reads them back from there.
        request = new Request();
        request.frontNicknameId = frontNicknameId;
        request.backNicknameId = backNicknameId;
        request.setNicknameId = setNicknameId;
    }

    public override RequestData GetRequestData()
    {
        return request;
    }

    public override void ProcessData(string str)
    {
        // Copies the sent IDs into the local user data without parsing the reply string, so they
        // are applied whenever ProcessData runs, whatever the reply contains.
        DataManager.GetUserData().backNicknameId = request.backNicknameId;
        DataManager.GetUserData().frontNicknameId = request.frontNicknameId;
        DataManager.GetUserData().setNicknameId    = request.setNicknameId;
    }
}
