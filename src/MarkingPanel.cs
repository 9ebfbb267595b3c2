/*
 * Shows an outfit score screen for the player's female character. OnInit dresses the character
 * from the worn items and sums each item's two label scores into six category totals in `Marking`.
 * OnOpen then animates the non-zero totals as floating labels and starts `AddScore`. `AddScore`
 * counts the total up and calls `SetRank`, which shows a rank stamp and starts `Shot`. `Shot`
 * takes two screenshots, saves each as a PNG, opens the photograph panel and finally shows the
 * back button. Because `scores` and `maxType` are filled during init and read on open, `Marking`
 * must run before `InitPos`.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;

public class MarkingPanel : PanelLogic
{
    Camera UICamera;
    GameObject BackBtn;
    GameObject Light;
    Text scoreText;
    GameObject Rank;
    GameObject RankS;
    GameObject RankA;
    GameObject RankB;
    GameObject RankC;
    GameObject Type;
    Text typeText;
    List<GameObject> pos;
    /// <summary>
    /// Six category totals, indexed by label type minus one; filled by `Marking`, read by `InitPos`
    /// and `AddScore`.
    /// </summary>
    int[] scores;
    /// <summary>
    /// Two sprite layers per cloth slot: the main layer, and a second layer used only when an item
    /// has a second icon.
    /// </summary>
    Dictionary<ClothType, UGUISprite> femaleCloth;
    Dictionary<ClothType, UGUISprite> female1Cloth;
    GameObject femaleRoot;
    List<string> labels;
    GameObject shareImage;
    /// <summary>
    /// One-based label type with the highest total; it stays 0 when every total is zero.
    /// </summary>
    int maxType;
    public string IconPath;

    public MarkingPanel()
        : base("MarkingPanel")
    {

    }
    /// <summary>
    /// The cloth dictionaries are bound before `InitFemaleCloth` because `OnFeMaleClothChanged`
    /// indexes them by slot, and `Marking` fills `scores` here so that `OnOpen` can read them.
    /// </summary>
    protected override void OnInit()
    {
        Player.instance.CheckMarkmainAD();
        scores = new int[6];
        for (int i = 0; i < 6; i++)
        {
            scores[i] = 0;
        }
        pos = new List<GameObject>();
        InitLabels();
        SoundManager.Play(SoundManager.SoundType.mark);
        shareImage = gameObject.FindChild("ShareImage");
        femaleRoot = gameObject.FindChild("FemaleRoot");
        femaleCloth = new Dictionary<ClothType, UGUISprite>();
        female1Cloth = new Dictionary<ClothType, UGUISprite>();
        BindCloth(femaleCloth, femaleRoot);
        BindCloth1(female1Cloth, femaleRoot);
        InitFemaleCloth();
        UICamera = GameObject.Find("UICamera").GetComponent<Camera>();
        BackBtn = gameObject.FindChild("BackBtn");
        Light = gameObject.FindChild("light");
        Rank = gameObject.FindChild("Rank");
        RankS = Rank.FindChild("S");
        RankA = Rank.FindChild("A");
        RankB = Rank.FindChild("B");
        RankC = Rank.FindChild("C");
        Type = gameObject.FindChild("Type");
        typeText = Type.FindChild<Text>("type");
        scoreText = gameObject.FindChild("Score").GetComponentInChildren<Text>();
        BindButton("BackBtn", delegate ()
        {
            Back();
        }, UIBase.ButtonAniType.shake);
        Marking();
    }

    protected override void OnOpen(params object[] showParams)
    {
        base.Open(showParams);
        // The back button stays hidden until `Shot` finishes, so the panel cannot be left
        // mid-capture.
        BackBtn.SetActive(false);
        Type.SetActive(false);
        RankS.SetActive(false);
        RankA.SetActive(false);
        RankB.SetActive(false);
        RankC.SetActive(false);
        InitPos();
        StartCoroutine(AddScore());
    }

    protected override void OnClose(bool pushSelf)
    {
        // A PlayerPrefs flag makes the newcomer panel open only on the first close of this panel.
        if (PlayerPrefs.GetInt("FirstMrkBack", 0) == 0)
        {
            UIManager.CreatePanel<NewCommerPanel>();
            PlayerPrefs.SetInt("FirstMrkBack", 1);
        }
    }

    void InitLabels()
    {
        // Order matters: entry i labels `scores[i]`, so the list must follow the one-based label
        // types minus one.
        labels = new List<string>();
        labels.Add("可爱");
        labels.Add("优雅");
        labels.Add("华丽");
        labels.Add("性感");
        labels.Add("迷人");
        labels.Add("清凉");
    }

    /// <summary>
    /// Walks the totals from the last category down. Each non-zero total goes to the next free
    /// slot, pos1, pos2 and so on, and the remaining slots up to pos6 are hidden.
    /// </summary>
    void InitPos()
    {
        int loop = 0;
        int maxScore = 0;
        for (int i = scores.Length - 1; i >= 0; i--)
        {
            if (scores[i] > 0)
            {
                // Strict greater-than with the reverse walk makes ties go to the higher index:
                // with scores[1]=50 and scores[4]=50, index 4 is seen first and maxType becomes 5.
                if (scores[i] > maxScore)
                {
                    maxType = i + 1;
                    maxScore = scores[i];
                    Debug.Log("maxType: " + maxType);
                    Debug.Log(Player.instance.LabeltoString(maxType));
                }
                string posName = "pos" + (loop + 1);
                pos.Add(gameObject.FindChild(posName));
                pos[loop].GetComponentInChildren<Text>().text = labels[i] + "  +" + scores[i];
                loop++;
            }
        }
        for (int i = pos.Count; i < 6; i++)
        {
            string posName = "pos" + (i + 1);
            gameObject.FindChild(posName).SetActive(false);
        }

        LabelEffects();
    }

    void LabelEffects()
    {
        // Each label starts 0.2 s after the previous one. It fades in over 0.3 s while rising 150
        // units into its place over 0.8 s, then at 1.5 s after its start it fades out and rises
        // another 150 units. The third label, for example, enters at 0.4 s and leaves at 1.9 s.
        Sequence seq = DOTween.Sequence();

        for (int i = 0; i < pos.Count; i++)
        {
            Vector2 posVec2 = pos[i].GetComponent<RectTransform>().anchoredPosition;
            seq.Insert(i * 0.2f, pos[i].GetComponent<CanvasGroup>().DOFade(1f, 0.3f).ChangeStartValue(0f));
            seq.Insert(i * 0.2f, pos[i].GetComponent<RectTransform>().DOAnchorPos(posVec2, 0.8f).ChangeStartValue(new Vector2(posVec2.x, posVec2.y - 150)));
            seq.Insert(i * 0.2f + 1.5f, pos[i].GetComponent<CanvasGroup>().DOFade(0f, 0.3f));
            seq.Insert(i * 0.2f + 1.5f, pos[i].GetComponent<RectTransform>().DOAnchorPos(new Vector2(posVec2.x, posVec2.y + 150), 0.8f));
        }

    }

    /// <summary>
    /// The first wait gives the rank stamp's 0.5 s animation time to finish. The first capture is
    /// taken with the share image hidden, and the second with it shown; `yield return 1` lets one
    /// frame pass so the change is rendered.
    /// </summary>
    IEnumerator Shot()
    {
        yield return new WaitForSeconds(1.5f);
        yield return new WaitForEndOfFrame();
        Image Icon = GameObject.Find("ShotImg").GetComponent<Image>();
        Icon.sprite = Sprite.Create(CaptureCamera(), new Rect(0, 0, Screen.width, Screen.height), Vector2.zero);
        yield return 1;
        shareImage.SetActive(true);
        Image Icon2 = GameObject.Find("ShotImg2").GetComponent<Image>();
        Icon2.sprite = Sprite.Create(CaptureCamera(), new Rect(0, 0, Screen.width, Screen.height), Vector2.zero);
        yield return 1;
        shareImage.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        // `Global.ShareImageName` now holds the second capture's file, because each
        // `CaptureCamera` call overwrites it.
        UIManager.CreatePanel<PhotographPanel>(true, "MarkingPanel");
        shareImage.SetActive(false);
        BackBtn.SetActive(true);
    }

    /// <summary>
    /// Renders the UI camera into its target texture and reads a screen-sized rectangle of it into
    /// an RGB24 texture. It writes that texture as a PNG under persistentDataPath, named by the
    /// current Unix second, and returns it for use as a sprite.
    /// </summary>
    Texture2D CaptureCamera()
    {


        RenderTexture rt = UICamera.targetTexture;
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);
        UICamera.Render();
        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);//注意：这个时候，它是从RenderTexture.active中读取像素 
        screenShot.Apply();

        //ps: 一定要记得释放，不然会非常容易死机，引起崩溃  
        RenderTexture.active = null;
        byte[] byteArray = screenShot.EncodeToPNG();
        Global.ShareImageName = Application.persistentDataPath + "/ShareTexture." + MarkingPanel.DateTimeToUnixTimestamp(System.DateTime.Now) + ".png";
        File.WriteAllBytes(Global.ShareImageName, byteArray);
        Debug.Log(string.Format("截屏了一张照片: {0}", Global.ShareImageName));
        return screenShot;
    }

    /// <summary>
    /// Whole seconds from 1970-01-01 in the same DateTimeKind as the input; for example, 1970-01-01
    /// 00:01:40 gives 100.
    /// </summary>
    public static int DateTimeToUnixTimestamp(DateTime dateTime)
    {
        var start = new System.DateTime(1970, 1, 1, 0, 0, 0, dateTime.Kind);
        return Convert.ToInt32((dateTime - start).TotalSeconds);
    }

    IEnumerator AddScore()
    {
        // The score text stays blank for the first 0.5 s while the labels start to rise.
        scoreText.text = string.Empty;
        yield return new WaitForSeconds(0.5f);
        int score = 0;
        for (int i = 0; i < 6; i++)
        {
            score += scores[i];
        }
        // The step is about a seventieth of the total, with at least 1, so large totals finish in
        // about 70 ticks. For example, 1400 counts by 20, while 50 counts by 1. The final
        // assignment after the loop shows the exact total whatever the step left off at.
        for (int i = 0; i < score; i += Mathf.Max(1, score / 70))
        {
            scoreText.text = i.ToString();
            yield return new WaitForSeconds(0.001f);
        }
        scoreText.text = score.ToString();
        scoreText.gameObject.transform.DOScale(new Vector3(1.3f, 1.3f, 1f), 0.2f).OnComplete(delegate ()
        {
            scoreText.gameObject.transform.DOScale(Vector3.one, 0.3f);
        });
        yield return new WaitForSeconds(0.8f);
        SetRank(score);
    }

    void SetRank(int score)
    {
        Debug.Log(score);
        // Ranks by total: up to 9000 is C, 9001–18000 is B, 18001–27000 is A, and above that is S.
        // Each rank stamp shrinks from scale 3 to 1, then shows the dominant category's text.
        if (score <= 9000)
        {
            RankC.SetActive(true);
            RankC.transform.DOScale(Vector3.one, 0.5f).ChangeStartValue(new Vector3(3, 3, 1)).SetEase(Ease.InCubic).OnComplete(() =>
            {
                Type.SetActive(true);
                typeText.text = Player.instance.LabeltoString(maxType);
            });
        }
        else if (score <= 18000)
        {
            RankB.SetActive(true);
            RankB.transform.DOScale(Vector3.one, 0.5f).ChangeStartValue(new Vector3(3, 3, 1)).SetEase(Ease.InCubic).OnComplete(() =>
            {
                Type.SetActive(true);
                typeText.text = Player.instance.LabeltoString(maxType);
            });
        }
        else if (score <= 27000)
        {
            RankA.SetActive(true);
            RankA.transform.DOScale(Vector3.one, 0.5f).ChangeStartValue(new Vector3(3, 3, 1)).SetEase(Ease.InCubic).OnComplete(() =>
            {
                Type.SetActive(true);
                typeText.text = Player.instance.LabeltoString(maxType);
            });
        }
        else
        {
            RankS.SetActive(true);
            RankS.transform.DOScale(Vector3.one, 0.5f).ChangeStartValue(new Vector3(3, 3, 1)).SetEase(Ease.InCubic).OnComplete(() =>
            {
                Type.SetActive(true);
                typeText.text = Player.instance.LabeltoString(maxType);
            });
        }
        // Starts right away rather than after the stamp's tween; the delay inside `Shot` covers
        // it.
        StartCoroutine(Shot());
    }

    void Back()
    {
        UIManager.CreatePanel<MainPanel>();
        HideSelf();
    }

    /// <summary>
    /// Checks wearing slots 0 to 7. Each worn item with a non-zero id adds both of its label scores
    /// into `scores` at label type minus one, so label types run from one.
    /// </summary>
    void Marking()
    {
        for (int i = 0; i < 8; i++)
        {
            if (Player.instance.female.wearing.ContainsKey(i) && Player.instance.female.wearing[i] != 0)
            {
                ClothInfo info = TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(Player.instance.female.wearing[i]);
                scores[Player.instance.GetLabel1Type(info) - 1] += Player.instance.GetLabel1Score(info);
                scores[Player.instance.GetLabel2Type(info) - 1] += Player.instance.GetLabel2Score(info);
            }
        }
    }

    void Update()
    {
        // Spins the light at 10 degrees per second around Z, whatever the frame rate.
        Light.transform.Rotate(new Vector3(0, 0, 10) * Time.deltaTime);
    }

    void InitFemaleCloth()
    {
        foreach (var pair in Player.instance.female.wearing)
        {
            OnFeMaleClothChanged((ClothType)pair.Key, pair.Value);
        }
        // The figure is hidden and shown again 0.1 s later by the timer, so it appears only after
        // every slot has been set.
        femaleRoot.SetActive(false);
        TimerManager.AddDelayTimer("InitFemaleCloth", 0.1f, delegate (object[] args)
        {
            femaleRoot.SetActive(true);
        });
    }

    void BindCloth(Dictionary<ClothType, UGUISprite> cloth, GameObject root)
    {
        cloth[ClothType.Hair] = root.FindChild<UGUISprite>("Hair");
        cloth[ClothType.Dress] = root.FindChild<UGUISprite>("Dress");
        cloth[ClothType.Coat] = root.FindChild<UGUISprite>("Coat");
        cloth[ClothType.Shirt] = root.FindChild<UGUISprite>("Shirt");
        cloth[ClothType.Trousers] = root.FindChild<UGUISprite>("Trousers");
        cloth[ClothType.Socks] = root.FindChild<UGUISprite>("Socks");
        cloth[ClothType.Shose] = root.FindChild<UGUISprite>("Shose");
        cloth[ClothType.Ornament] = root.FindChild<UGUISprite>("Ornament");
    }

    void BindCloth1(Dictionary<ClothType, UGUISprite> cloth, GameObject root)
    {
        cloth[ClothType.Hair] = root.FindChild<UGUISprite>("Hair1");
        cloth[ClothType.Dress] = root.FindChild<UGUISprite>("Dress1");
        cloth[ClothType.Coat] = root.FindChild<UGUISprite>("Coat1");
        cloth[ClothType.Shirt] = root.FindChild<UGUISprite>("Shirt1");
        cloth[ClothType.Trousers] = root.FindChild<UGUISprite>("Trousers1");
        cloth[ClothType.Socks] = root.FindChild<UGUISprite>("Socks1");
        cloth[ClothType.Shose] = root.FindChild<UGUISprite>("Shose1");
        cloth[ClothType.Ornament] = root.FindChild<UGUISprite>("Ornament1");
    }

    /// <summary>
    /// Id 0 hides both layers of the slot. Otherwise the main layer is placed from `info.Position`,
    /// and the second layer is shown only when `IconPath2` is non-empty.
    /// </summary>
    void OnFeMaleClothChanged(ClothType type, int id)
    {
        if (id == 0)
        {
            femaleCloth[type].gameObject.SetActive(false);
            female1Cloth[type].gameObject.SetActive(false);
        }
        else
        {
            femaleCloth[type].gameObject.SetActive(true);
            ClothInfo info = TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(id);
            femaleCloth[type].GetComponent<RectTransform>().anchoredPosition3D = UtilTools.ParseVector3(info.Position);
            // Template sort values are offset by 18 to set the layer order of this slot's canvas.
            femaleCloth[type].GetComponent<Canvas>().sortingOrder = info.Sort1 + 18;
            BindAtlasSprite(femaleCloth[type], AtlasManager.instance.GetAtlas(Gender.FEMALE, type), info.IconPath, true);
            if (!string.IsNullOrEmpty(info.IconPath2))
            {
                female1Cloth[type].gameObject.SetActive(true);
                female1Cloth[type].GetComponent<RectTransform>().anchoredPosition3D = UtilTools.ParseVector3(info.Position2);
                female1Cloth[type].GetComponent<Canvas>().sortingOrder = info.Sort2 + 18;
                BindAtlasSprite(female1Cloth[type], AtlasManager.instance.GetAtlas(Gender.FEMALE, type), info.IconPath2, true);
            }
            else
            {
                female1Cloth[type].gameObject.SetActive(false);
            }
        }
    }
}
