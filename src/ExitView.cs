/*
 * Shows a two-button exit prompt on the shared UI canvas: the exit button quits the application
 * and the cancel button asks the UI manager to close this view, whose Exit destroys the
 * instantiated prompt.
 */
using UnityEngine;
using UnityEngine.UI;

// exit
public class ExitView : ViewBase
{
    GameObject m_ExitUI;
    Button btn_Exit;
    Button btn_Cancel;
    public ExitView()
    {
      
    }
    public override void Init()
    {
        m_ExitUI = Gutil.InstanceGameObject("UI/ExitUI",Singleton.Instance.m_UIMgr.GetCanvas().gameObject);

        btn_Exit = Gutil.FindChirdInParent("btn_Exit", m_ExitUI.transform).GetComponent<Button>();
        btn_Exit.onClick.AddListener(OnClickExit);

        btn_Cancel = Gutil.FindChirdInParent("btn_Cancel", m_ExitUI.transform).GetComponent<Button>();
        btn_Cancel.onClick.AddListener(OnClickCancel);
    }
    public override void Exit()
    {
        // Init must have run first, since this destroys the object it created.
        GameObject.Destroy(m_ExitUI);
    }
    void OnClickExit()
    {
        Application.Quit();
    }
    void OnClickCancel()
    {
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Exit);
    }
}
