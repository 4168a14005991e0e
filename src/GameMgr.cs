/*
 * Central game manager. It holds the tuning values, runs a state machine in Update and, while the
 * state is Gaming, drives the bullet, enemy, player and item controllers each frame. Init must run
 * before the first Ready frame, because Ready, Reset and the Begin setter use the controllers and
 * camera component it creates. Ready spawns the player if there is none, resets the run, loads
 * table data, builds enemies and switches to Gaming. The speed-like getters scale by m_GameSpeed,
 * which the GameSpeedPress event sets to 4 while pressed and 1 otherwise. The distance and score
 * setters keep high records and broadcast events.
 */
using UnityEngine;

public class GameMgr : MonoBehaviour
{
    public CameraControl m_CameraControl;
    public Player m_Player;
    public EnemyControl m_EnemyControl;
    public BulletControl m_BulletControl;
    public ItemControl m_ItemControl;
    private GameState gameState;

    private float bulletspeed = 30;             //子弹发射速度
    private float bulletPower = 1f;            //子弹攻击力
    public float bulletRepeatTime = 0.1f;      //子弹发射间隔时间
    private float enemySpeed = 15;              //怪物移动速度
    private float enemyRepeatTime = 3.5f;       //怪物出生间隔时间
    private float enemyDis = 1;                 //怪物间距

    public Vector2 m_EnemyHpRange = new Vector2(0.7f, 1.7f); //怪物HP范围

    private int enemyActionCount = 1;           //多兵种接触概率

    private float weaponCoolUp;                 //武器冷却减免
    private float distance;
    private float score;
    private float smoothTime;
    private float gameSpeed = 1;
    private float gameItemTimer;

    /// <summary>
    /// Reads are multiplied by game speed but writes store the base value: a base of 30 reads as
    /// 120 at speed 4.
    /// </summary>
    public float m_BulletSpeed
    {
        get
        {
            return bulletspeed * m_GameSpeed;
        }
        set
        {
            bulletspeed = value;
        }
    }

    public float m_BulletPower
    {
        get
        {
            return bulletPower;
        }
        set
        {
            bulletPower = value;
        }
    }

    /// <summary>
    /// The interval shrinks as game speed rises: a 0.1 s base reads as 0.025 s at speed 4.
    /// </summary>
    public float m_BulletRepeatTime
    {
        get
        {
            return bulletRepeatTime / m_GameSpeed;
        }
        set
        {
            bulletRepeatTime = value;
        }
    }

    public float m_EnemySpeed
    {
        get
        {
            return enemySpeed * m_GameSpeed;
        }
        set
        {
            enemySpeed = value;
        }
    }

    /// <summary>
    /// 3.5 s base reads 0.875 s at speed 4.
    /// </summary>
    public float m_EnemyRepeatTime
    {
        get
        {
            return enemyRepeatTime / m_GameSpeed;
        }
        set
        {
            enemyRepeatTime = value;
        }
    }

    /// <summary>
    /// Spawn spacing is travel per spawn interval. Game speed cancels out, so with the default
    /// bases it is 15 * 3.5 = 52.5 at any speed.
    /// </summary>
    public float m_EnemyDis
    {
        get
        {
            return m_EnemySpeed * m_EnemyRepeatTime;
        }
    }

    public int m_EnemyActionCount
    {
        get
        {
            return enemyActionCount;
        }
        set
        {
            enemyActionCount = value;
        }
    }

    public float m_WeaponCoolUp
    {
        get
        {
            return weaponCoolUp;
        }
        set
        {
            weaponCoolUp = value;
        }
    }

    public float m_Distance
    {
        get
        {
            return distance;
        }
        set
        {
            distance = value;
            // Raises the saved best distance whenever the current run passes it, then broadcasts
            // the new distance on every write, zero included.
            if (distance > Singleton.Instance.m_GameDataMgr.m_HighDistance)
            {
                Singleton.Instance.m_GameDataMgr.m_HighDistance = distance;
            }
            Singleton.Instance.m_EventMgr.DisEvent(EventName.GameDistance, distance);
        }
    }

