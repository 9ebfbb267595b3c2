/*
 * Runs the in-game panel for a score-driven material reward track. The track has three material
 * slots, each tied to a score threshold inside the current score band. ChangeStuffByScore picks
 * three material types, finds the band for the current score, lays the slots out along a 250-unit
 * track and records the unclaimed thresholds in targetCount. OnScoreChanged, subscribed in OnOpen
 * and removed in OnClose, either rebuilds the track when the score leaves the band or moves the
 * slider and lets CheckStuffs award the next reached threshold. Owned materials and the last three
 * chosen types persist in PlayerPrefs across sessions.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GamePanel : PanelLogic
{
    public Sprite[] stuffSp;
    public Sprite[] stuffBorderSp;
    public Vector3[] stuffTf;
    /// <summary>
    /// Material type indexes for the three slots; the reward ID used for each slot is the index
    /// plus 100.
    /// </summary>
    public int[] indexes; //选中的材料类型
    public int[] stuffCount; //选中的材料数量
    public bool[] finishCollect; //材料是否收集完成
    public static GamePanel instance;
    /// <summary>
    /// Material ID to owned count, loaded from PlayerPrefs JSON in OnInit and rewritten whenever
    /// CheckStuffs grants a reward.
    /// </summary>
    public Dictionary<int, int> ownedMaterial;

    public GameObject Tips;
    public GameObject Tip;
    public Text tipText;
    GameObject stuff;

    public Sprite superStuffSp;
    public Vector3 superStuffTf;
    public int superStuffCount;
    GameObject superStuff;
    GameObject dialog;
    Global global;
    GameObject plan;

    //获得套装界面 用于通关一次领取
    GameObject stuffTip;
    GameObject clothPanelRoot;
    Button GetCloth;
    Button CloseClothPanelRoot;
    Text getClothInfo;
    Slider scoreSlider;
    //开始游戏的引导界面
    GameObject guideTip;

    GameScoreInfo currentScoreInfo;
    /// <summary>
    /// Unclaimed rewards keyed by their score threshold; thresholds already reached when the track
    /// is built are never added, so each is granted at most once per build.
    /// </summary>
    Dictionary<int , TargetStuff> targetCount; //分数对应材料ID和数量
    Transform target;
    public Text StuffTipInfo;
    public GamePanel() :
        base("GamePanel")
    {
    }

    #region Override
    protected override void OnInit()
    {
        guideTip = gameObject.FindChild("GuideTip");
        getClothInfo = gameObject.FindChild<Text>("GetClothInfo");
        GetCloth = gameObject.FindChild<Button>("GetCloth");
        CloseClothPanelRoot = gameObject.FindChild<Button>("CloseClothPanelRoot");
        clothPanelRoot = gameObject.FindChild("ClothPanelRoot");
        scoreSlider = gameObject.FindChild<Slider>("ScoreSlider");
        ownedMaterial = new Dictionary<int, int>();
        // An empty or missing saved string keeps the fresh empty dictionary instead of parsing.
        string ownedMater = PlayerPrefs.GetString("ownedMaterial");
        if (!string.IsNullOrEmpty(ownedMater))
        {
            ownedMaterial = JsonUtility.FromJson<SerializationEx<int, int>>(ownedMater).ToDictionary();
        }
        StuffTipInfo = gameObject.FindChild<Text>("StuffTipInfo");
        Tips = gameObject.FindChild("Tips");
        Tip = gameObject.FindChild("Tip");
        tipText = Tip.FindChild<Text>("Text");
        plan = gameObject.FindChild("Plan");
        global = gameObject.GetComponent<Global>();
        dialog = gameObject.FindChild("Dialog");
        stuffTip = gameObject.FindChild("StuffTip");
        InitDialogPanel();
        // Input stays blocked until the one-second fade-in finishes, so buttons cannot be pressed
        // while the panel is still transparent.
        GraphicRaycaster gr= GetComponent<GraphicRaycaster>();
        gr.enabled = false;
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.DOFade(1, 1).OnComplete(() =>
        {
            gr.enabled = true;
        });
        instance = this;
        //材料
        stuffSp = new Sprite[3];
        stuffBorderSp = new Sprite[3];
        stuffTf = new Vector3[3];
        indexes = new int[3];
        stuffCount = new int[3];
        finishCollect = new bool[3];
        superStuffCount = 0;
        for (int i = 0; i < 3; i++)
        {
            stuffCount[i] = 0;
            finishCollect[i] = false;
        }
        Global.gameLevel = PlayerPrefs.GetInt("gameLevel",1);
        // A saved level that differs from the level being entered sets the restart flags, so a
        // stale in-progress game is not resumed.
        if (Global.gameLevel != LevelPanel.level)
        {
            Launch.restart = true;
            PlayerPrefs.SetInt("revievcount", 1);
            PlayerPrefs.SetInt("restart", 1);
        }

        // The claim button is shown only while cloth 10301 is not yet owned, and it is hidden once
        // the set is granted.
        GetCloth.gameObject.SetActive(!Player.instance.allClothes.Contains(10301));
        BindButton(GetCloth, () => {
            // Score must be strictly above 5000, so exactly 5000 still shows the requirement
            // message; the ownership check keeps the four cloths from being granted twice.
            if(Global.Score>5000&&!Player.instance.allClothes.Contains(10301))
            {
             
                Player.instance.GetCloth(10301,null);
                Player.instance.GetCloth(10303, null);
                Player.instance.GetCloth(10304,null);
                Player.instance.GetCloth(10305,null);
                getClothInfo.text = "恭喜获得了女皇套装";
                GetCloth.gameObject.SetActive(false);

            }
            else
            {
                getClothInfo.text = "最高分达到5000分可以领取";
            }
            clothPanelRoot.SetActive(true);
            clothPanelRoot.GetComponent<Canvas>().sortingOrder = 6;
           
            SoundManager.Play(SoundManager.SoundType.rotate);
        });
        BindButton(CloseClothPanelRoot, () =>
        {
            clothPanelRoot.SetActive(false);
            SoundManager.Play(SoundManager.SoundType.rotate);
        });
        BindButton("back", () =>
        {
            // The first three back presses are counted in PlayerPrefs and open the save-or-end
            // dialog; from the fourth press on the game saves and leaves directly.
            int count = PlayerPrefs.GetInt("FirstBack", 0);//首次回退 弹出对话框提示保存更多道具
            if (count < 3)
            {
                count++;
               PlayerPrefs.SetInt("FirstBack", count);
                LORVOTEC.Instance.AnalyzeEvent("back");
                dialog.SetActive(true);
                dialog.GetComponent<Canvas>().sortingOrder = 6;
                SoundManager.Play(SoundManager.SoundType.rotate);
            }
            else
            {
                LORVOTEC.Instance.AnalyzeEvent("back_save");
                global.Back();
                dialog.SetActive(false);
            }
         
        }, UIBase.ButtonAniType.shake, false,false);
        superStuff = gameObject.FindChild("superStuff");
        BindButton("StuffTipYesBtn", () => {
            stuffTip.SetActive(false);
            SoundManager.Play(SoundManager.SoundType.rotate);
        }, UIBase.ButtonAniType.shake, false, false);
        BindButton("CloseGuideTipBtn", () => {
            guideTip.gameObject.SetActive(false);
            SoundManager.Play(SoundManager.SoundType.rotate);
        }, UIBase.ButtonAniType.shake, false, false);
    }
    public void SetGuide()
    {
        guideTip.SetActive(true);
        guideTip.GetComponent<Canvas>().sortingOrder = 6;
        SoundManager.Play(SoundManager.SoundType.rotate);
    }
    void  MsgBox(string score)
    {
        // The reward hint is suppressed while the player guide is running.
        if(Player.instance.guiding)
        {
            return;
        }
        StuffTipInfo.text ="达到"+score+ "积分即可获得以上奖励哦！分数越高奖励越多！";
        stuffTip.SetActive(true);
        stuffTip.GetComponent<Canvas>().sortingOrder = 6;
        SoundManager.Play(SoundManager.SoundType.rotate);
    }
    protected override void OnOpen(params object[] showParams)
    {
        base.Open(showParams);
        if(!Player.instance.NoAD)
        {
            Debug.Log("ShowAD");
            LORVOTEC.Instance.ShowBanner();
            // GameTimes is tested before it is incremented below, so the interstitial can appear
            // on the 1st, 4th, 7th... opening (counts 0, 3, 6), never on the first day, and only
            // when an ad is loaded.
            if (Player.instance.GameTimes % 3==0 &&!Player.instance.CheckFirstDay()&&LORVOTEC.Instance.IsInsertReady())
            {
                LORVOTEC.Instance.ShowInsert();
            }
        }
        Player.instance.GameTimes++;
        int newGame = PlayerPrefs.GetInt("newGame",1);
        //判断是否是第一次游戏
        if(newGame == 1)
        {
            //游戏第一次运行
            Debug.Log("new game");
        }
        Tip.SetActive(false);
        GetStuffPosition();
        // This subscription must be matched by the removal in OnClose, otherwise a closed panel
        // would keep reacting to score changes.
        Global.scoreChange += OnScoreChanged;
    }
    /// <summary>
    /// Builds the track with the saved material choice, then resets weights and checks the plan
    /// once the level has loaded.
    /// </summary>
    public void AfterLoadAll()
    {
        ChangeStuffByScore(true);
        StuffHelper.ResetWeight();
        Plan.CheckOver();
    }
    void OnScoreChanged(int score)
    {
        // Nothing happens until ChangeStuffByScore has chosen a score band.
        if (currentScoreInfo == null)
        {
            return;
        }
        // Leaving the band, upward or downward, rebuilds the whole track for the band holding the
        // new score.
        if (score > currentScoreInfo.Max || score < currentScoreInfo.Min)
        {
            ChangeStuffByScore(false);
        }
        else
        {
            // The slider shows progress within the band, e.g. Min 3101, Max 3999 and score 3550
            // give 449 / 898, so about 0.5.
            int jiange = score - currentScoreInfo.Min;
            int fanwei =  currentScoreInfo.Max- currentScoreInfo.Min;
            SetSliderTarget((float)jiange / (float)fanwei);
            CheckStuffs();
        }
    }

    void CheckStuffs()
    {
        TargetStuff addStuff = null;
        int removeID = 0;
        // Takes the first unclaimed threshold at or below the score and stops, so at most one
        // reward is granted per call even if several thresholds were passed at once.
        foreach (var item in targetCount)
        {
            if(item.Key<= Global.Score)
            {
                removeID = item.Key;
                addStuff = item.Value;
                break;
            }
        }
        // A removeID of 0 means no threshold was reached.
        if (removeID != 0)
        {
            targetCount.Remove(removeID);
            if (ownedMaterial.ContainsKey(addStuff.ID))
            {
                ownedMaterial[addStuff.ID] += addStuff.Num;
            }
            else
            {
                ownedMaterial.Add(addStuff.ID, addStuff.Num);
            }
            // The dictionary is serialized as a whole after every grant, so the saved string
            // always matches the full owned set.
            if (ownedMaterial != null && ownedMaterial.Count > 0)
            {
                string material = JsonUtility.ToJson(new Serialization<int, int>(ownedMaterial));
                PlayerPrefs.SetString("ownedMaterial", material);
            }
            // A short pop to 1.1 scale, then the obtained markers and sound, then back to normal
            // size.
            addStuff.aniRoot.transform.DOScale(1.1f, 0.2f).OnComplete(()=>
            {
                addStuff.aniRoot.FindChild("Geted").SetActive(true);
                addStuff.aniRoot.FindChild("Geted1").SetActive(true);
                SoundManager.Play(SoundManager.SoundType.getitem);
                addStuff.aniRoot.transform.DOScale(1f,0.2f);
            });
        }
    }

    void SetSliderTarget(float value)
    {
        scoreSlider.DOValue(value,0.2f);
    }

    void ChangeStuffByScore(bool first = false)
    {
        // On a first build at max level 2 or below, the necessary materials are set before
        // choosing.
        if (first)
        {
            if (Player.instance.MaxLevel <=2)
            {
                StuffHelper.SetNecessary();
            }
        }
        targetCount = new Dictionary<int, TargetStuff>();
        string indexes_str = PlayerPrefs.GetString("LasetIndexes");
        // A first build restores the three saved types from "LasetIndexes" (semicolon separated,
        // unparseable parts become 0) or randomizes them if none are saved; any rebuild from a
        // band change always randomizes.
        if (first)
        {
            if (!string.IsNullOrEmpty(indexes_str))
            {
                string[] indexes_strs = indexes_str.Split(';');
                for (int i = 0; i < indexes_strs.Length; i++)
                {
                    indexes[i] = UtilTools.IntParse(indexes_strs[i],0);
                }
            }
            else
            {
                indexes = StuffHelper.RandomThreeMaterials();
            }
        }
      
        else
        {
           indexes= StuffHelper.RandomThreeMaterials();
        }
        // Saved at once so a later first build, such as after Reset or a reload, shows the same
        // three materials.
        PlayerPrefs.SetString("LasetIndexes",indexes[0]+";"+indexes[1]+";"+indexes[2]);
        // Uses the template band whose inclusive Min..Max contains the current score.
        GameScoreInfo info =TemplateManager.GetTemplateData<GameScoreInfoData>().Query((GameScoreInfo tempdata) =>
        {
            if(tempdata.Min<= Global.Score && tempdata.Max >= Global.Score)
            {
                return true;
            }
            return false;
        });
        if (info != null)
        {
            currentScoreInfo = info;
        }
        else
        {
            // Past the template bands, 900-point bands are generated from 3101: score 4500 gives
            // Min 3101 + 1399 / 900 * 900 = 4001, Max 4900 and thresholds 4300;4600;4900, with 3
            // or 4 of each material.
            currentScoreInfo = new GameScoreInfo();
            currentScoreInfo.Min = 3101 + (Global.Score - 3101) / 900 * 900;
            currentScoreInfo.Max = currentScoreInfo.Min + 899;
            currentScoreInfo.Points = (currentScoreInfo.Min -1+ 300).ToString() + ';' + (currentScoreInfo.Min-1 + 600).ToString() + ';' + (currentScoreInfo.Min-1 + 900).ToString();
            currentScoreInfo.MCountBase = 3;
            currentScoreInfo.MCountChange = 2;
        }
        //本次分数段情况 分数;分数;分数
        string[] scores = currentScoreInfo.Points.Split(';');
        //获得的材料种类
        stuffSp = StuffHelper.GetSprites(indexes);
        stuff = gameObject.FindChild("Stuff");
        int chajia= currentScoreInfo.Max - currentScoreInfo.Min;
        for (int i = 0; i < 3; i++)
        {
            string str = "stuff" + (i + 1);
            //显示图标到面板上
            Image stuffImg = stuff.FindChild<Image>(str);
            Text stuffname = stuffImg.gameObject.FindChild<Text>("stuffName");
            Text stuffNum = stuffImg.gameObject.FindChild<Text>("stuffScore");
            stuffNum.text = scores[i];
            int clickIndex = i;

            BindButton(stuffImg.GetComponent<Button>(), ()=> {
                MsgBox(scores[clickIndex]);
            });
            // The material template is looked up by the sprite's name, the part of its string form
            // before the first space.
            StuffInfo stuffInfo = TemplateManager.GetTemplateData<StuffInfoData>().GetTemplate(stuffSp[i].ToString().Split(' ')[0]);
            if(stuffSp[i]!=null)
            {
                // The icon is loaded from Resources with the file extension stripped from
                // IconPath.
                stuffImg.sprite = Resources.Load<Sprite>("Image/Stuff/"+stuffInfo.IconPath.Split('.')[0]);
            }
            int index = indexes[i] + 100;
            // The animated root is the slot image's parent, which also holds the "Geted" markers.
            TargetStuff tempStuff = new TargetStuff(index, GetRandomCount(currentScoreInfo), stuffImg.transform.parent.gameObject);
            // The x offset places the threshold along a 250-unit track, e.g. threshold 4300 in
            // band 4001..4900 gives 250 * 299 / 899, about 83.
            Vector3 target = new Vector3(250f * (UtilTools.IntParse(scores[i], 0) - currentScoreInfo.Min) / chajia, 38f);
            // Stops any animation still running from an earlier build before starting a new one.
            tempStuff.aniRoot.transform.DOKill();
            if (first)
            {
                // The slot starts 300 units right of its place and slides to x - 125, which
                // centres the 0..250 range around the anchor.
                tempStuff.aniRoot.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(target.x+300, target.y);
                target.x -= 125;
                tempStuff.aniRoot.transform.GetComponent<RectTransform>().DOLocalMove(target, 0.5f);
                tempStuff.aniRoot.transform.localScale = Vector3.one;
            }
            else
            {
                // On a rebuild the old slot pops, shrinks to nothing, and only then jumps and
                // slides in, so the swap is hidden; target is captured by the closure and shifted
                // there instead.
                tempStuff.aniRoot.transform.DOScale(1.1f,0.3f).OnComplete(() =>
                {
                    tempStuff.aniRoot.transform.DOScale(0f, 0.5f).OnComplete(() =>
                    {
                        tempStuff.aniRoot.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(target.x + 300, target.y);
                        target.x -= 125;
                        tempStuff.aniRoot.transform.GetComponent<RectTransform>().DOLocalMove(target, 0.5f);
                        tempStuff.aniRoot.transform.localScale = Vector3.one;
                    });
                });
            }
            StuffHelper.RemoveNecessaryMa(tempStuff.ID,tempStuff.Num);
            // Thresholds already reached show as obtained and are not added to targetCount, so
            // they are not granted again.
            if (UtilTools.IntParse(scores[i], 0)<= Global.Score)
            {
                tempStuff.aniRoot.FindChild("Geted").SetActive(true);
                tempStuff.aniRoot.FindChild("Geted1").SetActive(true);
            }
            else
            {
                tempStuff.aniRoot.FindChild("Geted").SetActive(false);
                tempStuff.aniRoot.FindChild("Geted1").SetActive(false);
                // Dictionary.Add throws on a repeated key, so the three thresholds of a band must
                // be distinct.
                targetCount.Add(UtilTools.IntParse(scores[i], 0), tempStuff);
            }
            stuffImg.gameObject.FindChild<Text>("Text").text = tempStuff.Num.ToString();
            stuffname.text = stuffInfo.Name;
        }
        // Syncs the slider and grants any reward reached right away with the new band.
        OnScoreChanged(Global.Score);
    }
    int GetRandomCount(GameScoreInfo info)
    {
        // Unity's integer Random.Range excludes its upper bound, so the count is base plus 0 to
        // MCountChange - 1, never below 1.
        int tempCount = info.MCountBase;
        tempCount += Random.Range(0, info.MCountChange);
        if(tempCount<1)
        {
            tempCount = 1;
        }
        return tempCount;
    }

    /// <summary>
    /// Closing unsubscribes from score changes, stores the level for the restart check in OnInit,
    /// saves the grid, marks the game as no longer new, and stops the "EmergeStuff" timer.
    /// </summary>
    protected override void OnClose(bool pushSelf)
    {
        if(!Player.instance.NoAD)
        {
            LORVOTEC.Instance.CloseBanner();
        }
        Global.scoreChange -= OnScoreChanged;
        PlayerPrefs.SetInt("gameLevel",LevelPanel.level);
        Grid.SaveAll();
        SaveAll();
        TimerManager.Destroy("EmergeStuff");
    }
    #endregion
    /// <summary>
    /// The main panel is created first and this panel fades out over one second with input off; it
    /// hides only after the fade completes.
    /// </summary>
    public void Back()
    {
        UIManager.CreatePanel<MainPanel>(true, true);
        GetComponent<GraphicRaycaster>().enabled = false;
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.DOFade(0, 1).OnComplete(()=> {
            HideSelf();
        });
    }

    #region Util
    //用于刷新背包材料图片
    public void SetStuffImg()
    {
        stuff = gameObject.FindChild("Stuff");
        for (int i = 0; i < 3; i++)
        {
            string str = "stuff" + (i + 1);
            Image stuffImg = stuff.FindChild(str).GetComponent<Image>();
            if (stuffSp[i] != null)
            {
                stuffImg.sprite = stuffSp[i];
            }
        }
    }

    /// <summary>
    /// Records the world positions of the three slots and the super material icon.
    /// </summary>
    public void GetStuffPosition()
    {
        stuff = gameObject.FindChild("Stuff");
        for (int i = 0; i < 3; i++)
        {
            string str = "stuff" + (i + 1);
            stuffTf[i] = stuff.FindChild(str).transform.position;
        }
        superStuffTf = superStuff.FindChild("icon").transform.position;
    }

    /// <summary>
    /// Returns the slot whose sprite matches by reference, or -1 when none matches.
    /// </summary>
    public int FindIndex(Sprite sp)
    {
        for (int i = 0; i < 3; i++)
        {
            if (stuffSp[i] == sp)
            {
                return i;
            }
        }
        return -1;
    }

    public void SaveAll()
    {
        PlayerPrefs.SetInt("newGame", 0);
    }

    public void ChangeStuffCount()
    {
    }
    #endregion

    public void Settlement()
    {
        UIManager.CreatePanel<SettlementPanel>(true);
    }

    /// <summary>
    /// Rebuilds the track as a first build, so the saved materials are reused, then refreshes slot
    /// positions and clears all collected counts.
    /// </summary>
    public void Reset()
    {
        ChangeStuffByScore(true);
        GetStuffPosition();
        for (int i = 0; i < 3; i++)
        {
            stuffCount[i] = 0;
        }
        superStuffCount = 0;
        ChangeStuffCount();
    }

    public void ChangeSuperStuffCount()
    {
        superStuff.GetComponentInChildren<Text>().text = superStuffCount.ToString();
    }
    /// <summary>
    /// Yes saves and leaves; No hides the plan and opens the settlement screen, ending the run.
    /// </summary>
    public void InitDialogPanel()
    {
        BindButton(dialog.FindChild<Button>("CloseBtn"), () => {
            dialog.SetActive(false);
            SoundManager.Play(SoundManager.SoundType.rotate);
        });
        BindButton(dialog.FindChild<Button>("YesBtn"), () => {
            LORVOTEC.Instance.AnalyzeEvent("back_save");
            global.Back();
            dialog.SetActive(false);
        });
        BindButton(dialog.FindChild<Button>("NoBtn"), () => {
            LORVOTEC.Instance.AnalyzeEvent("back_over");
            plan.SetActive(false);
            GamePanel.instance.Settlement();
            dialog.SetActive(false);
        });
    }
    public void ShowPlan()
    {
        plan.SetActive(true);
    }
    /// <summary>
    /// 收集满了弹tip
    /// </summary>
    public void ShowTips(string id,int num,int index)
    {
        // The tip always shows the cloth for StuffHelper.clothID, whatever material id is passed.
        ClothInfo info = TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(StuffHelper.clothID);
        BindAtlasSpriteFitSize(Tip.FindChild<UGUISprite>("Image"), AtlasManager.instance.GetAtlas((Gender)info.Gender, (ClothType)info.Type), info.IconPath);
        Tip.FindChild<Text>("Text (1)").text = info.Name;
        // A remaining count above zero shows how many are missing; zero or less marks that slot's
        // collection as finished.
        if (num > 0)
        {
            tipText.text = "还差" + num + "个" + TemplateManager.GetTemplateData<StuffInfoData>().GetTemplate(id).Name +"哦！";
        }
        else
        {
            tipText.text = TemplateManager.GetTemplateData<StuffInfoData>().GetTemplate(id).Name+"材料收集全了~";
            finishCollect[index] = true;
        }
        // Each tip is a clone of the hidden template, so several tips can be shown at once, each
        // removed by its own coroutine.
        GameObject ta = Instantiate(Tip);
        ta.transform.SetParent(Tips.transform);
        ta.transform.localPosition = Tip.transform.localPosition;
        ta.SetActive(true);
        StartCoroutine(HideTips(ta));
    }
    /// <summary>
    /// Keeps the tip for 2.5 seconds, hides its text, plays the close animation and destroys the
    /// clone half a second later.
    /// </summary>
    IEnumerator HideTips(GameObject tip)
    {
        yield return new WaitForSeconds(2.5f);
        tip.FindChild("Text").SetActive(false);
        tip.GetComponentInChildren<Animator>().Play("TipAniClose");
        yield return new WaitForSeconds(0.5f);
        GameObject.Destroy(tip);
    }

    /// <summary>
    /// One slot's reward: material ID, amount, and the UI root that is animated and marked once the
    /// reward is obtained.
    /// </summary>
    class TargetStuff
    {
        public int ID;
        public int Num;
        public GameObject aniRoot;
        public TargetStuff(int _ID, int _Num, GameObject _aniRoot)
        {
            ID = _ID;
            Num = _Num;
            this.aniRoot = _aniRoot;
        }
     }
}
