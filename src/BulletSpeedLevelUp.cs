/*
 * Asset that holds bullet speed upgrade rows grouped into sheets; TableMgr keys the first sheet's
 * rows by Level and also returns that list whole.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletSpeedLevelUp : ScriptableObject {
	public List<Sheet> sheets = new List<Sheet> ();

	[System.Serializable]
	public class Sheet {
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	[System.Serializable]
	public class Param {
		public int Level;
		public float RepeatTime;
		public int Cost;
	}
}
