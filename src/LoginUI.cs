/*
 * Animates the attribute notice on the login screen. SetTutorail stops its TweenScale, enlarges it
 * to 2.5, and lets Update shrink it back toward normal size before restarting the tween with a 1.3
 * end scale.
 */
using UnityEngine;
using UnityEngine.UI;
public class LoginUI : MonoBehaviour
{
    Image AttributeNotice;
    bool IsTutorail =false;
    float timer = 0;
    private void Awake()
    {
        // Found in Awake, so SetTutorail must not run before Awake.
        AttributeNotice = Gutil.FindChirdInParent("AttributeNotice", transform).GetComponent<Image>();
    }

    //教学关下注释属性推荐
    public void SetTutorail()
    {
        AttributeNotice.GetComponent<TweenScale>().enabled = false;
        AttributeNotice.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
        IsTutorail = true;
    }

    void Update()
    {
        if (IsTutorail)
        {
            // The timer gains half the frame time, so the shrink lasts about 1.2 seconds, and the
            // growing lerp factor pulls the scale toward one faster as it goes.
            if (timer < 0.6f)
            {
                timer += Time.deltaTime/2;
                AttributeNotice.transform.localScale = Vector3.Lerp(AttributeNotice.transform.localScale, Vector3.one, timer);
            }
            else {
                AttributeNotice.GetComponent<TweenScale>().end = new Vector3(1.3f, 1.3f, 1.3f);
                AttributeNotice.GetComponent<TweenScale>().enabled = true;
                // The timer is never reset, so calling SetTutorail again skips the shrink and goes
                // straight to the tween on the next frame.
                IsTutorail = false;
            }
        }
    }
}
