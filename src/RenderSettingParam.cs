/*
 * Holds one set of global scene render settings as serialized fields, so the set can be saved with
 * a component and edited. Scene2Param copies the current RenderSettings into the fields, and
 * Param2Scene writes them back. Calling the two in turn captures a lighting setup and later
 * restores it.
 */
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// A saved set of the scene's render settings (ambient light, fog, flare, halo), put into the scene
/// by Param2Scene and read from it by Scene2Param.
/// </summary>
public class RenderSettingParam : MonoBehaviour {
	/// <summary>
	/// Which of the ambient colours and intensity the engine uses depends on ambientMode. For
	/// example, the equator, ground and sky colours apply to the trilight mode.
	/// </summary>
	public Color ambientLight;
	public Color ambientEquatorColor;
	public Color ambientGroundColor;
	public Color ambientSkyColor;
	public float ambientIntensity;
	public AmbientMode ambientMode;
	public bool fog;
	public Color fogColor;
	public FogMode fogMode;
	public float fogDensity;
	/// <summary>
	/// The start and end distances affect linear fog, and fogDensity affects the exponential modes.
	/// </summary>
	public float fogStartDistance;
	public float fogEndDistance;
	public float flareFadeSpeed;
	public float flareStrength;
	public float haloStrength;

	/// <summary>
	/// Writes every field and skips none, so unset fields overwrite the scene's values with their
	/// defaults.
	/// </summary>
	public void Param2Scene() {
		RenderSettings.ambientMode			= ambientMode;
		RenderSettings.ambientLight			= ambientLight;
		RenderSettings.ambientEquatorColor	= ambientEquatorColor;
		RenderSettings.ambientGroundColor	= ambientGroundColor;
		RenderSettings.ambientSkyColor		= ambientSkyColor;
		RenderSettings.ambientIntensity		= ambientIntensity;
		RenderSettings.fog					= fog;
		RenderSettings.fogColor				= fogColor;
		RenderSettings.fogMode				= fogMode;
		RenderSettings.fogDensity			= fogDensity;
		RenderSettings.fogStartDistance		= fogStartDistance;
		RenderSettings.fogEndDistance		= fogEndDistance;
		RenderSettings.flareFadeSpeed		= flareFadeSpeed;
		RenderSettings.flareStrength		= flareStrength;
		RenderSettings.haloStrength			= haloStrength;
	}

	/// <summary>
	/// Reads the same fields in the same order, so a call followed by Param2Scene leaves the scene
	/// as it was.
	/// </summary>
	public void Scene2Param() {
		ambientMode			= RenderSettings.ambientMode;
		ambientLight		= RenderSettings.ambientLight;
		ambientEquatorColor	= RenderSettings.ambientEquatorColor;
		ambientGroundColor	= RenderSettings.ambientGroundColor;
		ambientSkyColor		= RenderSettings.ambientSkyColor;
		ambientIntensity	= RenderSettings.ambientIntensity;
		fog					= RenderSettings.fog;
		fogColor			= RenderSettings.fogColor;
		fogMode				= RenderSettings.fogMode;
		fogDensity			= RenderSettings.fogDensity;
		fogStartDistance	= RenderSettings.fogStartDistance;
		fogEndDistance		= RenderSettings.fogEndDistance;
		flareFadeSpeed		= RenderSettings.flareFadeSpeed;
		flareStrength		= RenderSettings.flareStrength;
		haloStrength		= RenderSettings.haloStrength;
	}
}
