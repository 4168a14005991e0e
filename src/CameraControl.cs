/*
 * Makes a camera follow a player during gameplay, keeping it a fixed distance back at a pitch and
 * height that shift with the player's height. Init must run before LateUpdate sees the Gaming
 * state, because it stores the player and both start positions.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {

    //镜头与玩家的初始位置和距离
    private Vector3 m_CameraBeginPos;
    private Vector3 m_PlayerBeginPos;
    private GameObject m_Player;

    //镜头与玩家之间的夹角，以及距离
    private float mX;
    public float distance = 5;
    public float mY = -5;
    public float mHeight = 2;

    private float minY = 3.5f;
    private float maxY = 2.6f;
    private float minHeight = 1f;
    private float maxHeight = -1f;


 
    //阻尼比，如果启用阻尼请不要填写过低的数值，不然镜头晃动剧烈
    public bool isNeedDamping = true;
    public float damping = 10;


    public void Init(GameObject player)
    {
        m_Player = player;
        m_CameraBeginPos = transform.localPosition;
        m_PlayerBeginPos = player.transform.localPosition;
        // Replaces any inspector value for distance with the starting gap between camera and
        // player.
        distance = Vector3.Distance(m_CameraBeginPos, m_PlayerBeginPos);
    }


    public void Reset()
    {
        // Before Init there is no stored start position, so nothing is moved.
        if (m_Player == null)
            return;
        transform.localPosition = m_CameraBeginPos;
    }

    void LateUpdate()
    {

        if (Singleton.Instance.m_GameMgr.m_GameState == GameState.Gaming)
        {
            // Lerp clamps its factor: a player at y 0 gives height 1 and pitch 3.5, at y 5 or
            // above height -1 and pitch 2.6.
            mHeight = Mathf.Lerp(minHeight, maxHeight, m_Player.transform.localPosition.y / 5);
            mY = Mathf.Lerp(minY, maxY, m_Player.transform.localPosition.y / 5);

            //将旋转角度赋值给四元数
            Quaternion rotation = Quaternion.Euler(mY, mX, 0);
            //通过旋转给摄像机一个新的相对地点
            Vector3 position = rotation * new Vector3(0, 0, -distance) + m_Player.transform.position + new Vector3(0, mHeight, 0);


            //如果你感觉锁镜头太特么生硬了的话可以加阻尼
            if (isNeedDamping)
            {
                // With damping 10 at 60 fps, the factor is about 0.17, so each frame closes about
                // a sixth of the remaining gap.
                transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * damping);
                transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * damping);
            }
            else
            {
                transform.rotation = rotation;
                transform.position = position;
            }

        }
    }

    /// <summary>
    /// Shifts the angle by 360 at most once, then clamps it to the range.
    /// </summary>
    private float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
        {
            angle += 360;
        }
        if (angle > 360)
        {
            angle -= 360;
        }
        return Mathf.Clamp(angle, min, max);
    }
}