    public float m_Score
    {
        get
        {
            return score;
        }

        set
        {
            // Writing the same value returns early, so no record check and no event.
            if (score == value)
            {
                return;
            }

            score = value;
            if (score > Singleton.Instance.m_GameDataMgr.m_HighScore)
            {
                // The record is stored as an int, so a score of 12.9 saves as 12.
                Singleton.Instance.m_GameDataMgr.m_HighScore = (int)score;
            }
            Singleton.Instance.m_EventMgr.DisEvent(EventName.GameScore, score);
        }
    }

    public float m_SmoothTime
    {
        get
        {
            return smoothTime;
        }
        set
        {
            smoothTime = value;
        }
    }

    public float m_GameSpeed
    {
        get
        {
            return gameSpeed;
        }
        set
        {
            gameSpeed = value;
        }
    }

    public float m_GameItemTimer
    {
        get
        {
            return gameItemTimer;
        }

        set
        {
            gameItemTimer = value;
        }
    }

    public GameState m_GameState
    {
        get
        {
            return gameState;
        }
        set
        {
            gameState = value;

            // Begin and Result both stop the music and move the player to x 1000. Begin also
            // clears the run through Reset.
            switch (m_GameState)
            {
                case GameState.Begin:
                    Singleton.Instance.m_MusicMgr.PlayerMusicEnd();
                    Reset();
                    m_Player.transform.localPosition = new Vector3(1000, 0, -5);
                    break;

                case GameState.Result:
                    Singleton.Instance.m_MusicMgr.PlayerMusicEnd();
                    m_Player.transform.localPosition = new Vector3(1000, 0, -5);
                    Singleton.Instance.m_GameDataMgr.m_GetAdRewardTimes = 0;
                    break;
            }
        }
    }

    void Awake()
    {
        // Paired with the removal in OnDestroy, so the event manager keeps no callback to a
        // destroyed manager.
        Singleton.Instance.m_EventMgr.AddEvent(EventName.GameSpeedPress, GameSpeedPressCallBack);
    }

