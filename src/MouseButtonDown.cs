/// <summary>
/// Internal enum that numbers the buttons left 0, right 1, middle 2.
/// </summary>
enum MouseButtonDown
{
	MBD_LEFT,
	MBD_RIGHT,
	MBD_MIDDLE
}
