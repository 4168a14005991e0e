/*
 * Keeps the weapon grid's horizontal offsets inside fixed bounds every frame and animates them
 * toward a chosen item. WeaponView calls Init once, calls MoveToWeapon to start a glide of about
 * one second, and calls EndMove when a drag begins. Update clamps first and then advances any
 * glide.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WeaponUI : MonoBehaviour
{

    private ScrollRect m_ScrollRect;
    private GridLayoutGroup m_Grid;

    private RectTransform m_GridRect;

    private WeaponView m_WeaponView;

    private bool isMove = false;
    private float moveLeft;
    private float moveRight;
    /// <summary>
    /// Timer counts seconds since MoveToWeapon and also serves as the lerp fraction.
    /// </summary>
    private float Timer;
    private float decelerationRate;

    private void Awake()
    {
    }

    /// <summary>
    /// Update dereferences m_GridRect, so this must run before the first frame; WeaponView calls it
    /// right after AddComponent.
    /// </summary>
    public void Init(WeaponView weaponView)
    {
        m_WeaponView = weaponView;
        m_ScrollRect = Gutil.FindChirdInParent("Scroll View", transform).GetComponent<ScrollRect>();
        decelerationRate = m_ScrollRect.decelerationRate;
        m_Grid = Gutil.FindChirdInParent("Grid", transform).GetComponent<GridLayoutGroup>();
        m_GridRect = m_Grid.GetComponent<RectTransform>();
    }

    private void Update()
    {
        // 330 is the left offset MoveToWeapon gives id 0, and the clamped pair keeps left plus
        // right at -1500, just as MoveToWeapon does.
        if (m_GridRect.offsetMin.x >= 330)
        {
            m_GridRect.offsetMin = new Vector2(330, m_GridRect.offsetMin.y);
            m_GridRect.offsetMax = new Vector2(-2 * 915, m_GridRect.offsetMax.y);
            m_ScrollRect.decelerationRate = 0;
        }

        // -1830 is the left offset for id 6, since 6 * -360 + 330 = -1830.
        if (m_GridRect.offsetMin.x <= -2 * 915)
        {
            m_GridRect.offsetMin = new Vector2(-2 * 915, m_GridRect.offsetMin.y);
            m_GridRect.offsetMax = new Vector2(330, m_GridRect.offsetMax.y);
            m_ScrollRect.decelerationRate = 0;
        }

        if (isMove)
        {
            Timer += Time.deltaTime;
            // Each frame lerps from the current offset, so the glide eases out; once Timer reaches
            // 1, the lerp lands exactly on the target.
            m_GridRect.offsetMin = new Vector2(Mathf.Lerp(m_GridRect.offsetMin.x, moveLeft, Timer), m_GridRect.offsetMin.y);
            m_GridRect.offsetMax = new Vector2(Mathf.Lerp(m_GridRect.offsetMax.x, moveRight, Timer), m_GridRect.offsetMax.y);
            if (Timer >= 1)
            {
                isMove = false;
            }
        }

    }

    public void MoveToWeapon(int id)
    {
        // For id 2: moveLeft = -720 + 330 = -390, and moveRight = -1500 + 390 = -1110.
        moveLeft = id * -360 + 330;
        moveRight = -750 * 2 - moveLeft;
        Timer = 0;
        isMove = true;
    }

    public void EndMove()
    {
        // This stops a running glide so that it does not fight the user's drag.
        isMove = false;
        // A new drag brings back the inertia that a bound stopped.
        m_ScrollRect.decelerationRate = decelerationRate;
    }


}
