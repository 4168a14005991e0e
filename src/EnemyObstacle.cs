/*
 * Turns trigger hits from this obstacle's child colliders into game outcomes. A bullet is consumed
 * with a sound and effect. A small or big bomb removes the obstacle, and a big bomb also loses one
 * life. Player contact costs the player a life. The enemy controller calls OnUpdate, which removes
 * the obstacle once it falls 10 units behind the player, and every removal goes through that
 * controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyObstacle : MonoBehaviour
{
    public GameObject m_Obstacle;

    List<Collision> listCollision = new List<Collision>();

    /// <summary>
    /// Cleared for 0.2 s after each player contact, so touches from several child colliders inside
    /// that window cost only one life.
    /// </summary>
    bool isCanHit = true;

    private void Awake()
    {
        m_Obstacle = this.gameObject;

        foreach (Transform child in transform)
        {
            if (child.GetComponent<Collider>() != null)
            {
                // Every child that has a collider gets an EnemyEvent initialised with
                // OnTriggerEnterCallBack, so hits on child colliders reach the handler below.
                child.gameObject.AddComponent<EnemyEvent>().Init(OnTriggerEnterCallBack);
            }
        }
    }

    public void OnUpdate()
    {
        if (m_Obstacle.transform.position.z < Singleton.Instance.m_GameMgr.m_Player.transform.position.z - 10)
        {
            Remove();
        }
    }

    void InitHitState()
    {
        isCanHit = true;
    }

    void OnTriggerEnterCallBack(Collider other)
    {
        if (other.tag == "Bullet")
        {
            Bullet bullet = other.GetComponentInParent<Bullet>();
            if (bullet != null)
            {
                Singleton.Instance.m_MusicMgr.PlayerSound("ShootHit", 0.5f);
                EffectMgr.Instance.ShowEffect("BulletHit", bullet.gameObject, new Vector3(0, 0, -2));
                bullet.RemoveBullit();
            }
        }

        if (other.tag == "SmallBomb")
        {
            Remove();
            EffectMgr.Instance.ShowEffect("BombHit", other.gameObject, new Vector3(0, 0, -2));
        }
        if (other.tag == "BigBomb")
        {
            Remove();
            EffectMgr.Instance.ShowEffect("BombHit", other.gameObject, new Vector3(0, 0, -2));
            BigBomb bigBomb = other.GetComponent<BigBomb>();
            // GetComponent returns null when the tagged object has no BigBomb component, and this
            // line then throws.
            bigBomb.Life--;
        }

        //碰撞到玩家
        if (other.tag == "Player")
        {
            if (!isCanHit)
            {
                return;
            }
            isCanHit = false;
            Invoke("InitHitState", 0.2f);
            Debug.Log(other.name);
            Player player = other.GetComponentInParent<Player>();
            if (player != null)
            {
                // With exactly one life left the obstacle stays in place and the player drops to
                // zero; with 3 lives it is removed and the player keeps 2.
                if (player.m_Life > 1)
                {
                    Remove();
                }
                player.m_Life--;
            }
        }
    }

    void Remove()
    {
        Singleton.Instance.m_GameMgr.m_EnemyControl.RemoveObstacle(this);
    }
}
