/*
 * Asset that holds role skin rows in named sheets; TableMgr keys the first sheet's rows by RoleId,
 * so each RoleId there must appear only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleSkin : ScriptableObject {
	public List<Sheet> sheets = new List<Sheet> ();

	[System.Serializable]
	public class Sheet {
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	[System.Serializable]
	public class Param {
		public int RoleId;
		public string RoleSkinName;
		public int Type;
		/// <summary>
		/// Unlike the int prices in the other tables, this price is a float.
		/// </summary>
		public float RoleSkinPrice;
		public string RolePath;
	}
}
