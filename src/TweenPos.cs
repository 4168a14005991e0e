using UnityEngine;

/// <summary>
/// Moves localPosition once from begin to end over time seconds, then stops.
/// </summary>
public class TweenPos : MonoBehaviour {
	public Vector3 begin;
	public Vector3 end;
	public float time;
	float Timer;
	bool isRevert=false;
	// Use this for initialization
	void Start () {
		transform.localPosition = begin;
	}
	
	// Update is called once per frame
	public void Update () {
	
		// The last step may push Timer past 1, and Vector3.Lerp clamps it to end.
		if(Timer > 1)
		{
			return;
		}
		Timer += Time.deltaTime/time;
		transform.localPosition = Vector3.Lerp(begin,end,Timer);
	
}
}
