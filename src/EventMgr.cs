using System.Collections.Generic;

/// <summary>
/// Sends game events by name. A listener may add or remove listeners while an event is being sent;
/// one removed during the send is not called.
/// </summary>
public class EventMgr
{
    public delegate void EventCallBack(int id, object param);

    private Dictionary<EventName, List<EventCallBack>> m_DicEvent = new Dictionary<EventName, List<EventCallBack>>();

    public void AddEvent(EventName eventName, EventCallBack callBack)
    {
        if (!m_DicEvent.ContainsKey(eventName))
        {
            m_DicEvent.Add(eventName, new List<EventCallBack>());
        }
        m_DicEvent[eventName].Add(callBack);
    }

    public void RemoveEvent(EventName eventName, EventCallBack callBack)
    {
        if (m_DicEvent.ContainsKey(eventName))
        {
            m_DicEvent[eventName].Remove(callBack);
        }
    }

    public void DisEvent(EventName eventName, object param)
    {
        if (!m_DicEvent.ContainsKey(eventName))
        {
            return;
        }
        List<EventCallBack> listeners = m_DicEvent[eventName];
        foreach (EventCallBack callBack in listeners.ToArray())
        {
            if (listeners.Contains(callBack))
            {
                callBack((int)eventName, param);
            }
        }
    }
}
