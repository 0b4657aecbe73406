/// <summary>
/// Carries scene arguments, namely user, master and PvP medium data, three flags and a RETMODE. The
/// constructor sets the references to null, the flags to false and RETMODE to NONE.
/// </summary>
internal class SceneMikoInfoParam : SceneParam
{
    public UserMediumData userData;
    public MediumData infoData;
    public UserPvpMediumData pvpData;
    public bool isView;
    public bool isGacha;
    public bool isBS;
    public RETMODE retmode;

    public SceneMikoInfoParam()
    {
        userData = null;
        infoData = null;
        pvpData = null;

        isView = false;
        isGacha = false;
        isBS = false;
        retmode = RETMODE.NONE;
    }

    public enum RETMODE
    {
        NONE,
        PWRUP,
        LVUP,
        TAKE,
    }
}
