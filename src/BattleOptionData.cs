/// <summary>
/// Holds battle option flags, with separate skip, speed-up and speed-type settings for PVP;
/// Initialize sets every flag to false and speedTypePvP to zero, which are also the values a
/// default struct has.
/// </summary>
public struct BattleOptionData
{

	public bool autoBattle;
	public bool battleSpeedUp;

	public bool autoSoulArts;
	public bool disableActionSkillCamera;

	public bool skipSoulArtsAuth;
	public bool skipSoulArtsAuthMulti;

	/* PVP用追加分 */
	public bool skipSoulArtsAuthPvp;
	public bool battleSpeedUpPvp;
	public int speedTypePvP;

	public void Initialize()
    {
		autoBattle = false;
		battleSpeedUp = false;

		autoSoulArts = false;
		disableActionSkillCamera = false;

		skipSoulArtsAuth = false;
		skipSoulArtsAuthMulti = false;

		/* PVP用追加分 */
		skipSoulArtsAuthPvp = false;
		battleSpeedUpPvp = false;
		speedTypePvP = 0;
	}
}
