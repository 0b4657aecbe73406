/*
 * Fetches the app configuration, keeps the parsed reply in res for getResponseData, and hands the
 * same object to the callback; getResponseData returns null until a reply has arrived.
 */
using System;

public class AppConfigCmd : AbstractCmd
{
	/** リクエスト用パラメータ */
	private AppConfigRequest	req;
	/** レスポンス用パラメータ */
	private AppConfigResponse	res;

	private CbSetAppConifg		cb;

	public AppConfigCmd(CbSetAppConifg cb)
	{
		this.req = new AppConfigRequest();
		this.cb = cb;
	}

	public override RequestData GetRequestData()
	{
		return this.req;
	}

	// ソケットからのデータ処理
	public override void ProcessData(String str)
	{
		res = LitJson.JsonMapper.ToObject<AppConfigResponse>(str);
		cb(res);
	}

	// レスポンスデータ取得
	public AppConfigResponse getResponseData()
	{
		return this.res;
	}
}
