/*
 * Asset that holds armor upgrade rows grouped into named sheets; TableMgr reads only the first
 * sheet, keyed by Level.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArmorLevelUp : ScriptableObject {
	public List<Sheet> sheets = new List<Sheet> ();

	[System.Serializable]
	public class Sheet {
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	[System.Serializable]
	public class Param {
		public int Level;
		public int Life;
		public int Cost;
	}
}
