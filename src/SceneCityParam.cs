/// <summary>
/// Scene parameter holding a friend's user data, null until set.
/// </summary>
internal class SceneCityParam : SceneParam
{
	public FriendUserData friend;

	// コンストラクタ.
	public SceneCityParam()
	{
		friend = null;
	}
}
