/*
 * Asset that holds weapon item rows in named sheets; TableMgr keys the first sheet by Id and also
 * hands out that whole list for listing every item.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponItem : ScriptableObject {
	public List<Sheet> sheets = new List<Sheet> ();

	[System.Serializable]
	public class Sheet {
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	[System.Serializable]
	public class Param {
		public int Id;
		public string Name;
		public int Type;
		public float CoolTime;
		public float ContinueTime;
		public int UnLockType;
		public int Value;
		public string Path;
		public string Des;
	}
}
