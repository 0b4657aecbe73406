// Stand-in for the Colorful camera image effects (CC_*): components holding their settings, nothing is drawn.
using UnityEngine;

public class CC_AnalogTV : MonoBehaviour
{
	public float noiseIntensity;
	public float scanlinesIntensity;
}

public class CC_BrightnessContrastGamma : MonoBehaviour
{
	public float brightness;
	public float contrast;
	public float gamma;
}

public class CC_DoubleVision : MonoBehaviour
{
	public Vector2 displace;
	public float amount;
}

public class CC_FastVignette : MonoBehaviour
{
	public float darkness;
}

public class CC_Glitch : MonoBehaviour
{
}

public class CC_Negative : MonoBehaviour
{
}

public class CC_RadialBlur : MonoBehaviour
{
	public Vector2 center;
	public float amount;
	public int quality;
}

public class CC_Technicolor : MonoBehaviour
{
	public float exposure;
	public Vector3 balance;
	public float amount;
}

public class CC_Wiggle : MonoBehaviour
{
	public float timer;
	public float speed;
	public float scale;
	public bool autoTimer;
}
