/*
 * Plays one-shot effects and looping background music through two AudioSources on one static
 * instance. Play puts the clip for a SoundType on AS and starts it. ChangeBGSound fades the
 * current music out over 0.3 s, after which changeBGSound swaps the clip and fades back in.
 * Nothing starts playing unless Player.instance.SoundOpen is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SoundManager : MonoBehaviour {

    //字面意思，方便
    public enum SoundType
    {
        bomb,//爆炸
        game_over,//游戏结束
        join,//移动
        put,//放置
        rotate,//旋转
        getitem,//道具
        getitem1,
        photo,
        openWindow,
        compose,
        loading,
        award,
        mark
    }

    public enum BGType
    {
        none,
        outBG,
        inBG,
    }

    /// <summary>
    /// The first SoundManager to wake is kept; later ones leave this field as it is.
    /// </summary>
    static SoundManager instance = null;

    public AudioSource AS;
    public AudioSource BG;


    //    语音列表
    public AudioClip bgOut;
    public AudioClip bgIn;

    public AudioClip bomb;
    public AudioClip game_over;
    public AudioClip join;
    public AudioClip put;
    public AudioClip rotate;

    public AudioClip getitem;
    public AudioClip getitem1;
    public AudioClip photo;
    public AudioClip openWindow;
    public AudioClip compose;
    public AudioClip loading;
    public AudioClip award;
    public AudioClip mark;

    /// <summary>
    /// Starts as BGType.none, the enum's default, so a first request for none returns without doing
    /// anything.
    /// </summary>
    private static BGType lastbt;
    void Awake()
    {
        if (SoundManager.instance == null)
        {
            SoundManager.instance = this;
        }

    }

    public void Init()
    {
        if (SoundManager.instance == null)
        {
            SoundManager.instance = this;
        }
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 播放声音
    /// </summary>
    public static void Play(SoundType st)
    {

        // When nothing has registered yet, this looks up a scene object named "SoundManager" and
        // registers its component through Init.
        if (instance == null)
        {
            GameObject.Find("SoundManager").GetComponent<SoundManager>().Init();
        }
        // Every SoundType has a case. Because effects share the single AS source, a new sound
        // replaces the clip and cuts off any sound still playing.
        switch (st)
        {
            case SoundType.bomb:
                instance.AS.clip = instance.bomb;
                break;
            case SoundType.game_over:
                instance.AS.clip = instance.game_over;
                break;
            case SoundType.join:
                instance.AS.clip = instance.join;
                break;
            case SoundType.put:
                instance.AS.clip = instance.put;
                break;
            case SoundType.rotate:
                instance.AS.clip = instance.rotate;
                break;
            case SoundType.getitem:
                instance.AS.clip = instance.getitem;
                break;
            case SoundType.getitem1:
                instance.AS.clip = instance.getitem1;
                break;
            case SoundType.photo:
                instance.AS.clip = instance.photo;
                break;
            case SoundType.openWindow:
                instance.AS.clip = instance.openWindow;
                break;
            case SoundType.loading:
                instance.AS.clip = instance.loading;
                break;
            case SoundType.award:
                instance.AS.clip = instance.award;
                break;
            case SoundType.compose:
                instance.AS.clip = instance.compose;
                break;
            case SoundType.mark:
                instance.AS.clip = instance.mark;
                break;
        }
        instance.AS.loop = false;
        if (Player.instance.SoundOpen == 0)
        {
            instance.AS.Play();
        }
    }

    public static void ChangeBGSound(BGType bt)
    {
        // Repeated requests for the track already chosen are ignored, so a running fade is not
        // restarted.
        if (lastbt == bt)
        {
            return;
        }

        lastbt = bt;

        // Passing false kills any running fade without completing it, so an earlier fade-out's
        // OnComplete does not swap the clip afterwards.
        instance.BG.DOKill(false);
        if (instance.BG.clip != null)
        {
            // The clip is swapped only after the fade to silence ends, which avoids an abrupt cut.
            instance.BG.DOFade(0, 0.3f).OnComplete(() => changeBGSound(bt));
        }
        else
        {
            // With no clip loaded there is nothing to fade out, so the new track is set straight
            // away.
            changeBGSound(bt);
        }
    }
    private static void changeBGSound(BGType bt)
    {
        switch (bt)
        {
            case BGType.none:
                instance.BG.clip = null;
                break;
            case BGType.outBG:
                instance.BG.clip = instance.bgOut;
                break;
            case BGType.inBG:
                instance.BG.clip = instance.bgIn;
                break;
        }

        instance.BG.DOFade(0.2f, 0.3f);
        instance.BG.volume = 0.2f;
        instance.BG.loop = true;
        // Volume and looping are set either way; only the Play call depends on the sound setting.
        if (Player.instance.SoundOpen == 0)
        {
            instance.BG.Play();
        }
    }
}
