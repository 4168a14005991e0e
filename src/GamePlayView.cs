/*
 * Builds the in-game HUD and routes its input and game events. Init instantiates the HUD prefab,
 * attaches GamePlayUI for the item button, and wires the shoot button through an EventTrigger:
 * pointer down and pointer up raise GameSpeedPress with true or false, and a second pointer-down
 * entry plays a speed-up effect on the player. Distance, score and life values arrive as events
 * that OnRegister subscribes and OnUnRegister removes, each updating a label. Init also sets the
 * game state to Ready and sets up the ad placements.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;







public class GamePlayView :ViewBase
{
    GamePlayUI m_GamePlayUI;


    Button btn_Pause;
    Button btn_Shoot;

    Text lbl_Coin;
    Image spr_Coin;
    Text lbl_Distance;
    Text lbl_DistanceNew;

    /// <summary>
    /// Coin icon position captured from the prefab, so the score callback offsets from a fixed
    /// origin instead of accumulating.
    /// </summary>
    Vector3 spr_CoinPos;

    Text lbl_Life;
    Image spr_Life;

    public GamePlayView()
    {

    }
    public override void Init()
    {
        m_GamePlayUI = Gutil.InstanceGameObject("UI/GamePlayUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject).AddComponent<GamePlayUI>();
        m_GamePlayUI.Init(this);

        btn_Shoot = Gutil.FindChirdInParent("btn_Shoot", m_GamePlayUI.transform).GetComponent<Button>();
        btn_Shoot.onClick.AddListener(OnClickShoot);
        // Press and release go through an EventTrigger because a Button's onClick reports only a
        // completed click, not the down and up moments separately.
        EventTrigger btn_ShootET = btn_Shoot.gameObject.AddComponent<EventTrigger>();

        EventTrigger.Entry downEntry = new EventTrigger.Entry();
        downEntry.eventID = EventTriggerType.PointerDown;
        downEntry.callback = new EventTrigger.TriggerEvent();
        downEntry.callback.AddListener(OnPressShoot);
        btn_ShootET.triggers.Add(downEntry);

        EventTrigger.Entry upEntry = new EventTrigger.Entry();
        upEntry.eventID = EventTriggerType.PointerUp;
        upEntry.callback = new EventTrigger.TriggerEvent();
        upEntry.callback.AddListener(OnPressUpShoot);
        btn_ShootET.triggers.Add(upEntry);

        EventTrigger.Entry downEntry2 = new EventTrigger.Entry();
        downEntry2.eventID = EventTriggerType.PointerDown;
        downEntry2.callback = new EventTrigger.TriggerEvent();
        downEntry2.callback.AddListener(OnPressDownShoot);
        // A second PointerDown entry, so a single press both raises the speed event and shows the
        // effect.
        btn_ShootET.triggers.Add(downEntry2);

        btn_Pause = Gutil.FindChirdInParent("btn_Pause", m_GamePlayUI.transform).GetComponent<Button>();
        btn_Pause.onClick.AddListener(OnClickPause);



        lbl_Coin = Gutil.FindChirdInParent("lbl_Coin", m_GamePlayUI.transform).GetComponent<Text>();
        spr_Coin = Gutil.FindChirdInParent("spr_Coin", m_GamePlayUI.transform).GetComponent<Image>();

        spr_CoinPos = spr_Coin.transform.localPosition;

        lbl_Life = Gutil.FindChirdInParent("lbl_Life", m_GamePlayUI.transform).GetComponent<Text>();
        spr_Life = Gutil.FindChirdInParent("spr_Life", m_GamePlayUI.transform).GetComponent<Image>();


        lbl_Distance = Gutil.FindChirdInParent("lbl_Distance", m_GamePlayUI.transform).GetComponent<Text>();
        lbl_DistanceNew = Gutil.FindChirdInParent("lbl_DistanceNew", m_GamePlayUI.transform).GetComponent<Text>();

        // The state starts at Ready, and GamePlayUI's cooldown timer stays frozen until something
        // moves it to Gaming.
        Singleton.Instance.m_GameMgr.m_GameState = GameState.Ready;


        if (!Singleton.Instance.m_GameDataMgr.m_IsNoAds)
        {
            Singleton.Instance.m_GSdk.ChangeSiteVisibility("Banner", 0);
        }

        Singleton.Instance.m_GSdk.AdAvailable("Revive", 0);
        Singleton.Instance.m_GSdk.AdAvailable("DoubleEnergy", 0);

        // The in-play ad is only made available on every GamingAdTimes-th game, and not when the
        // no-ads flag is set.
        if (Singleton.Instance.m_GameDataMgr.m_GameTimes % GameDefine.GamingAdTimes == 0 &&
            !Singleton.Instance.m_GameDataMgr.m_IsNoAds)
        {
            Singleton.Instance.m_GSdk.AdAvailable("Playing", 0);
        }
    }

    public override void OnRegister()
    {
        Singleton.Instance.m_EventMgr.AddEvent(EventName.GameDistance, GameDistanceCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.GameScore, GameScoreCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.GameLife, GameLifeCallBack);

    }

    /// <summary>
    /// Removes the same three handlers that OnRegister adds, so the two must be kept in step.
    /// </summary>
    public override void OnUnRegister()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.GameDistance, GameDistanceCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.GameScore, GameScoreCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.GameLife, GameLifeCallBack);

    }
    void GameDistanceCallBack(int id, object param)
    {
        // The event payload must be a boxed float, or the unboxing cast throws.
        float num = (float)param;
        lbl_Distance.text = num.ToString("f1")+"M";

        // The best distance is reprinted alongside the current one on every distance event.
        lbl_DistanceNew.text = "最高分:"+ Singleton.Instance.m_GameDataMgr.m_HighDistance.ToString("f1") + "M";
    }
    void GameScoreCallBack(int id, object param)
    {
        float num = (float)param;
        lbl_Coin.text = num.ToString("f0");

        // Shifts the coin icon left by 16 units per character of the score text, e.g. "250" moves
        // it 48 units from its original position.
        spr_Coin.transform.localPosition = spr_CoinPos - new Vector3(lbl_Coin.text.Length * 16, 0, 0);

    }

    void GameLifeCallBack(int id, object param)
    {
        int num = (int)param;
        // Life shown is the event value plus the armor level and the player skin's armor.
        lbl_Life.text = (num + Singleton.Instance.m_GameDataMgr.ArmorLevel + Singleton.Instance.m_GameMgr.m_Player.skinArmor).ToString();
    }




    void OnClickPause()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();

        // The Pasue state also stops GamePlayUI's cooldown timer while the pause view is open.
        Singleton.Instance.m_GameMgr.m_GameState = GameState.Pasue;
        Singleton.Instance.m_UIMgr.Show(ViewName.Pause, new PauseView());
    }

    void OnPressDownShoot(BaseEventData data)
    {
        EffectMgr.Instance.ShowEffectLocal("GameSpeedUp", Singleton.Instance.m_GameMgr.m_Player.gameObject, new Vector3(0, 0, -0.3f), false);

    }
    void OnPressShoot(BaseEventData data)
    {
        Singleton.Instance.m_EventMgr.DisEvent(EventName.GameSpeedPress, true);

    }
    void OnPressUpShoot(BaseEventData data)
    {
        Singleton.Instance.m_EventMgr.DisEvent(EventName.GameSpeedPress, false);
    }
    void OnClickShoot()
    {
    }
    public override void Exit()
    {
        // Destroying the HUD object also removes the GamePlayUI component and its Update loop.
        GameObject.Destroy(m_GamePlayUI.gameObject);
    }
}
