using UnityEngine;

/// <summary>
/// Scrolls the scene along -Z and snaps it back once it passes loopPos, so the background repeats
/// without end.
/// </summary>
public class SceneLoop : MonoBehaviour
{
    public static SceneLoop Instance;

    public float loopPos = -20;
    public float speed = 1;

    private void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (Singleton.Instance.m_GameMgr.m_GameState == GameState.Result)
        {
            return;
        }

        if (Singleton.Instance.m_GameMgr.m_GameState == GameState.Pasue)
        {
            return;
        }
        
        if (Singleton.Instance.m_GameMgr.m_GameState == GameState.Begin)
        {
            // A fixed speed of 5 is used while the state is Begin, on the menu; during play the
            // speed follows the enemy speed.
            speed = 5;
        }else if (Singleton.Instance.m_GameMgr.m_GameState == GameState.Gaming)
        {
            speed = Singleton.Instance.m_GameMgr.m_EnemySpeed;
        }
        
        transform.localPosition += new Vector3(0,0,-1) * speed *Time.smoothDeltaTime; 
        if (transform.localPosition.z <= loopPos)
        {
            transform.localPosition = new Vector3(0,2.7f,0);
        }
    }
}
