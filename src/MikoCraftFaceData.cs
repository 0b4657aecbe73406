/*
 * Holds an inspector-edited list of craft face entries, each keyed by id and grouping normal, fine
 * and cutin faces, result lines with faces, and text and voice strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class MikoCraftFaceData : MonoBehaviour {

	[System.Serializable]
	public class Result {
		public CharCardScenario.FACE face;
		[Multiline]
		public string serif;
	}

	[System.Serializable]
	public class MikoCraftFace{
		public int id;
		public CharCardScenario.FACE normal;
		public CharCardScenario.FACE fine;
		public List<Result> result;
		public CharCardScenario.FACE cutin;
		public string obi;
		public string voice;
	}

	public List<MikoCraftFace> mikoCraftFace;
}