    private void OnDestroy()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.GameSpeedPress, GameSpeedPressCallBack);
    }

    void GameSpeedPressCallBack(int id, object param)
    {
        // The event parameter must be a boxed bool, otherwise unboxing throws
        // InvalidCastException.
        bool isPress = (bool)param;
        m_SmoothTime = Time.smoothDeltaTime;
        m_GameSpeed = isPress ? 4 : 1;
    }

    /// <summary>
    /// The enemy and item roots sit 100 units ahead on z. GameObject.Find returns null when no
    /// object is named SceneCamera, and the AddComponent call then throws.
    /// </summary>
    public void Init()
    {
        GameObject enemyGameObject = new GameObject("EnemyControl");
        m_EnemyControl = enemyGameObject.AddComponent<EnemyControl>();
        m_EnemyControl.transform.localPosition = new Vector3(0, 0, 100);

        GameObject bulletGameObject = new GameObject("BulletControl");
        m_BulletControl = bulletGameObject.AddComponent<BulletControl>();

        GameObject itemGameObject = new GameObject("ItemControl");
        m_ItemControl = itemGameObject.AddComponent<ItemControl>();
        m_ItemControl.transform.localPosition = new Vector3(0, 0, 100);

        m_CameraControl = GameObject.Find("SceneCamera").AddComponent<CameraControl>();
    }

    void InitData()
    {
        //初始化武器属性
        m_BulletRepeatTime = TableMgr.Instance.GetBulletSpeedLevelUpParam(Singleton.Instance.m_GameDataMgr.m_BulletSpeedLevel).RepeatTime;
        m_BulletPower = TableMgr.Instance.GetBulletPowerLevelUpParam(Singleton.Instance.m_GameDataMgr.m_BulletPowerLevel).Power;
        //初始化玩家属性
        m_Player.m_Life = 1;
        //初始化武器冷却属性
        m_WeaponCoolUp = TableMgr.Instance.GetWeaponCoolUpParam(Singleton.Instance.m_GameDataMgr.m_CoolUpLevel).CoolUp;
    }

    int GetEnemyActionCount()
    {
        // Shots per second times power, read through the speed-scaled interval. With a 0.1 s
        // interval and power 1 at speed 1 this is 10, so 10 - 7 = 3. The cast truncates before the
        // subtraction, so slow or weak weapons give negative counts.
        float ac = 1 / m_BulletRepeatTime * m_BulletPower;

        return ((int)ac) - 7;
    }

    void Update()
    {
        switch (m_GameState)
        {
            case GameState.Begin:
                break;
            case GameState.Ready:
                // The player is instantiated only on the first Ready, and later runs reuse it.
                if (m_Player == null)
                {
                    GameObject playerGameObject = Gutil.InstanceGameObject("Player/Player", gameObject);
                    m_Player = playerGameObject.AddComponent<Player>();
                    m_Player.transform.localPosition = new Vector3(0, 0, -5);
                    m_CameraControl.Init(m_Player.gameObject);
                }
                //玩家即时位置
                m_Player.transform.localPosition = new Vector3(0, 0, -5);
                //摄像机即时位置
                m_CameraControl.Init(m_Player.gameObject);

                if (Singleton.Instance.m_GameDataMgr.m_RoleSkinId == 1011)
                {
                    m_Player.skinArmor = 1;
                }
                else
                {
                    m_Player.skinArmor = 0;
                }

                // Order matters here: Reset sets m_EnemyActionCount to 0, InitData loads the
                // interval and power, and only then is the count computed from them.
                Reset();
                InitData();
                m_EnemyActionCount = GetEnemyActionCount();

                m_SmoothTime = Time.smoothDeltaTime;

                m_EnemyControl.BuildEnemy(-1);

                Singleton.Instance.m_MusicMgr.PlayerBgMusic();

                // Ready lasts a single frame before play begins.
                m_GameState = GameState.Gaming;
                break;
            case GameState.Gaming:
                if (m_BulletControl != null)
                {
                    m_BulletControl.OnUpdata();
                }
                if (m_EnemyControl != null)
                {
                    m_EnemyControl.OnUpdate();
                }
                if (m_Player != null)
                {
                    m_Player.OnUpdate();
                }
                if (m_ItemControl != null)
                {
                    m_ItemControl.OnUpdate();
                }

                // Distance grows by enemy speed times frame time, so at speed 4 it accumulates
                // four times faster.
                m_Distance += Time.smoothDeltaTime * m_EnemySpeed;
                break;
            // Revive keeps distance and score. It only reloads weapon data, sets player life back
            // to 1 and rebuilds enemies, again for one frame.
            case GameState.Revive:
                m_Player.transform.localPosition = new Vector3(0, 0, -5);
                InitData();
                m_EnemyControl.Reset();
                m_EnemyControl.BuildEnemy(-1);
                m_GameState = GameState.Gaming;
                break;
            case GameState.Pasue:
                break;
            case GameState.Result:
                break;
        }
    }

    /// <summary>
    /// Clears the run counters. The distance and score setters broadcast their events here, but an
    /// unchanged zero score does not. Controllers that exist are reset and the bullet type goes
    /// back to Line. The camera reset runs whether or not Init attached the camera component.
    /// </summary>
    void Reset()
    {
        m_Distance = 0;
        m_Score = 0;
        m_EnemyActionCount = 0;
        m_GameItemTimer = 100;

        if (m_BulletControl != null)
        {
            m_BulletControl.Reset();
            //初始化武器为直线子弹
            m_BulletControl.m_BulletType = BulletType.Line;
        }
        if (m_EnemyControl != null)
        {
            m_EnemyControl.Reset();
        }
        if (m_ItemControl != null)
        {

        }

        //摄像机抖动重置
        m_CameraControl.Reset();
    }
}
