/*
 * Holds an inspector-edited list of line sets keyed by id, each grouping first, normal, scorn,
 * common and favorite lines that pair a face, text and voice.
 */
using UnityEngine;
using System.Collections.Generic;

public class MikoSerifData : MonoBehaviour {
	[System.Serializable]
	public class Serif {
		public CharCardScenario.FACE face;
		[Multiline]
		public string serif;
		public string voice;
	}
	
	[System.Serializable]
	public class MikoSerif{
		public int id;
		public List<Serif> first;
		public List<Serif> normal;
		public List<Serif> scorn;
		public List<Serif> common;
		public List<Serif> favorite;
	}
	
	public List<MikoSerif> mikoSerif;
	
}
