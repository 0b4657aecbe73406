/*
 * Uploads assorted user values read from UserData at construction: the two tutorial flags, the
 * birthday, total hero power and a last-browsed reward number. The birthday DateTime is sent as a
 * server time through ProjectUtil.ConvertTicksToTime. The reply declares no fields; ProcessData
 * logs the raw string and parses it.
 */
using LitJson;

public class UserMiscUpdateCmd : AbstractCmd

{
    public class Request : RequestData
    {
        public long singleTutorialFlag;
        public long birthdayTime;
        public long totalHeroPower;
        public int proveRewardLastBrowseNumber;
        public long singleTutorialFlag2;

        public Request()
        {
            cmd = "user_misc_update_request";
        }
    }

    public class Response : ResponseData
    {
        // 更新内容なし
    }

    private Request req;
    private Response res;

    // コンストラクタ
    public UserMiscUpdateCmd(UserData userData, int proveRewardLastBrowseNumber = -1)
    {
        req = new Request();
        req.singleTutorialFlag = userData.mSingleTutorialFlag;
        req.birthdayTime = ProjectUtil.ConvertTicksToTime(userData.birthday.Ticks);
        req.totalHeroPower = userData.totalHeroPower;

        // When the caller gives no number, the default of -1 is sent as it is.
        req.proveRewardLastBrowseNumber = proveRewardLastBrowseNumber;
        req.singleTutorialFlag2 = userData.mSingleTutorial2Flag;
    }

    // リクエスト
    public override RequestData GetRequestData()
    {
        return req;
    }

    // レスポンス
    public override void ProcessData(string str)
    {
        UnityEngine.Debug.Log(str);
        // レスポンス
        var respons = JsonMapper.ToObject<Response>(str);
    }
}
