/*
 * Receives animation events and forwards the effect name, locator, start and end times and control
 * parameter parsed from the event string to AuthManager.
 */
using UnityEngine;

public class EffectEventHandler : ProjectBehaviour
{
	public override void Initialize()
	{ 
	}

	public void AuthEffectPlay( AnimationEvent animEvent ) {
		AuthEffectParam param = new AuthEffectParam( animEvent.stringParameter );
		AuthManager.AuthEffectPlay( param.effectName, param.locaterName, param.startTime, param.endTime, param.ctrlParam );
	}

}
