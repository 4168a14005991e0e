/*
 * Asset that holds weapon cooldown upgrade rows in sheets; TableMgr keys the first sheet's rows by
 * Id, so each Id there must be unique.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponCoolUp : ScriptableObject {
	public List<Sheet> sheets = new List<Sheet> ();

	[System.Serializable]
	public class Sheet {
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	[System.Serializable]
	public class Param {
		public int Id;
		public float CoolUp;
		public int Cost;
	}
}
