/*
 * Gives this object's renderer, or its ParticleSystem's renderer, a private copy of the shared
 * material with the chosen render queue, so other users keep theirs. The copy is destroyed with
 * the component.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour
{
	public int renderQueue;

	Material mMat = null;
	
	public static int baseRenderQueueNum = 3020;

	public bool testReset = false;

	void Awake()
	{
		Renderer render = GetComponent<Renderer>();
		if(render == null)
		{
			ParticleSystem particleSystem = GetComponent<ParticleSystem>();
			if(particleSystem != null)
			{
				render = particleSystem.GetComponent<Renderer>();
			}
		}
		
		if(render != null)
		{
			mMat = new Material(render.sharedMaterial);
			mMat.renderQueue = renderQueue;
			
			render.material = mMat;

		}
	}
	
	void OnDestroy()
	{
		if(mMat != null)
		{
			Destroy(mMat);
		}
	}
}
