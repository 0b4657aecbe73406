// projectspecific
// レスポンスパラメータ
public class UserDeckMultiEndResponse : ResponseData
{
	/// <summary>
	/// Adds no fields, so parsing a reply fills only what ResponseData declares.
	/// </summary>
	public UserDeckMultiEndResponse()
	{
	}
}
