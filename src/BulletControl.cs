/*
 * Fires and recycles the player's bullets. OnUpdata is called from outside each frame: it runs the
 * builder for the current BulletType, which spawns bullets through GetBullet on a shared timer,
 * then advances every live bullet. Bullets move between two lists: listBullet holds those in
 * flight and listBulletCatch holds parked ones waiting for reuse, and only GetBullet and
 * RemoveBullet move them across. The Laser type instead keeps one beam object under the player and
 * deals damage by raycast every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletControl : MonoBehaviour
{
    private string skinPath;
    private BulletType bulletType;
    public BulletType m_BulletType { get { return bulletType; } set { bulletType = value; } }
    /// <summary>
    /// Flips on each Line shot to alternate the muzzle offset from side to side.
    /// </summary>
    private bool isBulletRL;
    /// <summary>
    /// Seconds since the last shot, shared by all builders, so switching type keeps the running
    /// count.
    /// </summary>
    private float timerBullet;

    /// <summary>
    /// Pool of parked bullets, taken from the front by GetBullet and refilled at the end by
    /// RemoveBullet.
    /// </summary>
    private List<Bullet> listBulletCatch = new List<Bullet>();
    private List<Bullet> listBullet = new List<Bullet>();
     
    /// <summary>
    /// The beam instance while the Laser type is active; OnUpdata destroys it once another type is
    /// chosen.
    /// </summary>
    private GameObject m_Laser;
    /// <summary>
    /// Last object the laser struck, kept so the hit sound plays only when the beam moves onto a
    /// different object.
    /// </summary>
    private GameObject m_HitObj;

    void Awake()
    {
        // Skin changes arrive through the event manager. The current skin path is read before
        // prewarming so the first bullets are built with it.
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateBulletSkin, UpdateBulletSkinCallBack);
        BulletSkin.Param param = TableMgr.Instance.GetBulletSkinParam(Singleton.Instance.m_GameDataMgr.m_BulletSkinId);
        skinPath = param.SkinPath;
        InitBullet();
    }

    private void InitBullet()
    {
        // Prewarms 100 bullets; Reset then parks them all in listBulletCatch for reuse.
        for (int index = 0; index < 100; index++)
        {
            GetBullet();
        }
        Reset();
    }

    /// <summary>
    /// Ignores its arguments and rereads the skin id from game data. Only parked bullets are
    /// refreshed here; bullets in flight keep their skin until GetBullet takes them again, which
    /// refreshes them.
    /// </summary>
    private void UpdateBulletSkinCallBack(int id, object param)
    {
        Debug.Log("UpdateBulletSkinCallBack");
        BulletSkin.Param bullteSkinParam = TableMgr.Instance.GetBulletSkinParam(Singleton.Instance.m_GameDataMgr.m_BulletSkinId);
        for (int index = 0; index < listBulletCatch.Count; index++)
        {
            listBulletCatch[index].RefreshBulletSkin(bullteSkinParam.SkinPath);
        }
    }

    public void OnUpdata()
    {

        switch (m_BulletType)
        {
            case BulletType.Line:
                {
                    BuildBulletLine();
                }
                break;

            case BulletType.DoubleLine:
                {
                    BuildBulletDoubleLine();
                }
                break;
            case BulletType.ScatteringLine:
                {
                    BuildBulletScatteringLine();
                }
                break;
            case BulletType.Laser:
                {
                    BuildBulletLaser();
                }
                break;
        }
        if (m_BulletType != BulletType.Laser && m_Laser != null)
        {
            Destroy(m_Laser);
        }

        // Bullet.OnUpdate can call RemoveBullet, which removes from listBullet; the loop runs
        // backwards so that no bullet is skipped.
        for (int index = listBullet.Count - 1; index >= 0; index--)
        {
            listBullet[index].OnUpdate();
        }
    }

    private void BuildBulletLine()
    {
        // Time accumulates until the repeat time is reached, then resets to 0 and drops any
        // excess. With a repeat time of 0.1 and frames of 0.016, a shot fires on the seventh frame
        // at 0.112 and the 0.012 overshoot is lost.
        timerBullet += Time.smoothDeltaTime;
        if (timerBullet >= Singleton.Instance.m_GameMgr.m_BulletRepeatTime)
        {
            timerBullet = 0;
            Bullet bullet = GetBullet();
            // The first shot goes to +0.05 on x, the next to -0.05, and so on, so a single stream
            // zigzags slightly around the player.
            isBulletRL = !isBulletRL;
            bullet.transform.localPosition = Singleton.Instance.m_GameMgr.m_Player.transform.localPosition + new Vector3(isBulletRL ? 0.05f : -0.05f, 0, 0);
        }

    }

    private void BuildBulletDoubleLine()
    {
        timerBullet += Time.smoothDeltaTime;
        if (timerBullet >= Singleton.Instance.m_GameMgr.m_BulletRepeatTime)
        {
            timerBullet = 0;
            Bullet bullet = GetBullet();
            // Two bullets per shot, 0.2 to either side of the player on x.
            bullet.transform.localPosition = Singleton.Instance.m_GameMgr.m_Player.transform.localPosition + new Vector3(0.2f, 0, 0);

            Bullet bullet2 = GetBullet();
            bullet2.transform.localPosition = Singleton.Instance.m_GameMgr.m_Player.transform.localPosition - new Vector3(0.2f, 0, 0);
        }
    }


    /// <summary>
    /// Fires five bullets per shot by subtracting each offset from the player position: one at the
    /// center and four at the corners, 0.2 away on both x and y.
    /// </summary>
    private void BuildBulletFiveLine()
    {
        timerBullet += Time.smoothDeltaTime;
        if (timerBullet >= Singleton.Instance.m_GameMgr.m_BulletRepeatTime)
        {
            timerBullet = 0;
            for (int i = 0; i < 5; i++)
            {
                Bullet bullet = GetBullet();
                float xOffset = 0;
                float yOffset = 0;
                switch (i)
                {
                    case 0:
                        {
                            xOffset = 0;
                            yOffset = 0;

                        }
                        break;
                    case 1:
                        {
                            xOffset = 0.2f;
                            yOffset = 0.2f;
                        }
                        break;
                    case 2:
                        {
                            xOffset = 0.2f;
                            yOffset = -0.2f;
                        }
                        break;

                    case 3:
                        {
                            xOffset = -0.2f;
                            yOffset = 0.2f;
                        }
                        break;

                    case 4:
                        {
                            xOffset = -0.2f;
                            yOffset = -0.2f;
                        }
                        break;
                }

                bullet.transform.localPosition = Singleton.Instance.m_GameMgr.m_Player.transform.localPosition - new Vector3(xOffset, yOffset, 0);
            }
        }
    }

    private void BuildBulletScatteringLine()
    {
        timerBullet += Time.smoothDeltaTime;
        if (timerBullet >= Singleton.Instance.m_GameMgr.m_BulletRepeatTime)
        {
            timerBullet = 0;
            // Degrees each side bullet is turned. Bullet.OnUpdate moves along the bullet's own
            // forward axis, so this rotation sets the flight direction.
            float angle = 5;

            for (int i = 0; i < 3; i++)
            {
                Bullet bullet = GetBullet();
                float xOffset = 0;
                float yOffset = 0;

                // With i running from 0 to 2, the three bullets get euler angles (0,0,0), (0,5,0)
                // and (0,-5,0): one straight ahead and two turned 5 degrees each way about the y
                // axis.
                switch (i)
                {
                    case 0:
                        {
                            xOffset = 0;
                            yOffset = 0;
                        }
                        break;

                    case 4:
                        {
                            xOffset = angle;
                            yOffset = 0;
                        }
                        break;
                    case 3:
                        {
                            xOffset = -angle;
                            yOffset = 0;
                        }
                        break;

                    case 1:
                        {
                            xOffset = 0;
                            yOffset = angle;
                        }
                        break;

                    case 2:
                        {
                            xOffset = 0;
                            yOffset = -angle;
                        }
                        break;
                }
                bullet.transform.localPosition = Singleton.Instance.m_GameMgr.m_Player.transform.localPosition;
                bullet.transform.localEulerAngles = new Vector3(xOffset, yOffset, 0);
            }
        }
    }

    private void BuildBulletLaser()
    {

        if (m_Laser == null)
        {
            // Created once and parented to the player so it follows; later frames reuse it.
            m_Laser = Gutil.InstanceGameObject("Bullet/Laser", Singleton.Instance.m_GameMgr.m_Player.gameObject);
        }
        // The ray starts at the player's world position and runs along world +z for up to 100
        // units, hitting only layers 8 and 10.
        Ray ray = new Ray(Singleton.Instance.m_GameMgr.m_Player.transform.position, Vector3.forward);
        RaycastHit hit;
        LayerMask layer = 1 << 8 | 1 << 10;
        if (Physics.Raycast(ray, out hit, 100, layer))
        {
            if (hit.transform.gameObject != m_HitObj)
            {
                m_HitObj = hit.transform.gameObject;
                Singleton.Instance.m_MusicMgr.PlayerSound("Laser", 1f);
            }
            // Stretches the beam on z to the hit distance, so a target 12 units away gives a z
            // scale of 12.
            m_Laser.transform.localScale = new Vector3(1, 1, Vector3.Distance(Singleton.Instance.m_GameMgr.m_Player.transform.position, hit.point));
            EffectMgr.Instance.ShowEffectAtPos("LaserHit", Singleton.Instance.m_GameMgr.m_Player.gameObject, hit.point + new Vector3(0,0,-2), false);
            Enemy enemy = hit.transform.GetComponent<Enemy>();
            if (enemy != null)
            {
                // Damage lands every frame the beam stays on an enemy, not once per shot. At a
                // bullet power of 10, each frame takes 10 hp and adds 5 to the score.
                enemy.m_HpNum -= Singleton.Instance.m_GameMgr.m_BulletPower;
                Singleton.Instance.m_GameMgr.m_Score += 0.5f*Singleton.Instance.m_GameMgr.m_BulletPower;
            }
        }
    }

    /// <summary>
    /// Reuses the oldest parked bullet, or builds a new one linked to this controller when the pool
    /// is empty. Either way the bullet is activated, its rotation is cleared so a scattered bullet
    /// does not keep its angle, it is given the current skin, and it is added to the live list.
    /// </summary>
    public Bullet GetBullet()
    {

        Bullet bullet = null;
        if (listBulletCatch.Count > 0)
        {
            bullet = listBulletCatch[0];
            listBulletCatch.RemoveAt(0);
        }
        else
        {
            GameObject obj = Gutil.InstanceGameObject("Bullet/Bullet", gameObject);
            bullet = obj.AddComponent<Bullet>();
            bullet.Init(this, skinPath);
        }
        bullet.gameObject.SetActive(true);
        bullet.transform.localEulerAngles = Vector3.zero;
        BulletSkin.Param param = TableMgr.Instance.GetBulletSkinParam(Singleton.Instance.m_GameDataMgr.m_BulletSkinId);
        bullet.RefreshBulletSkin(param.SkinPath);

        listBullet.Add(bullet);
        return bullet;

    }

    /// <summary>
    /// Parks a bullet: it moves to the pool list, is hidden and is placed far off at x 10000, which
    /// shrinks listBullet by one.
    /// </summary>
    public void RemoveBullet(Bullet bullet)
    {
        listBullet.Remove(bullet);
        listBulletCatch.Add(bullet);
        bullet.gameObject.SetActive(false);
        bullet.transform.localPosition = new Vector3(10000, 0, 0);
    }

    public void Reset()
    {
        // The step decrements and then increments, so i stays 0 and each pass removes the first
        // live bullet until listBullet is empty.
        for (int i = 0; i < listBullet.Count; i--, i++)
        {
            RemoveBullet(listBullet[i]);
        }
    }
}
