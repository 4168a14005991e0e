/*
 * A pooled projectile driven by BulletControl. Init links it to its owner and sets its skin. Each
 * OnUpdate moves it along its own forward axis by the global step and speed until its local z
 * passes 30, when it hands itself back to the pool.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{

    private Transform m_SkinPos;
    private BulletControl m_BulletControl;


    public float smoothTime;
    private string skinPath;

    void Awake()
    {
        InitRely();
    }

    private void InitRely()
    {
        m_SkinPos = Gutil.FindChirdInParent("Skin", transform).transform;
    }

    public float m_Power
    {
        get
        {
            return Singleton.Instance.m_GameMgr.m_BulletPower;
        }
    }

    public void Init(BulletControl bulletControl, string skinPath)
    {
        m_BulletControl = bulletControl;
        RefreshBulletSkin(skinPath);
    }

    public void OnUpdate()
    {

        this.transform.Translate(Singleton.Instance.m_GameMgr.m_SmoothTime * new Vector3(0, 0, 1) * Singleton.Instance.m_GameMgr.m_BulletSpeed, Space.Self);
        smoothTime = Singleton.Instance.m_GameMgr.m_SmoothTime;
        if (this.transform.localPosition.z > 30)
        {
            RemoveBullit();
        }

    }

    public void RemoveBullit()
    {
        m_BulletControl.RemoveBullet(this);
    }

    public void RefreshBulletSkin(string path)
    {
        // Skips the rebuild when the path is unchanged, so calling this on every reuse costs
        // nothing extra.
        if (skinPath == path)
        {
            return;
        }
        skinPath = path;
        Gutil.ClearList(m_SkinPos);
        Gutil.InstanceGameObject("Bullet/BulletSkin/" + path, m_SkinPos.gameObject);
    }
}
