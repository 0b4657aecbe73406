// Stand-in for the CRI ADX2 audio plugin (CriAtom*): cue sheets are registered, nothing sounds.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The component that holds the loaded cue sheets.
public class CriAtom : MonoBehaviour
{
	private static Dictionary<string, CriAtomCueSheet> cueSheets = new Dictionary<string, CriAtomCueSheet>();

	// A relative path is under the streaming assets. A missing ACB file leaves acb null, as a
	// failed load does; an ACB that is there is read as having no cues.
	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile)
	{
		CriAtomCueSheet cueSheet = new CriAtomCueSheet();
		if (acbFile != null && File.Exists(Path.Combine(Application.streamingAssetsPath, acbFile))) {
			cueSheet.acb = new CriAtomExAcb();
		}
		cueSheets[name] = cueSheet;
		return cueSheet;
	}

	public static void RemoveCueSheet(string name)
	{
		cueSheets.Remove(name);
	}

	public static CriAtomExAcb GetAcb(string cueSheetName)
	{
		CriAtomCueSheet cueSheet;
		return cueSheets.TryGetValue(cueSheetName, out cueSheet) ? cueSheet.acb : null;
	}

	public static void SetCategoryVolume(string name, float volume)
	{
	}
}

public class CriAtomCueSheet
{
	public CriAtomExAcb acb;
}

public static class CriAtomEx
{
	public struct CueInfo
	{
		public string name;
		public string userData;
		// milliseconds
		public long length;
	}

	public static void RegisterAcf(object binder, string acfPath)
	{
	}

	public static void UnregisterAcf()
	{
	}
}

// A loaded ACB: the stand-in reads no cues from it.
public class CriAtomExAcb
{
	public CriAtomEx.CueInfo[] GetCueInfoList()
	{
		return new CriAtomEx.CueInfo[0];
	}

	public bool GetCueInfo(string cueName, out CriAtomEx.CueInfo info)
	{
		info = new CriAtomEx.CueInfo();
		return false;
	}
}

// A playback handle. Nothing sounds here, so every playback has ended (Removed).
public struct CriAtomExPlayback
{
	public enum Status
	{
		Removed,
	}

	public CriAtomExPlayback(uint id)
	{
	}

	public void Stop()
	{
	}

	public Status GetStatus()
	{
		return Status.Removed;
	}
}

// The BGM player: a started cue ends at once.
public class CriAtomExPlayer : IDisposable
{
	public enum Status
	{
		Stop,
		PlayEnd,
	}

	private Status status = Status.Stop;

	public void AttachFader()
	{
	}

	public void SetCue(CriAtomExAcb acb, string name)
	{
	}

	public void SetFadeOutTime(int ms)
	{
	}

	public void SetFadeInTime(int ms)
	{
	}

	public void SetFadeInStartOffset(int ms)
	{
	}

	public void Loop(bool sw)
	{
	}

	public CriAtomExPlayback Start()
	{
		status = Status.PlayEnd;
		return new CriAtomExPlayback();
	}

	public void Stop()
	{
		status = Status.Stop;
	}

	public Status GetStatus()
	{
		return status;
	}

	public void Dispose()
	{
	}
}

// A sound source component playing the cues of one sheet.
public class CriAtomSource : MonoBehaviour
{
	public string cueSheet;
	public bool loop;

	public CriAtomExPlayback Play(string cueName)
	{
		return new CriAtomExPlayback();
	}

	public void Stop()
	{
	}
}
