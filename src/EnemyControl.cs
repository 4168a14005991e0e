/*
 * Spawns and recycles the rows the player shoots through. Each wave takes a door, which OnUpdate
 * slides toward the player, and fills the door's EnemyPos child with either a 3 by 4 grid of enemy
 * blocks or one obstacle prefab. Enemies and doors are pooled in paired live and parked lists,
 * moved across by GetEnemy/RemoveEnemy and GetEnemyObj/RemoveEnemyObj, and parked objects sit at x
 * 10000. Waves are spaced by distance travelled, and one item build follows each wave after half
 * of m_EnemyRepeatTime.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EnemyControl : MonoBehaviour
{

    /// <summary>
    /// Distance the rows have moved since the last wave; a new wave starts when it reaches
    /// m_EnemyDis.
    /// </summary>
    private float enemyDis;
    private float itemTimer;
    private bool isCanCreateItem;
    private GameMgr m_GameMgr;
    

    private List<Enemy> listEnemyCatch = new List<Enemy>();
    private List<Enemy> listEnemy = new List<Enemy>();


    private List<GameObject> listEnemyObj = new List<GameObject>();
    private List<GameObject> listEnemyObjCatch = new List<GameObject>();

    private List<EnemyObstacle> listEnemyObstacle = new List<EnemyObstacle>();


    /// <summary>
    /// Spawn grid indexed [row][column], filled by InitPos.
    /// </summary>
    private List<List<Vector3>> m_EnemyPos = new List<List<Vector3>>();

    float rowDis = 2.1f;
    float lineDis = 2.1f;
    Vector3 beginPos = new Vector3(-3f, 0.5f, 0);
    private float enemyTimer = 1.75f;

    /// <summary>
    /// Rolls from 0 to 99 compared against EnemyOrObstaclePercent: a roll below it builds enemies,
    /// otherwise an obstacle. The next roll is drawn one wave early so SetTime can see it.
    /// </summary>
    private int m_CurIndex;
    private int m_NextIndex;
    private bool isEnemyOrObstacle;

    void Awake()
    {
        InitPos();
        InitEnemy();
        m_GameMgr = Singleton.Instance.m_GameMgr;
    }

    private void InitPos()
    {
        for (int i = 0; i < 3; i++)
        {
            List<Vector3> listPos = new List<Vector3>();
            m_EnemyPos.Add(listPos);
            for (int j = 0; j < 4; j++)
            {
                // Columns step 2.1 on x and rows step 2.1 on y from (-3, 0.5), so row 2, column 3
                // lands at (3.3, 4.7, 0).
                m_EnemyPos[i].Add(new Vector3(j * lineDis, i * rowDis, 0) + beginPos);
            }
        }
    }

    private void InitEnemy()
    {
        // Prewarms 20 enemies, then Reset parks them in the pool.
        for (int i = 0; i < 20; i++)
        {
            GetEnemy();
        }
        Reset();
    }

    public void OnUpdate()
    {
        // Enemies are parented to a moving door, so their own update only checks whether they have
        // fallen behind.
        for (int i = 0; i < listEnemy.Count; i++)
        {
            listEnemy[i].OnUpdate();
        }

        for (int i = listEnemyObj.Count - 1; i >= 0; i--)
        {
            listEnemyObj[i].transform.localPosition += new Vector3(0, 0, -1) * Time.smoothDeltaTime * Singleton.Instance.m_GameMgr.m_EnemySpeed;

            // A door is recycled 15 units behind the player; the loop runs backwards so that no
            // door is skipped when the list shrinks.
            if (listEnemyObj[i].transform.position.z < Singleton.Instance.m_GameMgr.m_Player.transform.position.z - 15)
            {
                RemoveEnemyObj(listEnemyObj[i]);
            }
        }

        for (int i = 0; i < listEnemyObstacle.Count; i++)
        {
            listEnemyObstacle[i].OnUpdate();
        }


        enemyTimer += Time.smoothDeltaTime;
        enemyDis += Time.smoothDeltaTime * m_GameMgr.m_EnemySpeed;
        if (enemyDis >= m_GameMgr.m_EnemyDis)
        {

            enemyTimer = 0;
            enemyDis = 0;
            itemTimer = 0;
            isCanCreateItem = true;
            // m_NextIndex starts at 0, so the first wave is enemies whenever
            // EnemyOrObstaclePercent is above 0.
            m_CurIndex = m_NextIndex;
            if (m_CurIndex < GameDefine.EnemyOrObstaclePercent)
            {
                BuildEnemy();
            }
            else
            {
                BuildObstacle();
            }
            m_NextIndex = UnityEngine.Random.Range(0, 100);
            SetTime();
        }

        itemTimer+= Time.smoothDeltaTime;
        // Fires at most once per wave: isCanCreateItem is set when a wave spawns and cleared after
        // the item is built.
        if (itemTimer >= m_GameMgr.m_EnemyRepeatTime / 2 && isCanCreateItem)
        {
            Singleton.Instance.m_GameMgr.m_ItemControl.RepeatBuildItem();
            isCanCreateItem = false;
            itemTimer = 0;
        }

    }

    /// <summary>
    /// Checked case by case, the result depends only on the next wave: 3 seconds when enemies come
    /// next, 1.2 when an obstacle does.
    /// </summary>
    private void SetTime()
    {
        if (m_CurIndex < GameDefine.EnemyOrObstaclePercent && m_NextIndex < GameDefine.EnemyOrObstaclePercent)
        {
            m_GameMgr.m_EnemyRepeatTime = 3;
        }
        else if (m_CurIndex < GameDefine.EnemyOrObstaclePercent && m_NextIndex >= GameDefine.EnemyOrObstaclePercent)
        {
            m_GameMgr.m_EnemyRepeatTime = 1.2f;
        }
        else if (m_CurIndex >= GameDefine.EnemyOrObstaclePercent && m_NextIndex >= GameDefine.EnemyOrObstaclePercent)
        {
            m_GameMgr.m_EnemyRepeatTime = 1.2f;
        }
        else
        {
            m_GameMgr.m_EnemyRepeatTime = 3;
        }
    }

    public void BuildObstacle()
    {
        GameObject enemyDoor = GetEnemyObj();

        // Range with int bounds excludes the maximum, so this picks one of the prefabs numbered 1
        // to 18.
        int doorType = UnityEngine.Random.Range(1, 19);
        if (doorType > 18)
        {
            doorType = 18;
        }
        GameObject obstacle = Gutil.InstanceGameObject("Enemy/ObstacleEnemy"+doorType, Gutil.FindChirdInParent("EnemyPos", enemyDoor.transform));
        EnemyObstacle enemyObstacle = obstacle.transform.gameObject.AddComponent<EnemyObstacle>();
        listEnemyObstacle.Add(enemyObstacle);

    }

    public void BuildEnemy(int offset = 0)
    {
        Debug.Log("============BuildEnemy==============");
        Singleton.Instance.m_GameMgr.m_EnemyActionCount++;
        List<Vector2> holes = GetEnemyHole();
        GameObject enemyDoor = GetEnemyObj();
        GameObject enemyPos = Gutil.FindChirdInParent("EnemyPos", enemyDoor.transform);
        int topCount = 0;
        for (int rowIndex = 0; rowIndex < 3; rowIndex++)
        {
            for (int lineIndex = 0; lineIndex < 4; lineIndex++)
            {
                if (IsEnemyHole(rowIndex, lineIndex, holes) == false)
                {

                    Enemy enemy = GetEnemy();
                    enemy.transform.localPosition = m_EnemyPos[rowIndex][lineIndex];
                    // Hp grows with the cube of distance over 300 and with the cube of each
                    // upgrade level above 1. Example: distance 600 with levels 2 and 1 gives 8*5 +
                    // 1*4 + 0 = 44, and then the random factor from m_EnemyHpRange applies.
                    float hp = Mathf.Pow(Singleton.Instance.m_GameMgr.m_Distance / 300, 3) * 5 + Mathf.Pow(Singleton.Instance.m_GameDataMgr.m_BulletSpeedLevel - 1, 3) * 4 + Mathf.Pow(Singleton.Instance.m_GameDataMgr.m_BulletPowerLevel - 1, 3) * 4;
                    hp *= UnityEngine.Random.Range(m_GameMgr.m_EnemyHpRange.x, m_GameMgr.m_EnemyHpRange.y);
                    int topRandom = UnityEngine.Random.Range(0, 100);
                    // Each block has an even chance of a 0.7 discount, capped at three per wave.
                    // Blocks are visited from row 0 upward, so earlier cells take the discounts
                    // first.
                    if (topRandom < 50 && topCount < 3)
                    {
                        hp *= 0.7f;
                        ++topCount;
                    }

                    // Hp is kept at 1 or more so Init does not trigger the below-1 removal in the
                    // setter.
                    if (hp < 1)
                    {
                        hp = 1;
                    }
                    Debug.Log(hp);

                    enemy.Init(hp, this);
                    enemy.transform.parent = enemyPos.transform;
                }
            }
        }
        // Each unit of offset pushes the door 50 further along z.
        enemyDoor.transform.localPosition += new Vector3(0, 0, 50) * offset;
    }

    private bool IsEnemyHole(int rowIndex, int lineIndex, List<Vector2> holes)
    {
        for (int i = 0; i < holes.Count; i++)
        {
            if ((int)holes[i].x == rowIndex)
            {
                if ((int)holes[i].y == lineIndex)
                {
                    return true;
                }
            }
        }
        return false;
    }
   

    /// <summary>
    /// 80 rolls in 100 leave the grid full and the other 20 leave one gap. Int Range excludes the
    /// maximum, so the gap falls in row 0 or 1 and column 0, 1 or 2.
    /// </summary>
    private List<Vector2> GetEnemyHole()
    {
        List<Vector2> listHolePos = new List<Vector2>();

        int index = UnityEngine.Random.Range(0, 100);
        int holeCount = 0;

        if (index < 80)
        {
            holeCount = 0;
        }
        else if (index >= 80)
        {
            holeCount = 1;
        }



        for (int i = 0; i < holeCount; i++)
        {
            int rowIndex = UnityEngine.Random.Range(0, 2);
            int lineIndex = UnityEngine.Random.Range(0, 3);
            Vector2 pos = new Vector2(rowIndex, lineIndex);

            listHolePos.Add(pos);
        }
        return listHolePos;
    }

    private Enemy GetEnemy()
    {
        Enemy enemy = null;

        if (listEnemyCatch.Count > 0)
        {
            enemy = listEnemyCatch[0];
            listEnemyCatch.RemoveAt(0);
        }
        else
        {
            GameObject obj = Gutil.InstanceGameObject("Enemy/NormalEnemy", gameObject);
            enemy = obj.AddComponent<Enemy>();
        }
        enemy.transform.localScale = new Vector3(1, 1, 1);
        enemy.transform.localPosition = Vector3.zero;
        enemy.gameObject.SetActive(true);

        listEnemy.Add(enemy);
        return enemy;
    }
    /// <summary>
    /// Hides the enemy, moves it to the pool and reparents it to this controller so it no longer
    /// travels with a door.
    /// </summary>
    public void RemoveEnemy(Enemy enemy)
    {
        enemy.m_IsActive = false;
        listEnemy.Remove(enemy);
        listEnemyCatch.Add(enemy);

        enemy.transform.localPosition = new Vector3(10000, 0, 0);
        enemy.transform.parent = transform;
    }

    private GameObject GetEnemyObj()
    {

        GameObject obj = null;

        if (listEnemyObjCatch.Count > 0)
        {
            obj = listEnemyObjCatch[0];
            listEnemyObjCatch.RemoveAt(0);
        }
        else
        {
            obj = Gutil.InstanceGameObject("Enemy/EnemyDoor/EnemyDoor", gameObject);
        }
        obj.transform.parent = transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        listEnemyObj.Add(obj);
        return obj;
    }

    public void RemoveEnemyObj(GameObject obj)
    {
        listEnemyObj.Remove(obj);
        listEnemyObjCatch.Add(obj);

        if (obj.transform.childCount > 0)
        {
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                Enemy enemy = obj.transform.GetChild(i).GetComponent<Enemy>();
                if (enemy != null)
                {
                    RemoveEnemy(enemy);
                }
            }
        }

        obj.transform.localPosition = new Vector3(10000, 0, 0);
        obj.transform.parent = transform;
    }
    public void Reset()
    {
        // The step decrements and then increments, so i stays 0 and each pass removes the first
        // live enemy until the list is empty.
        for (int i = 0; i < listEnemy.Count; i--, i++)
        {
            RemoveEnemy(listEnemy[i]);
        }

        for (int i = listEnemyObstacle.Count - 1; i >= 0; i--)
        {
            RemoveObstacle(listEnemyObstacle[i]);
        }

        for (int i = listEnemyObj.Count - 1; i >= 0; i--)
        {
            RemoveEnemyObj(listEnemyObj[i]);
        }
    }

    /// <summary>
    /// Reading listEnemyObj[0] throws when no door is live, and the catch then skips scheduling
    /// WaitDestory.
    /// </summary>
    public void DestoryRowEnemy()
    {
        try
        {

            Debug.Log(listEnemyObj[0]);
            Invoke("WaitDestory", 0.3f);
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
        }
    }


    /// <summary>
    /// Clears the oldest live door after the delay. The first child under EnemyPos decides the
    /// kind: with an Enemy it is an enemy wave, otherwise an obstacle, and with no children the
    /// previous kind is kept.
    /// </summary>
    private void WaitDestory()
    {
        GameObject parent = Gutil.FindChirdInParent("EnemyPos", listEnemyObj[0].transform);
        if (parent.transform.childCount > 0)
        {
            if (parent.transform.GetChild(0).GetComponent<Enemy>() == null)
            {
                isEnemyOrObstacle = false;
            }
            else
            {
                isEnemyOrObstacle = true;
            }
        }

        if (isEnemyOrObstacle)
        {

            // Enemies are gathered first because RemoveEnemy reparents each one, which would
            // change the children being enumerated. Each enemy then adds half its hp to the score
            // as it is removed.
            List<Enemy> listEnemy = new List<Enemy>();
            foreach (Transform item in parent.transform)
            {
                Debug.Log(item.name);
                if (item.GetComponent<Enemy>() != null)
                {
                    listEnemy.Add(item.GetComponent<Enemy>());
                }
            }

            for (int i = 0; i < listEnemy.Count; i++)
            {
                EffectMgr.Instance.ShowEffect("EnemyDestory2", listEnemy[i].gameObject, Vector3.zero, false);
                Singleton.Instance.m_GameMgr.m_Score += listEnemy[i].m_HpNum / 2;
                RemoveEnemy(listEnemy[i]);
            }
            listEnemy = null;
        }
        else
        {

            EnemyObstacle obstacle = parent.transform.GetChild(0).GetComponentInChildren<EnemyObstacle>();
            if (obstacle != null)
            {
                EffectMgr.Instance.ShowEffect("EnemyDestory2", obstacle.transform.parent.gameObject, new Vector3(0, 2f, -2), false);
                RemoveObstacle(obstacle);
            }
        }
    }

    /// <summary>
    /// Drops the obstacle from the update list and destroys the object held in its m_Obstacle.
    /// </summary>
    public void RemoveObstacle(EnemyObstacle obstacle)
    {
        listEnemyObstacle.Remove(obstacle);
        Destroy(obstacle.m_Obstacle);
    }

}
