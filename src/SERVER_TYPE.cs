/// <summary>
/// MAX is 2, which equals the number of server types declared before it.
/// </summary>
public enum SERVER_TYPE
{
	SIM,
	CHAT,
	MAX,
}
