// Stands in for the movie capture of the cut-scene test tool: it records nothing.
using UnityEngine;

public class AuthMovieCapture : MonoBehaviour {
	public int width;
	public int height;
	public string filePath;

	public void CapturePrepare() {
	}

	public bool IsPreparing() {
		return false;
	}

	public void CaptureStart() {
	}

	public void CaptureStop() {
	}
}
