// Stand-in for the CRI Mana movie player component: Prepare makes it Ready, a started movie ends at once.
using UnityEngine;

public class CriManaPlayer : MonoBehaviour
{
	public enum Status
	{
		Stop,
		Ready,
		PlayEnd,
	}

	public string moviePath;
	public bool loop;
	public float volume;

	private Status status = Status.Stop;

	public void Prepare()
	{
		status = Status.Ready;
	}

	// No movie is shown here, so the playback has ended as soon as it starts.
	public void Play()
	{
		status = Status.PlayEnd;
	}

	public void Stop()
	{
		status = Status.Stop;
	}

	public Status GetStatus()
	{
		return status;
	}

	// Playback time in microseconds.
	public long GetTime()
	{
		return 0;
	}
}
