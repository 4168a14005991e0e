/*
 * Gives a launched big bomb two hit points and destroys its GameObject once they drop to zero or
 * below.
 */
using UnityEngine;

public class BigBomb : MonoBehaviour
{
    private int life = 2;

    public int Life
    {
        get
        {
            return life;
        }
        set
        {
            life = value;
            if (life <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
