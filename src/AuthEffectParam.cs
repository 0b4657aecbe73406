using System.Globalization;

/// <summary>
/// The effect a cut-scene's animation event asks for, read from the event's string: fields
/// separated by commas, in the order of AUTH_EF_EVENT_PARAM.
/// </summary>
public class AuthEffectParam {
	public string effectName;
	public string locaterName;
	public string ctrlParam;
	public float startTime;
	public float endTime;

	public AuthEffectParam(string param) {
		string[] data = (param ?? string.Empty).Split(',');

		effectName	= GetString(data, AUTH_EF_EVENT_PARAM.EFFECT);
		locaterName	= GetString(data, AUTH_EF_EVENT_PARAM.INDEX);
		ctrlParam	= GetString(data, AUTH_EF_EVENT_PARAM.CTRL);
		float.TryParse(GetString(data, AUTH_EF_EVENT_PARAM.START), NumberStyles.Float, CultureInfo.InvariantCulture, out startTime);
		float.TryParse(GetString(data, AUTH_EF_EVENT_PARAM.END), NumberStyles.Float, CultureInfo.InvariantCulture, out endTime);
	}

	private static string GetString(string[] data, AUTH_EF_EVENT_PARAM index) {
		return ((int)index < data.Length) ? data[(int)index].Trim() : string.Empty;
	}
}
