/*
 * Shows the first of three no-ads guide pages on the UI manager's canvas. Its Next button closes
 * this page and opens NoAdsGuide2View, whose Next leads to page 3, and page 3's Next finally opens
 * NoAdsView. Exit destroys the instantiated page.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoAdsGuide1View : ViewBase
{
    public override void Init()
    {
        m_NoAdsGuide1 = Gutil.InstanceGameObject("UI/NoAdsGuidePage1UI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        btn_Next = Gutil.FindChirdInParent("btn_Next", m_NoAdsGuide1.transform).GetComponent<Button>();
        btn_Next.onClick.AddListener(OnClickNext);
    }

    public override void Exit()
    {
        GameObject.Destroy(m_NoAdsGuide1);
    }

    private void OnClickNext()
    {
        // The current page is closed by its ViewName key before the next page is shown.
        Singleton.Instance.m_UIMgr.CloseView(ViewName.NoAdsPage1);
        Singleton.Instance.m_UIMgr.Show(ViewName.NoAdsPage2, new NoAdsGuide2View());
    }
    private GameObject m_NoAdsGuide1;
    private Button btn_Next;
}
