/// <summary>
/// Numbers three volume settings from 0: BGM, SE, then voice.
/// </summary>
enum CONF_NAME
{
	BGM_VOLUME = 0,
	SE_VOLUME,
	VOICE_VOLUME,
}
