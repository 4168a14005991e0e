/*
 * Last no-ads guide page. Its Next button closes this page and opens NoAdsView with the
 * parameterless constructor, so the offer screen that follows refreshes only the login view when
 * it closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoAdsGuide3View : ViewBase
{
    public override void Init()
    {
        m_NoAdsGuide3 = Gutil.InstanceGameObject("UI/NoAdsGuidePage3UI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        btn_Next = Gutil.FindChirdInParent("btn_Next", m_NoAdsGuide3.transform).GetComponent<Button>();
        btn_Next.onClick.AddListener(OnClickNext);
    }

    public override void Exit()
    {
        GameObject.Destroy(m_NoAdsGuide3);
    }

    private void OnClickNext()
    {
        // The guide chain ends here, handing over to the offer screen under the NoAds key.
        Singleton.Instance.m_UIMgr.CloseView(ViewName.NoAdsPage3);
        Singleton.Instance.m_UIMgr.Show(ViewName.NoAds, new NoAdsView());
    }
    private GameObject m_NoAdsGuide3;
    private Button btn_Next;
}
