/*
 * Tracks open views by name and drives their life cycle. Show registers a view's events,
 * initialises it and records it; CloseView unregisters it, exits it, forgets it and then frees
 * memory. Only one previous view name is kept, so closing restores whichever view was current
 * before the last Show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ViewData
{
    public ViewName m_ViewName;
    public ViewBase m_ViewBase;
    public ViewName m_PreView = ViewName.login;
}

public class UIManager
{
    private ViewName m_Preview;     //上个界面
    private Canvas m_Cavas;
    private ViewName m_CurView = ViewName.login;
    private Stack<ViewData> m_StackView = new Stack<ViewData>();
    private Dictionary<ViewName, ViewBase> m_DicView = new Dictionary<ViewName, ViewBase>();

    public void Init()
    {
        m_Cavas = GameObject.Find("Canvas").GetComponent<Canvas>();
    }
    /// <summary>
    /// A name that is already open makes this call do nothing, and the passed view is neither
    /// registered nor initialised. Example: with login current, Show(Attribute) sets m_Preview to
    /// login and m_CurView to Attribute.
    /// </summary>
    public void Show(ViewName viewName, ViewBase viewBase)
    {
        if (m_DicView.ContainsKey(viewName))
        {
            return;
        }
        m_Preview = m_CurView;
        m_CurView = viewName;
        viewBase.OnRegister();
        viewBase.Init();
        if (!m_DicView.ContainsKey(viewName))
        {
            m_DicView.Add(viewName, viewBase);
        }       
    }

    public void BackView(ViewName viewName)
    {
        
    }

    public void CloseView(ViewName viewName)
    {
        if (m_DicView.ContainsKey(viewName))
        {
            ViewBase viewBase = m_DicView[viewName];
            viewBase.OnUnRegister();
            viewBase.Exit();
            m_DicView.Remove(viewName);
            // One-level history: after Show(Attribute) from login, closing Attribute sets the
            // current name back to login.
            m_CurView = m_Preview;
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
        }
    }
    public ViewBase GetView(ViewName viewName)
    {
        if (m_DicView.ContainsKey(viewName))
        {
            return m_DicView[viewName];
        }
        // A view that is not open gives null.
        return null;
    }
    public Canvas GetCanvas()
    {
        // Finds the canvas again if the cached one was destroyed, since a destroyed Unity object
        // compares equal to null.
        if (m_Cavas == null)
        {
            m_Cavas = GameObject.Find("Canvas").GetComponent<Canvas>();
        }
        return m_Cavas;
    }
    public ViewName GetCurViewName()
    {
        return m_CurView;
    }
}
