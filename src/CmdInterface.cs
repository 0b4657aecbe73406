using System.Collections.Generic;
using LitJson;

//サーバーコマンドが実装しているインターフェース
public interface CmdInterface
{
	//コマンドリクエスト用のデータを返す
	RequestData GetRequestData();

	//文字列を入力にデータ処理をする
	void ProcessData(string str);

	//文字列出力のためのデータを出力する
	Dictionary<string, object> GetExportData();
}
