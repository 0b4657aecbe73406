/// <summary>
/// Wraps a CharBattleParams, which the private constructor fills with defaults.
/// </summary>
public class CharBattleParam : ProjectBehaviour
{
	public CharBattleParams param;

    private CharBattleParam()
    {
        this.param = new CharBattleParams();
    }

    public override void Initialize()
	{
		return;
	}
}
