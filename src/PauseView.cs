/*
 * Pause menu shown over gameplay. Each button plays the click sound and closes this view, then
 * writes a new state into GameMgr.m_GameState: Continue sets Gaming, Restart sets Ready, and Main
 * sets Begin. Main also closes the gameplay view and shows a fresh LoginView. Exit destroys the
 * instantiated prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PauseView : ViewBase
{
    public override void Init()
    {
        // Unlike the other views here, this one calls base.Init() before building its own UI.
        base.Init();
        m_PauseUI = Gutil.InstanceGameObject("UI/PauseUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);

        btn_Continue = Gutil.FindChirdInParent("btn_Continue", m_PauseUI.transform).GetComponent<Button>();
        btn_Continue.onClick.AddListener(OnClickContinue);
        // The child is looked up as btn_Restart, with a lowercase s, while the field is named
        // btn_ReStart.
        btn_ReStart = Gutil.FindChirdInParent("btn_Restart", m_PauseUI.transform).GetComponent<Button>();
        btn_ReStart.onClick.AddListener(OnClickRestart);
        btn_Main = Gutil.FindChirdInParent("btn_Main", m_PauseUI.transform).GetComponent<Button>();
        btn_Main.onClick.AddListener(OnClickMain);
    }

    private void OnClickContinue()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Pause);
        Singleton.Instance.m_GameMgr.m_GameState = GameState.Gaming;

    }

    private void OnClickRestart()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Pause);
        // Restart only sets the Ready state and closes the pause view; the gameplay view stays
        // open.
        Singleton.Instance.m_GameMgr.m_GameState = GameState.Ready;
    }

    /// <summary>
    /// The gameplay view is closed before the pause view, then the state is set to Begin before a
    /// new LoginView is shown, because the login view closed itself when play started.
    /// </summary>
    private void OnClickMain()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.CloseView(ViewName.GamePlay);
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Pause);
        Singleton.Instance.m_GameMgr.m_GameState = GameState.Begin;
        Singleton.Instance.m_UIMgr.Show(ViewName.login, new LoginView());
    }

    public override void Exit()
    {
        GameObject.Destroy(m_PauseUI);
    }
    private GameObject m_PauseUI;
    private Button btn_Continue;
    private Button btn_ReStart;
    private Button btn_Main;
}
