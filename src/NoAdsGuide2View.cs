/*
 * Second no-ads guide page. It instantiates its prefab on the canvas, and its Next button closes
 * this page and opens NoAdsGuide3View. Exit destroys the instantiated object.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoAdsGuide2View : ViewBase
{
    public override void Init()
    {
        m_NoAdsGuide2 = Gutil.InstanceGameObject("UI/NoAdsGuidePage2UI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        btn_Next = Gutil.FindChirdInParent("btn_Next", m_NoAdsGuide2.transform).GetComponent<Button>();
        btn_Next.onClick.AddListener(OnClickNext);
    }

    public override void Exit()
    {
        GameObject.Destroy(m_NoAdsGuide2);
    }

    private void OnClickNext()
    {
        // Closes this page by its NoAdsPage2 key, then shows page 3 under the NoAdsPage3 key.
        Singleton.Instance.m_UIMgr.CloseView(ViewName.NoAdsPage2);
        Singleton.Instance.m_UIMgr.Show(ViewName.NoAdsPage3, new NoAdsGuide3View());
    }
    private GameObject m_NoAdsGuide2;
    private Button btn_Next;
}
