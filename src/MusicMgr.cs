/*
 * Plays background music and one-shot sound effects from Resources/Sound. A looping AudioSource on
 * this object carries the background track: Init loads BgM1 to BgM3, PlayerBgMusic picks one at
 * random, and PlayerMusicEnd fades it out. Its volume follows GameDataMgr.m_MusicOpen, both when
 * play starts and through the MusicUpdate event that is subscribed in Awake and removed in
 * OnDestroy. Sound effects respect m_SoundOpen and each one gets a short-lived GameObject of its
 * own.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicMgr : MonoBehaviour
{
    /// <summary>
    /// 音乐:打败怪物
    /// </summary>
    public const string BreakEnemy = "BreakEnemy";
    /// <summary>
    /// 音乐:改变皮肤或者武器
    /// </summary>
    public const string ChangeSkinOrWeapon = "ChangeSkinOrWeapon";
    /// <summary>
    /// 音乐:点击开始游戏 
    /// </summary>
    public const string ClickBeginGame = "ClickBeginGame";
    /// <summary>
    /// 音乐:点击进入武器商店
    /// </summary>
    public const string ClickLevelAttribute = "ClickLevelAttribute";
    /// <summary>
    /// 音乐:按钮点击声 
    /// </summary>
    public const string ClickNormal = "ClickNormal";
    /// <summary>
    /// 音乐:失败
    /// </summary>
    public const string GameFaild = "GameFaild";
    /// <summary>
    /// 音乐:击中敌人
    /// </summary>
    public const string ShootHit = "ShootHit";
    /// <summary>
    /// 音乐:背景音乐
    /// </summary>
    public const string Bgm1 = "BgM1";
    /// <summary>
    /// 音乐:背景音乐
    /// </summary>
    public const string Bgm2 = "BgM2";
    /// <summary>
    /// 音乐:背景音乐
    /// </summary>
    public const string Bgm3 = "BgM3";
    /// <summary>
    /// 音乐:激光
    /// </summary>
    public const string Laser = "Laser";

    /// <summary>
    /// The background source, which is set to loop so the chosen track repeats until it is stopped
    /// or faded.
    /// </summary>
    private AudioSource m_AudioSource;
    private bool isInit = false;
    /// <summary>
    /// The background volume used while music is enabled; disabled music sets the volume to 0
    /// instead of stopping playback.
    /// </summary>
    private float maxValue = 0.7f;
    private List<AudioClip> listClip = new List<AudioClip>();

    void Awake()
    {
        
        m_AudioSource = gameObject.AddComponent<AudioSource>();
        m_AudioSource.loop = true;
        Singleton.Instance.m_EventMgr.AddEvent(EventName.MusicUpdate, MusicUpdateCallBack);
    }
    public void Init()
    {
        if (isInit)
        {
            return;
        }
        // Adds three clips in order, so listClip indexes 0, 1 and 2 hold BgM1, BgM2 and BgM3.
        for (int i = 1; i <= 3; i++)
        {
            string name = "BgM" + (i);
            ResourceRequest rq = Resources.LoadAsync("Sound/" + name);
            AudioClip clip = rq.asset as AudioClip;
            listClip.Add(clip);
        }
        // The flag makes later Init calls no-ops, so the clips are not added twice.
        isInit = true;
    }
    void OnDestroy()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.MusicUpdate, MusicUpdateCallBack);
    }
    /// <summary>
    /// 音乐开关更新
    /// </summary>
    /// <param name="id"></param>
    /// <param name="param"></param>
    private void MusicUpdateCallBack(int id, object param)
    {
        m_AudioSource.volume = Singleton.Instance.m_GameDataMgr.m_MusicOpen ? maxValue : 0;
    }
    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void PlayerBgMusic()
    {
        // Cancels any fade still running from PlayerMusicEnd; otherwise the new track would keep
        // losing volume.
        CancelInvoke("BgMusicEnd");
        m_AudioSource.Stop();
        // Random.Range with ints excludes the upper bound, so with 3 clips the index is 0, 1 or 2.
        int index = Random.Range(0, listClip.Count);
        if (listClip != null && listClip.Count > 0)
        {
            if (Singleton.Instance.m_GameDataMgr.m_MusicOpen)
            {
                m_AudioSource.volume = maxValue;
            }
            else {
                m_AudioSource.volume = 0;
            }
            m_AudioSource.clip = listClip[index];
            m_AudioSource.Play();
        }
    }
    public void PlayerMusicEnd()
    {
        // Lowers the volume every 0.1 s until the next PlayerBgMusic cancels it. Starting from
        // 0.7, it reaches 0 after 22 ticks, about 2.2 s, and AudioSource clamps the volume at 0.
        InvokeRepeating("BgMusicEnd", 0.1f, 0.1f);
    }
    public void BgMusicEnd()
    {
        m_AudioSource.volume -= 0.033f;
    }
    /// <summary>
    /// 播放单次音乐
    /// </summary>
    /// <param name="sound"></param>
    public void PlayerSound(string sound, float soundValue = 1.0f)
    {
        if (!Singleton.Instance.m_GameDataMgr.m_SoundOpen)
        {
            return;
        }
        // Each sound gets its own GameObject, so overlapping effects do not cut each other off.
        GameObject go = new GameObject("AudioSource");
        AudioSource source = go.AddComponent<AudioSource>();
        AudioClip clip = Resources.Load("Sound/" + sound) as AudioClip;
        if (clip == null)
        {
            Debug.Log("<color=#0037FF>Clip</color>" + sound + " Not found");
            Destroy(go);
            return;
        }
        // soundValue defaults to 1.0, which is full volume for this effect.
        source.volume = soundValue;
        source.clip = clip;
        source.Play();
        // The object is destroyed one second after the clip ends.
        Destroy(go, clip.length + 1f);
    }
    public void PlayerSoundNormal()
    {
        PlayerSound(MusicMgr.ClickNormal);
    }
}
