/*
 * Base for scripted effects that report when they finish and accept destroy and pause calls.
 */
using UnityEngine;

public abstract class AbstractCtrlEffect : ProjectBehaviour
{
	public bool IsFinished { get; set; }
	public abstract void Dest();
	public abstract void Pause( bool pause );
}
