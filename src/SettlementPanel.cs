/*
 * Runs the game-over settlement screen. On init it caches its child widgets, binds the buttons,
 * shows the final score as one Text per digit, fills per-item counts from
 * GamePanel.instance.ownedMaterial and animates the coin and experience gains. The gains are
 * computed up front into addcoin and addexp but are only credited to Player.instance in OnClose,
 * and only when the panel closes without a revive. Both revive buttons end in Revive, which sets
 * relive so OnClose skips the payout and just clears the flag. OnOpen picks which revive button to
 * show from the ad state, connectivity and the stored revievcount flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Debug = UnityEngine.Debug;

/// <summary>
/// 结算面板
/// </summary>
public class SettlementPanel : PanelLogic
{
    /// <summary>
    /// Container for the score digits; InitScore parents each cloned digit Text under it.
    /// </summary>
    GameObject Score;
    /// <summary>
    /// Template Text that shows the ones digit and is cloned for every higher digit.
    /// </summary>
    GameObject scoreText;
    GameObject promptText;
    /// <summary>
    /// Rotated continuously in Update.
    /// </summary>
    GameObject Light;

    /// <summary>
    /// True from the moment the high-score share starts until its callback fires, whatever the
    /// result.
    /// </summary>
    bool bshare = false;

    Text coinText;
    Text coinAddText; //金币数目

    Text _name; //等级名字
    Slider expSlider; //进度条
    Text expText; //经验进度数据

    GameObject coinReviveBtn;
    GameObject videoReviveBtn;
    GameObject Settlement;

    //道具获得数目
    Dictionary<int, Text> owned = new Dictionary<int, Text>();

    /// <summary>
    /// Size and position the share image animates to in GoOnHighScore.
    /// </summary>
    RectTransform settlementPanelTarget;
    Button shareHighScore;

    /// <summary>
    /// Set when a video revive starts; read by OnApplicationPause.
    /// </summary>
    bool isReviving = false;
    /// <summary>
    /// 是否可已复活
    /// </summary>
    bool canRevive;
    /// <summary>
    /// Receives the screenshot in OnInit; its parent is shown only when Global.highScore is set.
    /// </summary>
    Image settlementPanelShareImage;
    /// <summary>
    /// 继续游戏
    /// </summary>
    Button GoOn;

    /// <summary>
    /// 是否已复活
    /// </summary>
    bool relive = false;

    /// <summary>
    /// The prompt fade currently running, kept so CoinRevive can kill it before starting a new one.
    /// </summary>
    Tween tween;
    /// <summary>
    /// Experience and coin gains computed in SetTempExp and credited in OnClose.
    /// </summary>
    int addexp;
    int addcoin;

    public SettlementPanel() : base("SettlementPanel")
    {
    }

    /// <summary>
    /// Widgets are cached and buttons wired first because InitInfo and SetTempExp, called at the
    /// end, write into those cached references.
    /// </summary>
    protected override void OnInit()
    {
        GoOn = gameObject.FindChild<Button>("GoOn");
        shareHighScore = gameObject.FindChild<Button>("ShareHighScore");
        settlementPanelTarget = gameObject.FindChild<RectTransform>("SettlementPanelTarget");

        settlementPanelShareImage = gameObject.FindChild<Image>("SettlementPanelShareImage");

        // PlayerPrefs.GetInt returns 0 for a missing key, so the first settlement ever runs guide
        // 3 and stores 1; every later one takes the screenshot branch instead.
        if(PlayerPrefs.GetInt("SettlementPanel") == 0)
        {
            Player.instance.StartGuide(3);
            PlayerPrefs.SetInt("SettlementPanel", 1);
        }
        else
        {
            GameObject.Find("ShareTextureCanvas").GetComponent<ShareForm>().ScreenShot(settlementPanelShareImage);
            if (Global.highScore)
                settlementPanelShareImage.transform.parent.gameObject.SetActive(true);
        }

        BindButton("GoOn", GoOnHighScore, ButtonAniType.shake, false, false);
        BindButton("ShareHighScore", () => 
        {
            bshare = true;
            // bshare is cleared in the callback whether or not the share succeeded.
            LORVOTEC.Instance.Share("纽扣的游戏", "纽扣的游戏", Global.ShareImageName, null, (result) =>
            {
                bshare = false;
            });
        }, ButtonAniType.none, false, false);

        isReviving = false;
        promptText = gameObject.FindChild("promptText");
        coinReviveBtn = gameObject.FindChild("CoinReviveBtn");
        videoReviveBtn = gameObject.FindChild("VideoReviveBtn");
        // canRevive is true only when the stored flag equals 1; OnClose without a revive writes 1
        // and Revive writes 0, so a run that revived cannot revive again at the next settlement.
        canRevive = PlayerPrefs.GetInt("revievcount") == 1;
        _name = gameObject.FindChild<Text>("LevelName");
        expSlider = gameObject.FindChild<Slider>("Slider");
        expText = gameObject.FindChild<Text>("ExpText");
        coinText = gameObject.FindChild<Text>("CoinText");
        coinAddText = gameObject.FindChild<Text>("CoinAddText");

        BindButton("ShareBtn", () => { Share(); }, ButtonAniType.shake, false, false);
        BindButton("CoinReviveBtn", () => { CoinRevive(); }, ButtonAniType.shake, false, false);
        BindButton("VideoReviveBtn", () => { VideoRevive(); }, ButtonAniType.shake, false, false);
        BindButton("MainBtn", () => { MainPanel(); }, ButtonAniType.shake, false, false);
        BindButton("RestartBtn", () => { Restart(); }, ButtonAniType.shake, false, false);
        SoundManager.Play(SoundManager.SoundType.game_over);
        Score = gameObject.FindChild("Score");
        scoreText = Score.FindChild("scoreText");
        Light = gameObject.FindChild("light");
        // Keys 100 to 106 map item ids to Text0 to Text6; InitInfo indexes this by ownedMaterial
        // keys, so those keys are expected to fall in this range.
        owned[100] = gameObject.FindChild<Text>("Text0");
        owned[101] = gameObject.FindChild<Text>("Text1");
        owned[102] = gameObject.FindChild<Text>("Text2");
        owned[103] = gameObject.FindChild<Text>("Text3");
        owned[104] = gameObject.FindChild<Text>("Text4");
        owned[105] = gameObject.FindChild<Text>("Text5");
        owned[106] = gameObject.FindChild<Text>("Text6");
        Settlement = gameObject.FindChild("Settlement");
        InitInfo();
        SetTempExp();

        // Integer division buckets the score by 500, e.g. 1234 reports "level-2".
        Umeng.GA.FinishLevel("level-" + Global.Score / 500);
    }

    /// <summary>
    /// 超越最高纪录
    /// </summary>
    void GoOnHighScore()
    {
        // Hides the button, moves and resizes the share image onto the target over 0.6s, then
        // shows the share button and starts an endless yoyo bob toward local Y 430.
        GoOn.gameObject.SetActive(false);
        settlementPanelShareImage.rectTransform.DOSizeDelta(settlementPanelTarget.sizeDelta, 0.6f);
        settlementPanelShareImage.transform.DOMove(settlementPanelTarget.position, 0.6f)
            .OnComplete(() =>
            {
                shareHighScore.gameObject.SetActive(true);
                settlementPanelShareImage.transform.DOLocalMoveY(430, 0.6f).SetLoops(-1, LoopType.Yoyo);
            });
    }

    protected override void OnOpen(object[] showParams)
    {
        base.Open(showParams);
        promptText.SetActive(false);
        // With ads not open or no network only the coin revive can appear, otherwise only the
        // video revive; canRevive still gates both, so at most one is visible.
        if ( LORVOTEC.Instance.GetAdLocState() != AdLocation.AdLocState.Open || Application.internetReachability == NetworkReachability.NotReachable)
        {
            coinReviveBtn.SetActive(canRevive);
            videoReviveBtn.SetActive(false);
        }
        else
        {
            coinReviveBtn.SetActive(false);
            videoReviveBtn.SetActive(canRevive);
        }
    }

    protected override void OnClose(bool pushSelf)
    {
        // The payout runs only on a close that was not a revive; after a revive the flag is reset
        // here so the next close pays out normally.
        if (!relive)
        {
            Launch.restart = true;
            PlayerPrefs.SetInt("revievcount", 1);
            PlayerPrefs.SetInt("restart", 1);

            // Each collected material goes into the player bag, then the dictionary and its stored
            // copy are emptied so the same items are not added again.
            foreach (var item in GamePanel.instance.ownedMaterial)
            {
                Player.instance.AddItem(item.Key.ToString(), item.Value);
            }

            GamePanel.instance.ownedMaterial.Clear();
            PlayerPrefs.SetString("ownedMaterial", string.Empty);
            // superStuffCount is credited as item id "100".
            Player.instance.AddItem("100", GamePanel.instance.superStuffCount);

            Player.instance.Exp += addexp;
            Umeng.GA.Bonus(addcoin, Umeng.GA.BonusSource.Source2);
            Player.instance.AddCoin(addcoin);

            // Saved after all item, experience and coin changes so they persist together.
            Player.instance.SaveBagData();
        }
        else
        {
            relive = false;
        }
        // ShowPlan runs on both branches, but only if a GamePanel script exists.
        GamePanel gp = UIManager.GetPanelScript<GamePanel>();

        if (gp != null)
        {
        	gp.ShowPlan();
        }
    }

    /// <summary>
    /// 分享
    /// </summary>
    void Share()
    {
        LORVOTEC.Instance.AnalyzeEvent("Sharetime");
        // The 30-coin award panel and bonus event fire only when the share callback reports
        // success.
        LORVOTEC.Instance.Share("纽扣的游戏", "纽扣的游戏分享", Launch.ImagePath, null, (result) =>
        {
            if (result)
            {
                UIManager.CreatePanel<AwardPanel>(true, "coin:30");
                Umeng.GA.Bonus(30, Umeng.GA.BonusSource.Source3);
            }
        });
        LORVOTEC.Instance.AnalyzeEvent("share");
    }

    /// <summary>
    /// 广告奖励复活
    /// </summary>
    void VideoRevive()
    {
        LORVOTEC.Instance.AnalyzeEvent("Advertising revival");
        isReviving = true;
        // Falls back to a splash ad when the incentive ad is not ready; both pass Revive as the
        // callback, so the revive happens only if that ad reports true.
        if (LORVOTEC.Instance.IsIncentReady())
        {
            LORVOTEC.Instance.ShowIncent(Revive);
        }
        else
        {
            Debug.Log("激励广告不可用");
            LORVOTEC.Instance.ShowSplash(Revive);
        }
    }

    /// <summary>
    /// 金币复活
    /// </summary>
    void CoinRevive()
    {
        // Below 50 coins nothing is spent: the prompt fades to 90% black and back to white over
        // 0.9s each, then hides, and the method returns without reviving.
        if (Player.instance.GetCoinInt() < 50)
        {
            promptText.SetActive(true);
            if (tween != null)
                tween.Kill(false);
            // tween is reassigned in the first OnComplete so a later Kill stops whichever step is
            // running.
            tween = promptText.GetComponent<Text>().DOColor(Color.black * 0.9f, 0.9f).OnComplete(() =>
            {
                tween = promptText.GetComponent<Text>().DOColor(Color.white, 0.9f).OnComplete(() =>
                {
                    promptText.SetActive(false);
                });
            }
            );
            return;
        }
        else
        {
            LORVOTEC.Instance.AnalyzeEvent("Gold Resurrection");
            // Coins are deducted before Revive(true), which always proceeds on this path.
            Player.instance.CostCoin(50);
            Revive(true);
        }
    }

    /// <summary>
    /// 复活
    /// </summary>
    /// <param name="result"></param>
    void Revive(bool result)
    {
        // A false result leaves the panel open with the revive buttons as they were.
        if (result)
        {
            PlayerPrefs.SetInt("revievcount", 0);
            // relive must be set before the panel closes, because OnClose checks it to skip the
            // payout.
            relive = true;
            TryAgainForm.GameGo();
            HideSelf();
        }
    }

    /// <summary>
    /// 回主界面
    /// </summary>
    void MainPanel()
    {
        // Goes back to the menu: clears the stored indexes and record flag, resets global state
        // and opens MainPanel right away.
        Player.instance.CheckBackMainAD();
        PlayerPrefs.SetString("LasetIndexes", string.Empty);
        PlayerPrefs.SetInt("HasRecord", 0);
        HideSelf();
        Global.Reset();
        Plan.Plans[0].Reflash();
        GamePanel gp = UIManager.GetPanelScript<GamePanel>();
        // The GamePanel stops taking input while it fades out over one second, and is hidden only
        // once the fade completes.
        gp.GetComponent<GraphicRaycaster>().enabled = false;
        CanvasGroup cg = gp.GetComponent<CanvasGroup>();
        cg.DOFade(0, 1f).OnComplete(() =>
        {
            gp.HideSelf();
        });
        UIManager.CreatePanel<MainPanel>(true, true);
    }

    /// <summary>
    /// 重新开始
    /// </summary>
    void Restart()
    {
        // Unlike MainPanel this stays in the game: the GamePanel is reset in place and the grid
        // saved afterwards.
        HideSelf();
        PlayerPrefs.SetString("LasetIndexes", string.Empty);
        Global.Reset();
        GamePanel.instance.Reset();
        Plan.Plans[0].Reflash();
        Grid.SaveAll();
    }


    /*------------Init---------*/

    /// <summary>
    /// 初始化UI数据
    /// </summary>
    void InitInfo()
    {
        // Score digits are built first, then each collected item count is written into its Text.
        InitScore(Global.Score);

        //ownedMaterial
        var coll = GamePanel.instance.ownedMaterial;
        if (coll != null)
        {
            foreach (var item in coll)
            {
                owned[item.Key].text = item.Value.ToString();
            }
        }
    }

    /// <summary>
    /// 初始化分数
    /// </summary>
    /// <param name="score"></param>
    void InitScore(int score)
    {
        // Digits are collected least significant first, e.g. 305 gives [5, 0, 3]; a score of 0
        // gives [0] so the template still shows a digit.
        List<int> nums = new List<int>();
        if (score == 0)
            nums.Add(0);
        while (score != 0)
        {
            nums.Add(score % 10);
            score /= 10;
        }

        List<GameObject> numList = new List<GameObject>();
        // The template shows nums[0], the ones digit, so numList[i] holds digit i+1 and the last
        // clone holds the highest digit.
        scoreText.GetComponent<Text>().text = nums[0] + "";
        if (nums.Count > 1)
        {
            for (int i = 0; i < nums.Count - 1; i++)
            {
                numList.Add(Instantiate(scoreText));
                numList[i].transform.SetParent(Score.transform);
                numList[i].GetComponent<Text>().text = nums[i + 1] + "";
            }
        }
        // Digits sit 48 units apart, centred on 0, with the highest digit leftmost; e.g. three
        // digits put numList[1] at -48, numList[0] at 0 and scoreText at 48. Counts above 7 keep
        // their default positions.
        switch (nums.Count)
        {
            case 2:
                numList[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(-24, 2);
                scoreText.GetComponent<RectTransform>().anchoredPosition = new Vector2(24, 2);
                break;
            case 3:
                numList[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(-48, 0);
                numList[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 2);
                scoreText.GetComponent<RectTransform>().anchoredPosition = new Vector2(48, 0);
                break;
            case 4:
                numList[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(-72, 0);
                numList[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(-24, 5);
                numList[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(24, 5);
                scoreText.GetComponent<RectTransform>().anchoredPosition = new Vector2(72, 0);
                break;
            case 5:
                numList[3].GetComponent<RectTransform>().anchoredPosition = new Vector2(-96, -5);
                numList[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(-48, 0);
                numList[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 2);
                numList[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(48, 0);
                scoreText.GetComponent<RectTransform>().anchoredPosition = new Vector2(96, -5);
                break;
            case 6:
                numList[4].GetComponent<RectTransform>().anchoredPosition = new Vector2(-120, -7);
                numList[3].GetComponent<RectTransform>().anchoredPosition = new Vector2(-72, 0);
                numList[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(-24, 2);
                numList[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(24, 2);
                numList[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(72, 0);
                scoreText.GetComponent<RectTransform>().anchoredPosition = new Vector2(120, -7);
                break;
            case 7:
                numList[5].GetComponent<RectTransform>().anchoredPosition = new Vector2(-144, -15);
                numList[4].GetComponent<RectTransform>().anchoredPosition = new Vector2(-96, -3);
                numList[3].GetComponent<RectTransform>().anchoredPosition = new Vector2(-48, 2);
                numList[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 5);
                numList[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(48, 2);
                numList[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(96, -3);
                scoreText.GetComponent<RectTransform>().anchoredPosition = new Vector2(144, -15);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 结算动画
    /// </summary>
    private void PanelEffect()
    {
        GetComponent<GraphicRaycaster>().enabled = false;
        Sequence mySequence = DOTween.Sequence();
        // Fades the Settlement group's alpha from 0 to 1 over one second.
        mySequence.Insert(0, Settlement.GetComponent<CanvasGroup>().DOFade(1, 1).ChangeStartValue(0f));
        GetComponent<GraphicRaycaster>().enabled = true;
    }
    /// <summary>
    /// 灯光
    /// </summary>
    void Update()
    {
        // Turns the light at -10 degrees per second about Z, independent of frame rate.
        Light.transform.Rotate(new Vector3(0, 0, (-10)) * Time.deltaTime);
    }


    private void SetTempExp()
    {
        // The shown coins start at the current balance; the player's coins are not changed here
        // but in OnClose.
        coinText.text = Player.instance.GetCoinInt().ToString();
        // One coin per 5 points and one second per 100 coins, e.g. score 1234 gives 246 coins
        // counted up over 2.46s; zero coins still get a 0.1s tween.
        addcoin = Global.Score / 5;
        coinAddText.text = "+" + addcoin;

        float coinSpeed = addcoin / 100f;
        if (coinSpeed == 0) coinSpeed = 0.1f;
        int shownCoin = Player.instance.GetCoinInt();

        int endValue = shownCoin + addcoin;
        // Tweens a local copy of the balance and rewrites the Text on each update.
        DOTween.To(() => shownCoin, x => shownCoin = x, endValue, coinSpeed).OnUpdate(() =>
        {
            coinText.text = shownCoin.ToString();
        });

        int level = Player.instance.MaxLevel;
        // One experience point per 10 points of score.
        addexp = Global.Score / 10; //加多少经验

        LevelInfo info = TemplateManager.GetTemplateData<LevelInfoData>().GetTemplate(level);
        float speed = 50f;//经验条增加速度
        // Level 5 is treated as the cap: the bar is full and shows MAX with no animation.
        if (level == 5)  //满级
        {
            expText.text = "MAX";
            _name.text = info.Name;
            expSlider.value = 1;
        }
        else
        {
            _name.text = info.Name;
            // The bar starts at the current fraction of this level's MaxExp.
            expSlider.value = (float)Player.instance.Exp / (float)info.MaxExp;
            // The gain fits inside this level: it fills at 50 exp per second, e.g. Exp 40, MaxExp
            // 100 and addexp 30 move the bar from 0.4 to 0.7 in 0.6s.
            if (Player.instance.Exp + addexp < (info.MaxExp))
            {
                float time = (float)addexp / speed;
                if (time == 0)
                    time = 0.1f;
                expSlider.DOValue((float)(Player.instance.Exp + addexp) / (float)info.MaxExp, time).OnUpdate(() =>
                {
                    expText.text = (int)(expSlider.value * info.MaxExp) + "/" + info.MaxExp;
                })
                .OnComplete(() =>
                {
                    expText.text = (Player.instance.Exp + addexp) + "/" + info.MaxExp;
                });
            }
            else
            {
                // The gain crosses the level: first fill to full, e.g. Exp 80 of 100 takes 20/50 =
                // 0.4s.
                float time = (info.MaxExp - Player.instance.Exp) / speed;
                if (time == 0)
                    time = 0.1f;
                expSlider.DOValue(1f, time).OnUpdate(() =>
                {
                    expText.text = (int)(expSlider.value * info.MaxExp) + "/" + info.MaxExp;
                })
                    .OnComplete(() =>
                    {
                        // ++level changes the captured local, so the MAX check below uses the new
                        // level.
                        LevelInfo info2 = TemplateManager.GetTemplateData<LevelInfoData>().GetTemplate(++level);
                        _name.text = info2.Name;
                        if (level == 5) //满级
                        {
                            expText.text = "MAX";
                        }
                        else
                        {
                            // The remainder past this level is shown against the next level's
                            // MaxExp; with Exp 80, MaxExp 100 and addexp 50 the bar restarts at 0
                            // and fills to 30 over 0.6s.
                            float time2 = ((Player.instance.Exp + addexp) - info.MaxExp) / speed;
                            if (time2 == 0)
                                time2 = 0.1f;
                            expSlider.value = 0;
                            expSlider.DOValue((float)(Player.instance.Exp + addexp - info.MaxExp) / (float)info2.MaxExp, time2).OnUpdate(() =>
                            {
                                expText.text = (int)(expSlider.value * info2.MaxExp) + "/" + info2.MaxExp;
                            })
                            .OnComplete(() =>
                            {
                                expText.text = ((Player.instance.Exp + addexp) - info.MaxExp) + "/" + info2.MaxExp;
                            });
                        }
                    });
            }
        }
    }
    private void OnApplicationPause(bool state)
    {
        // Unity calls this when the app pauses or resumes; it checks the flags set by the video
        // revive and share flows.
        if (isReviving || bshare)
        {
            return;
        }
    }
}
