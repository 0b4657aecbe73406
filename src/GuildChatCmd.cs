/// <summary>
/// Empty abstract base that both chat commands derive from, under AbstractCmd.
/// </summary>
public abstract class GuildChatCmd : AbstractCmd
{
	protected GuildChatCmd()
	{
	}
}
