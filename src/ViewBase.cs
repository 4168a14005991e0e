/*
 * Empty lifecycle hooks for screens; UIManager.Show calls OnRegister then Init, and CloseView
 * calls OnUnRegister then Exit.
 */
using UnityEngine;

public abstract class ViewBase
{
    public virtual void Init()
    {
    }
    public virtual void OnRegister()
    {
    }
    public virtual void OnUnRegister()
    {
    }
    public virtual void BackToMe()
    {
    }
    public virtual void Exit()
    {
    }
}
