/*
 * Reports an entry point to the server by sending a DataManager entry point enum as an int. The
 * reply carries no fields and is only kept for getResponseData.
 */
using LitJson;

public class TwitterEntryCmd : AbstractCmd
{
    public class Request : RequestData
    {
        public int twitterEntryPointId;
        public Request()
        {
            cmd = "twitter_entry_request";
        }
    }
    public class Response : ResponseData
    {
    }

    private Request req;
    private Response res;

    private int twitterEntryPointId;

    public TwitterEntryCmd(DataManager.TwitterEntryPoint point)
    {
        req = new Request();
        req.twitterEntryPointId = (int)point;
    }

    public override RequestData GetRequestData()
    {
        return req;
    }

    public override void ProcessData(string str)
    {
        res = LitJson.JsonMapper.ToObject<Response>(str);
    }

    public Response getResponseData()
    {
        return res;
    }
}
