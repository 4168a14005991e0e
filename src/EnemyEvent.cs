/*
 * Passes every trigger entry on its object to the callback given to Init; entries before Init are
 * ignored.
 */
using UnityEngine;

public class EnemyEvent : MonoBehaviour
{
    public delegate void EnemyEventCallBack(Collider other);
    private EnemyEventCallBack m_CallBack;

    public void Init(EnemyEventCallBack callBack)
    {
        m_CallBack = callBack;
    }

    void OnTriggerEnter(Collider other)
    {
        if (m_CallBack != null)
        {
            m_CallBack(other);
        }
    }
}
