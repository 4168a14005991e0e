/*
 * Drives the player object: touch drags move it, it rolls while moving sideways, and its position
 * is clamped to the play area. Damage is absorbed in a fixed order: first the temporary armor life
 * that BuildArmor sets, then skinArmor, then the persisted ArmorLevel, and only then life. At zero
 * life the game state becomes Result and the result view opens one second later. OnUpdate is an
 * ordinary public method, not a Unity message, so it runs only when other code calls it each
 * frame. Awake finds the "Skin" and "Player_Conver" children, subscribes to skin changes and
 * builds the skin model, and OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Player : MonoBehaviour
{
    private int life = 1;
    public int m_Life
    {
        get { return life;}
        set 
        {
            // While armorLife is above 0, any assignment, even a raise, only takes one armor
            // point, and the value passed in is ignored.
            if (m_ArmorLife<=0)
            {
                //伤害
                if (value < life && value != 0)
                {
                    EffectMgr.Instance.ShowEffectLocal("EnemyDestory2",this.gameObject,Vector3.zero,false);
                }
                //如果有护盾则扣除护盾 否则扣除生命
                if (Singleton.Instance.m_GameDataMgr.ArmorLevel + skinArmor > 0 && value < life)
                {
                    if(skinArmor>0)
                    {
                        skinArmor--;
                    }
                    else
                    {
                        Singleton.Instance.m_GameDataMgr.ArmorLevel--;        
                    }
     
                    EffectMgr.Instance.ShowEffectLocal("EnemyDestory2",this.gameObject,Vector3.zero,false);
                    // The cover is hidden once neither the armor level nor the skin's armor is left.
                    if (Singleton.Instance.m_GameDataMgr.ArmorLevel + skinArmor <= 0)
                    {
                        m_PlayerConver.SetActive(false);
                    }
                }
                else
                {
                    // This branch is reached for raises, equal values, or drops with no armor
                    // left. Skin ids outside the switch keep the cover's current scale.
                    life = value;
                    if (Singleton.Instance.m_GameDataMgr.ArmorLevel + skinArmor > 0)
                    {
                        m_PlayerConver.SetActive(true);
                        switch (Singleton.Instance.m_GameDataMgr.m_RoleSkinId)
                        {
                            case 1001:
                                m_PlayerConver.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
                                break;
                            case 1002:
                                m_PlayerConver.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
                                break;
                            case 1003:
                                m_PlayerConver.transform.localScale = new Vector3(2.0f, 2.0f, 2);
                                break;
                            case 1004:
                                m_PlayerConver.transform.localScale = new Vector3(1.7f, 1.7f,1.7f);
                                break;
                            case 1005:
                                m_PlayerConver.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                                break;
                            case 1006:
                                m_PlayerConver.transform.localScale = new Vector3(1.5f, 1.5f, 2.5f);
                                break;
                            case 1007:
                                m_PlayerConver.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                                break;
                            case 1008:
                            case 1009:
                            case 1010:
                            case 1012:
                                m_PlayerConver.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                                break;
                            case 1011:
                                m_PlayerConver.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
                                break;
                        }
                    }
                }
                //通知
                Singleton.Instance.m_EventMgr.DisEvent(EventName.GameLife,life);
                //死亡
                if (life <= 0)
                {
                    // Negative life is clamped to 0. The Result state is set at once, which stops
                    // SceneLoop's scrolling during the one-second delay.
                    life = 0;
                    Singleton.Instance.m_MusicMgr.PlayerSound("GameFaild");
                    EffectMgr.Instance.ShowEffect("EnemyDestory2",this.gameObject,Vector3.zero,false);
                    //跳转到结算界面
                    Singleton.Instance.m_GameMgr.m_GameState = GameState.Result;
                    // Invoke finds the method by its string name, so renaming ShowResult needs
                    // this string changed too.
                    Invoke("ShowResult",1);
                }
            }
            else
            {
                m_ArmorLife--;
            }
            
        }
    }

    private void ShowResult()
    {
        Singleton.Instance.m_UIMgr.Show(ViewName.Result, new ResultView());
    }

    private Transform m_SkinPos;
    private GameObject m_PlayerConver;
    /// <summary>
    /// Set from outside this class and consumed before ArmorLevel, one point per absorbed hit.
    /// </summary>
    public int skinArmor;
    private void Awake()
    {
        InitRely();
        // Paired with the RemoveEvent in OnDestroy.
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdatePlayerSkin, UpdatePlayerSkinCallBack);
        RefreshSkin();
    }

    private void OnDestroy()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdatePlayerSkin, UpdatePlayerSkinCallBack);
    }

    private void InitRely()
    {
        // The prefab must contain descendants named "Skin" and "Player_Conver"; FindChirdInParent
        // returns null when they are missing.
        m_SkinPos = Gutil.FindChirdInParent("Skin", transform).transform;
        m_PlayerConver = Gutil.FindChirdInParent("Player_Conver", transform);
    }
    
    public float moveSpeed = 3.8f;

    private Vector3 mouseBeginPos;
    private Vector3 playerBeginPos;

    private Vector2 touchPos;
    /// <summary>
    /// -1 means no drag is active; 0 or 1 is the index of the touch being followed.
    /// </summary>
    private int touchIndex = 0;

    private Vector3 addPos;

    private float rotateTime = 1;
    private float rotateXTimer;
    private float rotateYTimer;
    private float rotateZTimer;
    private float m_Y;
    
    
    
    public void OnUpdate()
    {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // A touch that begins over UI does not start a drag.
                if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    touchPos = Input.GetTouch(0).position;
                    playerBeginPos = transform.localPosition;
                    touchIndex = 0;
                }
            }
        }

        if (Input.touchCount == 2)
        {
            if (Input.GetTouch(1).phase == TouchPhase.Began)
            {
                if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(1).fingerId))
                {
                    // A second finger is adopted only when no drag is active, e.g. when the first
                    // finger began on a button.
                    if (touchIndex == -1)
                    {
                        touchPos = Input.GetTouch(1).position;
                        playerBeginPos = transform.localPosition;
                        touchIndex = 1;
                    }
                }
            }
        }

        if (Input.touchCount > 0 && touchIndex != -1)
        {
            // When the first finger lifts, the finger still down moves to index 0.
            touchIndex = Mathf.Min(touchIndex, Input.touchCount - 1);
            Vector2 temp = Input.GetTouch(touchIndex).position - touchPos;
            // The pixel delta is scaled by 1/100, so a 200-pixel move right puts the target 2
            // units right of where the drag began.
            temp /= 100;
            addPos = new Vector3(temp.x + playerBeginPos.x,temp.y + playerBeginPos.y,playerBeginPos.z);
            PlayerSlope();
        }
        else
        {
            touchIndex = -1;
            ResetSlope();
        }

        // This block only logs whether the press is over UI and has no effect on movement.
        if (Input.GetMouseButtonDown(0)|| Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                Debug.Log("当前触摸在UI上");
            }
            else
            {
                Debug.Log("当前没有触摸在UI上");
            }
        }

        // Applied every frame, even with no touch, so the player rests at the last addPos. Before
        // any drag addPos is zero, so y starts at 0 and ClipPos lifts it to the floor.
        transform.localPosition = new Vector3(addPos.x, addPos.y, transform.localPosition.z);
        ClipPos();
    }

    //飞机倾斜
    void PlayerSlope()
    {
        // The check compares last frame's position with the new target. Gaps within 0.1 units
        // count as level, so the ship eases back to 0 roll.
        if (transform.localPosition.x > addPos.x + 0.1f )
        {
            rotateYTimer = 0;
            rotateZTimer = 0;
            // Since rotateTime is 1 and the timer is capped at 1, the lerp factor grows from 0 to
            // 1 over about a second, reaching the full 15-degree roll.
            rotateXTimer += Time.deltaTime;
            if(rotateXTimer >= 1)
            {
                rotateXTimer = 1;
            }
            m_Y = Mathf.Lerp(m_Y, 15, rotateXTimer / rotateTime);
            Quaternion q = Quaternion.Euler(0,0,m_Y);
            transform.rotation = q;
        }else if (transform.localPosition.x < addPos.x-0.1f )
        {
            rotateXTimer = 0;
            rotateZTimer= 0;
            rotateYTimer += Time.deltaTime;
            if(rotateYTimer >= 1)
            {
                rotateYTimer = 1;
            }
            m_Y = Mathf.Lerp(m_Y, -15, rotateYTimer / rotateTime);
            Quaternion q = Quaternion.Euler(0,0,m_Y);
            transform.rotation = q;
        }
        else
        {
            ResetSlope();
        }
    }

    void ResetSlope()
    {
        rotateXTimer = 0;
        rotateYTimer = 0;
        // This timer is not capped, but Mathf.Lerp clamps its factor to 1, so after about a second
        // the roll is exactly 0.
        rotateZTimer += Time.deltaTime;
        if(rotateZTimer <= 0)
        {
            rotateZTimer = 0;
        }
        m_Y = Mathf.Lerp(m_Y, 0, rotateZTimer / rotateTime);
        Quaternion q = Quaternion.Euler(0,0,m_Y);
        transform.rotation = q;
    }
    
    
    private void ClipPos()
    {
        //X边界极限
        float left = -3;
        float right = 3;
        //Y边界极限
        float top = 5;
        float down = 0.1f;

        // Skin 1001 gets a higher floor of 0.2 instead of 0.1.
        if (Singleton.Instance.m_GameDataMgr.m_RoleSkinId == 1001)
        {
            down = 0.2f;
        }
        if (transform.localPosition.x >= right)
        {
            transform.localPosition = new Vector3(right,transform.localPosition.y,transform.localPosition.z);
        }
        if (transform.localPosition.x <= left)
        {
            transform.localPosition = new Vector3(left,transform.localPosition.y,transform.localPosition.z);
        }

        if (transform.localPosition.y >= top)
        {
            transform.localPosition = new Vector3(transform.localPosition.x,top,transform.localPosition.z);
        }
        
        if (transform.localPosition.y <= down)
        {
            transform.localPosition = new Vector3(transform.localPosition.x,down,transform.localPosition.z);
        }

    }

    /// <summary>
    /// Has no body, so this class reacts to no trigger contact.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        
    }

    void UpdatePlayerSkinCallBack(int id,object param)
    {
        RefreshSkin();
    }

    void RefreshSkin()
    {
        // Destroy is deferred, so the old skin model remains alongside the new one until the end
        // of this frame.
        Gutil.ClearList(m_SkinPos);
        RoleSkin.Param roleSkinParam = TableMgr.Instance.GetRoleSkinParam(Singleton.Instance.m_GameDataMgr.m_RoleSkinId);
        // The model is loaded from "Player/PlayerSkin/" plus the table's RolePath for the current
        // skin id.
        Gutil.InstanceGameObject("Player/PlayerSkin/" + roleSkinParam.RolePath, m_SkinPos.gameObject);
    }
    
    private int armorLife;

    public int m_ArmorLife
    {
        get { return armorLife; } 
        set
        {
            armorLife = value;
            EffectMgr.Instance.ShowEffectLocal("EnemyDestory2",this.gameObject,Vector3.zero,false);
            // The payload adds armor to life, e.g. life 1 with armorLife 2 sends 3.
            Singleton.Instance.m_EventMgr.DisEvent(EventName.GameLife,life + armorLife);
            //释放护盾
            if (armorLife <= 0 && m_Effect != null)
            {
                Singleton.Instance.m_GameMgr.m_GameSpeed = 1;
                Destroy(m_Effect);
            }
        }
    }

    private GameObject m_Effect;
    //建造护盾
    public void BuildArmor(WeaponItem.Param weaponItemParam)
    {
        if (m_Effect == null)
        {
             m_Effect = EffectMgr.Instance.ShowEffectLocal("Armor", this.gameObject, Vector3.zero, true);
        }
        // Armor life is set to 2, not added, so rebuilding refreshes it. The setter also shows the
        // hit effect and sends GameLife, and game speed stays at 3 until armor runs out.
        m_ArmorLife = 2;
        Singleton.Instance.m_GameMgr.m_GameSpeed = 3;
    }


}
