/*
 * Ping-pongs a UI Image's color between begin and end, each sweep taking time seconds; it does
 * nothing if the object has no Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class TweenColor : MonoBehaviour {
	private float Timer;
	private Image image;
	public Color begin=Color.white;
	public Color end=Color.white;
	public float time=1;
	bool isRevert=true;
	// Use this for initialization
	void Start () {
        image = GetComponent<Image>();
        if (image!=null)
        {
            image.color = begin;
        }
       
	}
	
	// Update is called once per frame
	public void Update () {
        if(image==null)
        {
            return;
        }

		// Timer starts at 0 with isRevert true, so the first frame drops below 0 and flips
		// direction; Lerp clamps t, so any overshoot just holds the end color.
		if(isRevert)
		{
			Timer -= Time.deltaTime/time;
		}
		else
		{
		Timer += Time.deltaTime/time;
		}
		if(Timer > 1)
		{
			isRevert=true;
		}
		if(Timer<0)
		{
			isRevert=	false;
		}
		image.color = Color.Lerp(begin,end,Timer);
	}
}
