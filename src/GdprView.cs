/*
 * Runs a two-page consent screen. Page 1 holds two toggles that must both be on before Play
 * becomes clickable, and its privacy-policy button swaps to page 2, whose back button swaps back.
 * Play closes the view and, on the first acceptance only, calls InitLaunch before recording the
 * consent flag.
 */
using UnityEngine;
using UnityEngine.UI;
public class GdprView : ViewBase
{
    GameObject m_GdprUI;

    GameObject m_Page1;
    Toggle toggle_ProvacyPolicy;
    Button btn_PrivacyPolicy;
    Toggle toggle_Data;
    Button btn_Play;
    
    GameObject m_Page2;
    Button btn_Back;
    public GdprView()
    {

    }

    public override void Init()
    {
        m_GdprUI = Gutil.InstanceGameObject("UI/GdprUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        m_Page1 = Gutil.FindChirdInParent("Page1",m_GdprUI.transform);
        toggle_ProvacyPolicy = Gutil.FindChirdInParent("toggle_ProvacyPolicy", m_Page1.transform).GetComponent<Toggle>();
        toggle_ProvacyPolicy.onValueChanged.AddListener(OnProvacyPolicyChange);

        btn_PrivacyPolicy = Gutil.FindChirdInParent("btn_PrivacyPolicy", m_Page1.transform).GetComponent<Button>();
        btn_PrivacyPolicy.onClick.AddListener(OnClickPrivacyPolicy);

        toggle_Data = Gutil.FindChirdInParent("toggle_Data", m_Page1.transform).GetComponent<Toggle>();
        toggle_Data.onValueChanged.AddListener(OnDataChange);

        btn_Play = Gutil.FindChirdInParent("btn_Play", m_Page1.transform).GetComponent<Button>();
        btn_Play.onClick.AddListener(OnClickPlay);

        m_Page2 = Gutil.FindChirdInParent("Page2", m_GdprUI.transform);

        // The back button is searched from the UI root rather than from page 2, so its name must
        // be unique under the whole prefab.
        btn_Back = Gutil.FindChirdInParent("btn_Back", m_GdprUI.transform).GetComponent<Button>();
        btn_Back.onClick.AddListener(OnClickBack);



    }
    public override void Exit()
    {
        GameObject.Destroy(m_GdprUI);
    }


    void OnProvacyPolicyChange(bool state)
    {
        // Both toggle handlers apply the same rule and read both toggles directly, so the incoming
        // state value is not used.
        if (toggle_ProvacyPolicy.isOn && toggle_Data.isOn)
        {
            btn_Play.interactable = true;
        }
        else
        {
            btn_Play.interactable = false;
        }
    }
    void OnDataChange(bool state)
    {
        if (toggle_ProvacyPolicy.isOn && toggle_Data.isOn)
        {
            btn_Play.interactable = true;
        }
        else
        {
            btn_Play.interactable = false;
        }
    }
  
    void OnClickBack()
    {
        m_Page2.SetActive(false);
        m_Page1.SetActive(true);
    }
    void OnClickPlay()
    {
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Gdpr);
        // The flag is checked before it is set, so InitLaunch runs only the first time consent is
        // given and not when the view is reopened later.
        if(!Singleton.Instance.m_GameDataMgr.m_IsGdpr)
        {
            Singleton.Instance.InitLaunch();
        }
        Singleton.Instance.m_GameDataMgr.m_IsGdpr = true;

    }
    void OnClickPrivacyPolicy()
    {
        m_Page2.SetActive(true);
        m_Page1.SetActive(false);
    }
}
