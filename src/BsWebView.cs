/*
 * Web view that turns link clicks into a pending request state that other code reads through
 * State, along with a gacha id and a page title. OnClickWebView splits the clicked message into a
 * uri and parameters, then sets state from the uri. Earlier values are kept when the uri is
 * unknown or a parameter is missing or unparsable.
 */
using UnityEngine;
using System.Collections.Generic;

public class BsWebView : ActionWebView
{
	public enum STATE
	{
		NONE = 0,
		REQUEST_EVENT_RANK,
		REQUEST_EVENT_REWARD,
		REQUEST_JUMP_GACHA,
		REQUEST_EVENT_QUEST,
		REQUEST_GUILD_RANKING,
		REQUEST_JUMP_PVP
	}

	private STATE	state			= STATE.NONE;

	private int		Id				= 0;
	private string	titleString		= null;

	public STATE State
	{
		get { return state;}
		set{state = value;}
	}
	public int ID
	{
		get { return Id; }
		set { Id = value; }
	}

	public string  TitleString
	{
		get { return titleString; }
		set { titleString = value; }
	}

	//クリック時のコールバック
	public override void OnClickWebView(string msg)
	{
		base.OnClickWebView(msg);
		//デリゲートコールなどしてメッセージを取り出したいときはbase.OnClickWebViewしないで処理を実装が自由．
		

		string	uri;
		Dictionary<string,string>	parameter;
		GetUriMessage(out uri, out parameter, msg);

		//警告　！uriおよびポスト先の実装とセットで処理をすること

		if (!string.IsNullOrEmpty(uri))
		{
			if (uri == "eventrank")
			{
				//端末内でも処理をしますが，UIの定義はマネージャーレイヤーで実装してしてください．WEBからは通知をくります
				state = STATE.REQUEST_EVENT_RANK;
			}
			else if (uri == "eventreward")
			{
				state = STATE.REQUEST_EVENT_REWARD;
			}
			else if(uri == "eventgacha")
			{
				state = STATE.REQUEST_JUMP_GACHA;

				if (parameter.ContainsKey("gacha"))
				{
					int parsed_ID;
					// A non-numeric gacha value leaves Id unchanged, though state has already
					// become REQUEST_JUMP_GACHA.
					bool success = int.TryParse(parameter["gacha"], out parsed_ID);
					if (success)
					{
						Id = parsed_ID;
					}
				}
			}
			else if(uri == "eventquest")
			{
				state = STATE.REQUEST_EVENT_QUEST;
			}
			else if (uri == "guildranking")
			{
				state = STATE.REQUEST_GUILD_RANKING;
			}
			else if (uri == "title")
			{
				if (parameter.ContainsKey("str"))
				{
					// The title uri leaves state unchanged and only decodes str from a UTF-8 hex
					// string into titleString.
					titleString = this.GetStringFromUtf8HexString(parameter["str"]);
				}
			}
			else if (uri == "pvptop")
			{
				state = STATE.REQUEST_JUMP_PVP;
			}

			uri = string.Empty;
		}
	}
}
