/// <summary>
/// Categories are numbered from zero: BGM 0, SE 1, VOICE 2.
/// </summary>
public enum SoundCategory
{
	BGM = 0,
	SE,
	VOICE,
}
