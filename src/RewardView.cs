/*
 * Holds the reward type and amount from its constructor until Init builds the RewardUI popup on
 * the canvas and passes them on; Exit destroys that popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RewardView : ViewBase
{

    private RewardUI m_RewardUI;

    private RewardType m_RewardType;

    private int m_Value;

    public RewardView(RewardType rewardType, int value)
    {
        m_RewardType = rewardType;
        m_Value = value;
    }

    public override void Init()
    {
        m_RewardUI = Gutil.InstanceGameObject("UI/RewardUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject).AddComponent<RewardUI>();
        m_RewardUI.Init(this, m_RewardType, m_Value);
    }

  

    public override void Exit()
    {
        UnityEngine.Object.Destroy(m_RewardUI.gameObject);
    }
}
