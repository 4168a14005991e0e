/*
 * A pooled enemy block whose hit points drive its state. Every write to m_HpNum updates the
 * floating label and its scale and recolors the block from its hp. Once hp falls below 1, the same
 * write plays the break effect and sound and returns the block to EnemyControl. Trigger contacts
 * feed that setter: bullets subtract their power, bombs zero it, and touching the player costs a
 * life.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    private TextMesh lbl_Hp;
    private EnemyControl m_EnemyControl;
    private bool isActive;
    /// <summary>
    /// Setting the flag also activates or deactivates the object.
    /// </summary>
    public bool m_IsActive { get { return isActive; } set { isActive = value; gameObject.SetActive(isActive); } }

    private int beginColor = 180;
    private int endColor = 242;

    private float hpNum;
    public float m_HpNum
    {
        get
        {
            return hpNum;
        }
        set
        {
            hpNum = value;
            lbl_Hp.text = Gutil.Addk((int)hpNum);
            // Longer labels are drawn smaller: three characters at 0.4, four or more at 0.3, and
            // anything shorter at 0.5.
            if (lbl_Hp.text.Length == 3)
            {
                lbl_Hp.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            }
            else if (lbl_Hp.text.Length >= 4)
            {
                lbl_Hp.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            }
            else
            {
                lbl_Hp.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            }

            float color = GetColorValue(hpNum);
            // The hue from GetColorValue is in degrees and is divided by 360 for HSVToRGB.
            Color myColor = Color.HSVToRGB(color / 360, 0.6666667f, 0.78431374f);
            gameObject.GetComponent<MeshRenderer>().material.color = myColor;

            if (hpNum < 1)
            {
                EffectMgr.Instance.ShowEffect("EnemyDestory1", gameObject, Vector3.zero, false);
                Singleton.Instance.m_MusicMgr.PlayerSound("BreakEnemy", 1f);
                m_EnemyControl.RemoveEnemy(this);
                if (Singleton.Instance.m_GameDataMgr.m_MobleOpen)
                {
                    Handheld.Vibrate();
                }
            }

        }
    }

    /// <summary>
    /// Maps hp to a hue that starts at 180 and falls toward a floor of 0 as hp grows. When the
    /// upgrade total exceeds 50, hp is scaled as a percentage of it; otherwise hp is tripled.
    /// Example: speed level 4 and power level 3 give 27*4 + 8*4 = 140, so hp 70 becomes 50 and the
    /// hue is 130. At levels 1 and 1 the total is 0, so hp 20 becomes 60 and the hue is 120.
    /// </summary>
    private float GetColorValue(float hp)
    {
        float powerCount = Mathf.Pow(Singleton.Instance.m_GameDataMgr.m_BulletSpeedLevel - 1, 3) * 4 + Mathf.Pow(Singleton.Instance.m_GameDataMgr.m_BulletPowerLevel - 1, 3) * 4;

        if (powerCount > 50)
        {
            hp = hp / powerCount * 100;
        }
        else
        {
            hp *= 3;
        }

        float color = 0;
        color = beginColor - hp;

        if (color <= 0)
        {
            color = 0;
        }
        return color;
    }

    void Awake()
    {
        InitRely();
    }

    private void InitRely()
    {
        lbl_Hp = Gutil.FindChirdInParent("lbl_Hp", transform).GetComponent<TextMesh>();
    }

    public void Init(float hp, EnemyControl enemyControl)
    {
        m_EnemyControl = enemyControl;
        m_HpNum = hp;
    }

    public void OnUpdate()
    {
        // Blocks more than 5 units behind the player are recycled.
        if (this.transform.position.z < Singleton.Instance.m_GameMgr.m_Player.transform.position.z - 5)
        {
            RemoveEnemy();
        }
    }

    private bool isCanHit = true;

    /// <summary>
    /// Runs 0.2 seconds after a player contact to allow the next hit and turn the player's collider
    /// back on.
    /// </summary>
    private void InitHitState()
    {
        isCanHit = true;
        Collider playerColli = Singleton.Instance.m_GameMgr.m_Player.GetComponentInChildren<Collider>();
        
        if (playerColli != null)
        { 
            playerColli.enabled = true;
        }

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Bullet")
        {
            Bullet bullet = other.GetComponentInParent<Bullet>();
            if (bullet != null)
            {
                m_HpNum -= bullet.m_Power;
                EffectMgr.Instance.ShowEffect("BulletHit", bullet.gameObject, new Vector3(0, 0, -2), false);
                Singleton.Instance.m_MusicMgr.PlayerSound("ShootHit", 0.2f);
                bullet.RemoveBullit();
                Singleton.Instance.m_GameMgr.m_Score += bullet.m_Power/2;
            }
        }

        if (other.tag == "SmallBomb")
        {
            // The score takes half the remaining hp before it is zeroed, and zeroing it through
            // the setter breaks the block.
            Singleton.Instance.m_GameMgr.m_Score += m_HpNum/2;
            m_HpNum = 0;
            EffectMgr.Instance.ShowEffect("BombHit", other.gameObject, new Vector3(0, 0, -2), false);
            GameObject.Destroy(other.gameObject);
        }
        if (other.tag == "BigBomb")
        {
            Singleton.Instance.m_GameMgr.m_Score += m_HpNum / 2;
            m_HpNum = 0;
            EffectMgr.Instance.ShowEffect("BombHit", other.gameObject, new Vector3(0, 0, -2), false);
            BigBomb bigBoom = other.GetComponent<BigBomb>();
            bigBoom.Life--;
        }

        // isCanHit blocks repeat hits for 0.2 seconds, and the player's collider stays disabled
        // until InitHitState restores it.
        if (other.tag == "Player")
        {
            if (isCanHit == false)
            {
                return;
            }
            isCanHit = false;

            Invoke("InitHitState", 0.2f);

            other.enabled = false;
            Player player = other.GetComponentInParent<Player>();
            player.m_Life--;
            Debug.Log("碰到角色");
            RemoveEnemy();
        }
    }

    public void RemoveEnemy()
    {
        m_EnemyControl.RemoveEnemy(this);
    }
}
