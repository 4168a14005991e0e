/*
 * Ping-pongs the local scale between begin and end, starting from begin, with each sweep taking
 * time seconds.
 */
using UnityEngine;

public class TweenScale : MonoBehaviour {
	public Vector3 begin;
	public Vector3 end;
	public float time;
	float Timer;
	bool isRevert=false;
	// Use this for initialization
	void Start () {
		transform.localScale = begin;
	}
	
	// Update is called once per frame
	public void Update () {
	
		if(isRevert)
		{
			Timer -= Time.deltaTime/time;
		}
		else
		{
		Timer += Time.deltaTime/time;
		}
		// Direction flips only once Timer has passed 1 or 0; Vector3.Lerp clamps, so that
		// overshoot frame shows the endpoint.
		if(Timer > 1)
		{
			isRevert=true;
		}
		if(Timer<0)
		{
			isRevert=	false;
		}
		transform.localScale = Vector3.Lerp(begin,end,Timer);
	
}
}
