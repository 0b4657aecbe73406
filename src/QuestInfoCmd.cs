/// <summary>
/// Builds a fresh quest_info_request on each GetRequestData call and parses the JSON reply into a
/// QuestInfoResponse, which it keeps for getResponseData. If refresh is set, it also passes that
/// response on, wrapped in AllQuestData.SetQuestDataPack.
/// </summary>
public class QuestInfoCmd : AbstractCmd {
	private QuestInfoRequest req;
	private QuestInfoResponse res;

	public QuestInfoCmd() {
	}

	public override RequestData GetRequestData() {
		this.req = new QuestInfoRequest();
		return req;
	}

	public override void ProcessData(string str) {
		this.res = LitJson.JsonMapper.ToObject<QuestInfoResponse>(str);
		if (null != this.refresh) {
			this.refresh(new AllQuestData.SetQuestDataPack(this.res));
		}
	}

	public QuestInfoResponse getResponseData() {
		return this.res;
	}

	public override bool IsDispLogByResponse() {
		return true;
	}

	public QuestDataRefresh refresh;
}
