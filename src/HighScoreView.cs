/*
 * Shows the stored best score and farthest distance on the canvas along with a coin bar, and keeps
 * the distance unit label placed just after the number. Back closes the view and opens the login
 * view, while Share only plays a sound and logs.
 */
using UnityEngine.UI;
using UnityEngine;

public class HighScoreView : ViewBase
{
    GameObject m_HighScoreUI;
    Button btn_Back;
    Button btn_Share;
    Text lbl_HighScore;
    Text lbl_FarthestDistance;
    Text lbl_FarthestDistanceKm;
    /// <summary>
    /// Unit label position captured from the prefab before InitData moves it, so the offset is
    /// always applied to the original spot.
    /// </summary>
    Vector3 kmPos;

    public HighScoreView()
    {

    }
    public override void Init()
    {
        m_HighScoreUI = Gutil.InstanceGameObject("UI/HighScoreUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        btn_Back = Gutil.FindChirdInParent("btn_Back", m_HighScoreUI.transform).GetComponent<Button>();
        btn_Back.onClick.AddListener(OnClickBack);
        btn_Share = Gutil.FindChirdInParent("btn_Share", m_HighScoreUI.transform).GetComponent<Button>();
        btn_Share.onClick.AddListener(OnClickShare);
        lbl_HighScore = Gutil.FindChirdInParent("lbl_HighScore", m_HighScoreUI.transform).GetComponent<Text>();
        lbl_FarthestDistance = Gutil.FindChirdInParent("lbl_FarthestDistance", m_HighScoreUI.transform).GetComponent<Text>();

        lbl_FarthestDistanceKm = Gutil.FindChirdInParent("lbl_FarthestDistanceKm", m_HighScoreUI.transform).GetComponent<Text>();

        kmPos = lbl_FarthestDistanceKm.transform.localPosition;

        InitData();
    }
    public override void Exit()
    {
        GameObject.Destroy(m_HighScoreUI);
    }

    void InitData()
    {
        // The false argument is passed through to Gutil's coin bar helper.
        Gutil.CreateCoinBarUI(m_HighScoreUI,false);

        // The score is formatted with no decimals and the distance with one.
        lbl_HighScore.text = Singleton.Instance.m_GameDataMgr.m_HighScore.ToString("f0");
        lbl_FarthestDistance.text = Singleton.Instance.m_GameDataMgr.m_HighDistance.ToString("f1");
        // Pushes the unit label right by 16 units per character, e.g. "123.4" has 5 characters and
        // moves it 80 units.
        lbl_FarthestDistanceKm.transform.localPosition = kmPos + new Vector3(lbl_FarthestDistance.text.Length * 16, 0, 0);
    }
    void OnClickBack()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.CloseView(ViewName.HighScore);
        // Back leads to a fresh login view rather than to whichever view opened this one.
        Singleton.Instance.m_UIMgr.Show(ViewName.login, new LoginView());
    }
    void OnClickShare()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Debug.Log("Share");
    }
}
