/// <summary>
/// Manager added at start with the others. No script reads a setting from it, so Initialize has
/// nothing to set up.
/// </summary>
public class ConfigManager : ProjectBehaviour
{
	private static ConfigManager inst;

	void Awake()
	{
		inst = this;
	}

	public static ConfigManager GetInstance()
	{
		return inst;
	}

	public override void Initialize()
	{
	}
}
