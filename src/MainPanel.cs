/*
 * Drives a main menu screen made of three horizontally scrolled sections: a middle home view, a
 * dressing view where a female and a male figure wear garments picked from per-slot lists, and a
 * crafting view that previews garments grouped by level and suit, shows their material and coin
 * costs, and starts or finishes crafting. OnInit finds the shared controls, then runs
 * OnInitMidPanel, OnInitCloth and OnInitShoppanel in that order, and subscribes to Player
 * callbacks that OnClose removes again. Player state (allClothes, items, wearing, doingClothes,
 * MaxLevel, coins) is the single source every refresh reads, and red points are recomputed from it
 * after each change. The flags tweening, btnTween and levelBtnTween block input while DOTween
 * flips and slides are running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class MainPanel : PanelLogic {

    /// <summary>
    /// Maps each cloth id to the list entry built for it in the dressing view; SelectClothType
    /// clears and refills it on every rebuild, and OnFeMaleClothChanged reads it to move the
    /// highlight onto the worn item.
    /// </summary>
    private Dictionary<int, GameObject> selectedObj = new Dictionary<int, GameObject>();

    private Transform maleSelectedPos;
    private Transform maleUnselectedPos;
    private Transform femaleSelectedPos;
    private Transform femaleUnselectedPos;
    private GameObject maleRoot;
    private GameObject maleBtnRoot;

    private GameObject noItem;

    /// <summary>
    /// Per-slot sprite layers on the dressing figures; the "1" dictionaries hold the second layer,
    /// which is shown only when a ClothInfo has an IconPath2.
    /// </summary>
    Dictionary<ClothType, UGUISprite> maleCloth;
    Dictionary<ClothType, UGUISprite> male1Cloth;
    Dictionary<ClothType, UGUISprite> femaleCloth;
    Dictionary<ClothType, UGUISprite> female1Cloth;

    Dictionary<ClothType, Button> maleClothBtn;
    Dictionary<ClothType, Button> femaleClothBtn;
    private GameObject femaleRoot;
    private GameObject femaleBtnRoot;

    private Transform btnsOpen;
    private Transform btnsClose;
    /// <summary>
    /// True while the gender switch slide runs; SelectClothType and both reset buttons ignore input
    /// until the slide's completion callback clears it.
    /// </summary>
    private bool tweening;
    private GameObject clothPrefab;
    private Gender selectedGender;
    private List<GameObject> clothPrefabs;
    private GameObject selectedCloth;
    private GameObject BG;
    private GameObject BGLeft;
    private GameObject BGRight;
    private Button resetFeamleBtn;
    private Button resetMaleBtn;
    private Transform selectedClothImage;
    /// <summary>
    /// Last opened category tab per gender; None means no tab is open yet, so SelectClothType has
    /// nothing to revert on its first call.
    /// </summary>
    private ClothType maleLast = ClothType.None;
    private ClothType femaleLast = ClothType.None;
    /// <summary>
    /// True during the first half of a category tab flip; SelectClothType returns early while it is
    /// set.
    /// </summary>
    private bool btnTween;

    private GameObject shopRedPoint;
    private Dictionary<int, GameObject> levelRedPoints;

    private Button s_maleBtn;
    private Button s_femaleBtn;

    private GameObject s_itemPrefab;
    private GameObject s_clothPrefab;

    Button box;

    private Gender s_selectedGender;
    private GameObject s_selectedCloth;
    private List<GameObject> s_clothes;
    private List<GameObject> s_items;
    private int selectedLevel = 1;
    private GameObject s_itemRoot;

    private GameObject[] levels;

    private Button frontLevel;
    private Button nextLevel;
    private Button creatBtn;

    private Button coinGotoBtn;

    private GameObject MaGoTo;

    private GameObject s_hasOwned;
    private Text s_unLockText;

    private GameObject selectedImage;
    private Animator lastSelectedAni;
    private Slider exp;
    private float collectedRatio;
    private Text percent;

    private GameObject[] items;

    /// <summary>
    /// Per-cloth red point result from the latest CheckAllClothRedPoint pass, keyed by cloth id.
    /// </summary>
    private Dictionary<int, bool> clothRedPointState;

    /// <summary>
    /// Cloth id to red point object of the entry currently listed in the crafting view;
    /// SetSelectedCloth clears it before rebuilding, so red point updates reach only live entries.
    /// </summary>
    private Dictionary<int, GameObject> activeClothRedPoint;

    private Dictionary<int, Button> levelTypeBtns;
    private Text lable1;
    private Text lable2;
    private Text doingTime;
    private Button getBtn;
    private Text clothName;
    private GameObject showTypeRoot;
    private Transform typeTitle;
    private Text specialItemNum;
    private Text coinCost;
    private Text coinCost1;
    private Button gotoLevelBtn;
    private Dictionary<ClothType, UGUISprite> s_femaleCloth;
    private Dictionary<ClothType, UGUISprite> s_female1Cloth;

    private GameObject costItemsRoot;

    private Button lBtn;
    private Button rBtn;

    private Text suitCount;
    private Text _levelText;
    private bool curItemEnough;
    /// <summary>
    /// Suits of the level shown in the crafting view; s_clothIndex indexes into it.
    /// </summary>
    private List<SuitInfo> selectedSuits;

    private bool s_tweening;
    /// <summary>
    /// Level tab open in the crafting view; -1 means none, so ShowSelectedClothes neither skips the
    /// call as a repeat nor reverts a tab.
    /// </summary>
    private int s_lastLevel;
    private bool levelBtnTween;
    private List<ClothInfo> s_underSelectedClothes;
    private int s_clothIndex;
    /// <summary>
    /// Cloth and list entry selected in the crafting view; GotoLevel, MaGotoShop,
    /// OnDoingClothCallback and SetCoin all act on these.
    /// </summary>
    private ClothInfo curInfo;
    private GameObject curClothRoot;

    private Dictionary<int, bool> redpointStatemale;
    private Dictionary<int, bool> redpointStatefemale;

    public MainPanel() : base("MainPanel") { }
    public const string PanelTag = "MainPanel";

    /// <summary>
    /// Builds the dressing view: finds its controls, binds buttons, fills the slot dictionaries,
    /// hooks the Player selection and clothing callbacks, opens the hair tab for both genders and
    /// dresses the female figure.
    /// </summary>
    protected void OnInitCloth(GameObject clothPanel) {
        // SoundOpen 0 is the music-on state: the SoundOff button handler sets 0 and plays the same
        // outBG track.
        if (Player.instance.SoundOpen == 0) {
            SoundManager.ChangeBGSound(SoundManager.BGType.outBG);
        }
        maleLast = ClothType.None;
        femaleLast = ClothType.None;
        selectedGender = Gender.FEMALE;
        clothPrefabs = new List<GameObject>();
        selectedClothImage = clothPanel.FindChild<Transform>("SelectedClothImage");
        resetFeamleBtn = clothPanel.FindChild<Button>("ResetFeamleBtn");
        resetMaleBtn = clothPanel.FindChild<Button>("ResetMaleBtn");

        BindButton("GotoShop", () => {
            SoundManager.Play(SoundManager.SoundType.rotate);
            // Scroll targets are 0 for the dressing view, 0.5 for the middle view and 1 for the
            // crafting view, matching the other buttons' use of SetTargetValue.
            SetTargetValue(1f);
        }, UIBase.ButtonAniType.shake);
        BindButton("GotoShop2", () => {
            SoundManager.Play(SoundManager.SoundType.rotate);
            SetTargetValue(1f);
        }, UIBase.ButtonAniType.shake);
        BindButton(resetFeamleBtn, () => {
            if (!tweening) {
                Player.instance.female.ResetCloth();
            }
        });
        BindButton("PhotoBtn1", () => {
            StartCoroutine(ScreenShot());
        }, UIBase.ButtonAniType.shake);
        BindButton("PhotoBtn2", () => {
            StartCoroutine(ScreenShot());
        }, UIBase.ButtonAniType.shake);
        BindButton("MarkingBtn1", () => {

            LORVOTEC.Instance.AnalyzeEvent("score");
            UIManager.CreatePanel<MarkingPanel>();
        }, UIBase.ButtonAniType.shake);
        BindButton("MarkingBtn2", () => {
            UIManager.CreatePanel<MarkingPanel>();
        }, UIBase.ButtonAniType.shake);
        BindButton(resetMaleBtn, () => {
            if (!tweening) {
                Player.instance.male.ResetCloth();
            }
        });
        BindButton(clothPanel.FindChild<Button>("ShopBackBtn"), () => {
            // Calls the scroll view directly, so unlike SetTargetValue it does not restart the
            // swipe tip timer.
            scrollView.SetTargetValue(.5f);
            SoundManager.Play(SoundManager.SoundType.rotate);
        });
        BindButton(clothPanel.FindChild<Button>("CoinAddBtn"), () => {
            SelectPanel(Panel.ShopPanel);
        });

        selectedCloth = clothPanel.FindChild("SelectedCloth");

        maleSelectedPos = clothPanel.FindChild<Transform>("MaleSelectedPos");
        maleUnselectedPos = clothPanel.FindChild<Transform>("MaleUnselectedPos");

        BG = clothPanel.FindChild("ClothPanelBG");
        BGLeft = clothPanel.FindChild("BGLeft");
        BGRight = clothPanel.FindChild("BGRight");

        femaleSelectedPos = clothPanel.FindChild<Transform>("FemaleSelectedPos");
        femaleUnselectedPos = clothPanel.FindChild<Transform>("FemaleUnselectedPos");
        btnsOpen = clothPanel.FindChild<Transform>("BtnsOpen");
        btnsClose = clothPanel.FindChild<Transform>("BtnsClose");
        noItem = clothPanel.FindChild("NoItem");
        clothPrefab = clothPanel.FindChild("ClothPrefab");

        maleCloth = new Dictionary<ClothType, UGUISprite>();
        male1Cloth = new Dictionary<ClothType, UGUISprite>();
        femaleCloth = new Dictionary<ClothType, UGUISprite>();
        female1Cloth = new Dictionary<ClothType, UGUISprite>();
        maleClothBtn = new Dictionary<ClothType, Button>();
        femaleClothBtn = new Dictionary<ClothType, Button>();

        maleRoot = clothPanel.FindChild("MaleRoot");
        femaleRoot = clothPanel.FindChild("FemaleRoot");
        maleBtnRoot = clothPanel.FindChild("MaleBtns");
        femaleBtnRoot = clothPanel.FindChild("FemaleBtns");

        BindButton(maleRoot.GetComponent<Button>(), () => {
            Player.instance.SelectActivePet(Gender.MALE);
        }, UIBase.ButtonAniType.none);
        BindButton(femaleRoot.GetComponent<Button>(), () => {
            Player.instance.SelectActivePet(Gender.FEMALE);
        }, UIBase.ButtonAniType.none);
        // The slot dictionaries must be filled before the callbacks below are hooked, because
        // OnFeMaleClothChanged indexes them by slot.
        BindCloth(maleCloth, maleRoot);
        BindCloth(femaleCloth, femaleRoot);
        BindCloth1(female1Cloth, femaleRoot);
        BindCloth1(male1Cloth, maleRoot);
        BindClothBtns(maleClothBtn, maleBtnRoot);
        BindClothBtns(femaleClothBtn, femaleBtnRoot);
        // Plain assignment, not +=, so these replace any handler already held by Player.
        Player.instance.onSelectedCallBack = OnSelectedChanged;
        Player.instance.male.onClothChanged = OnMaleClothChanged;
        Player.instance.female.onClothChanged = OnFeMaleClothChanged;
        BindMaleBtns();
        BindFemaleBtns();

        // The female call runs first and builds the list, since selectedGender is FEMALE; its
        // SetBtnOpenState sets btnTween, which would make the male call return, so btnTween is
        // cleared before it.
        SelectClothType(ClothType.Hair, Gender.FEMALE);
        btnTween = false;
        SelectClothType(ClothType.Hair, Gender.MALE);

        // The male call opened a tab flip too, so btnTween is cleared again to leave the view
        // ready for input.
        InitFemaleCloth();
        btnTween = false;
        levelBtnTween = false;
    }

    /// <summary>
    /// Applies every worn female item to the figure, then hides the figure and shows it again after
    /// a 0.1 second timer named "InitFemaleCloth".
    /// </summary>
    private void InitFemaleCloth() {
        foreach (var kv in Player.instance.female.wearing) {
            OnFeMaleClothChanged((ClothType)kv.Key, kv.Value);
        }

        femaleRoot.SetActive(false);
        TimerManager.AddDelayTimer("InitFemaleCloth", 0.1f, (args) => {
            femaleRoot.SetActive(true);
        });
    }

    private void InitMaleCloth() {
        foreach (var kv in Player.instance.male.wearing) {
            OnFeMaleClothChanged((ClothType)kv.Key, kv.Value);
        }

        maleRoot.SetActive(false);
        TimerManager.AddDelayTimer("InitMaleCloth", 0.1f, (args) => {
        });
    }

    /// <summary>
    /// Slides the background, the two figures and the two button columns to show the chosen gender.
    /// The button columns swap in two 0.25 second halves: the old column closes, and only in its
    /// completion does the new one open. Both figure buttons stay non-interactable and tweening
    /// stays true until the 0.5 second figure slide ends; then the last tab of the new gender is
    /// reopened with forcechange so its item list is rebuilt.
    /// </summary>
    private void OnSelectedChanged(Gender gender) {

        SoundManager.Play(SoundManager.SoundType.rotate);
        tweening = true;
        maleRoot.GetComponent<Button>().interactable = false;
        femaleRoot.GetComponent<Button>().interactable = false;
        if (gender == Gender.MALE) {     //--->Male
            selectedGender = Gender.MALE;
            BG.transform.DOMove(BGRight.transform.position, .5f).OnComplete(() => {
                // Snapping to the exact target after the tween leaves no drift if the target moved
                // during the slide.
                BG.transform.position = BGRight.transform.position;
            });
            femaleBtnRoot.transform.DOMove(btnsClose.transform.position, .25f).OnComplete(() => {
                maleBtnRoot.transform.DOMove(btnsOpen.transform.position, .25f);
            });
            maleRoot.transform.DOMove(maleSelectedPos.transform.position, .5f).OnComplete(() => {
                maleRoot.GetComponent<Button>().interactable = true;
                femaleRoot.GetComponent<Button>().interactable = true;
                maleRoot.transform.position = maleSelectedPos.transform.position;
                tweening = false;
                SelectClothType(maleLast, Gender.MALE, true);
            });
            femaleRoot.transform.DOMove(femaleUnselectedPos.transform.position, .5f).OnComplete(() => {
                femaleRoot.transform.position = femaleUnselectedPos.transform.position;
            });
        }
        else                                           //--->FeMale
        {
            selectedGender = Gender.FEMALE;
            BG.transform.DOMove(BGLeft.transform.position, .5f).OnComplete(() => {
                BG.transform.position = BGLeft.transform.position;
            });
            maleBtnRoot.transform.DOMove(btnsClose.transform.position, .25f).OnComplete(() => {
                femaleBtnRoot.transform.DOMove(btnsOpen.transform.position, .25f);
            });
            maleRoot.transform.DOMove(maleUnselectedPos.transform.position, .5f).OnComplete(() => {
                maleRoot.GetComponent<Button>().interactable = true;
                femaleRoot.GetComponent<Button>().interactable = true;
                maleRoot.transform.position = maleUnselectedPos.transform.position;
                tweening = false;

                SelectClothType(femaleLast, Gender.FEMALE, true);
            });
            femaleRoot.transform.DOMove(femaleSelectedPos.transform.position, .5f).OnComplete(() => {
                femaleRoot.transform.position = (femaleSelectedPos.transform.position);
            });
        }
    }

    private void OnMaleClothChanged(ClothType type, int id) {
    }

    /// <summary>
    /// Applies one slot of the dressing figure. An id of 0 empties the slot: both layers are hidden
    /// and the highlight goes back under the panel. Otherwise the highlight moves onto the matching
    /// list entry if that id is listed, and the layer takes its position, canvas sorting order and
    /// atlas sprite from the cloth template. The second layer is shown only when IconPath2 is set.
    /// </summary>
    private void OnFeMaleClothChanged(ClothType type, int id) {
        if (id == 0) {
            femaleCloth[type].gameObject.SetActive(false);
            female1Cloth[type].gameObject.SetActive(false);
            selectedClothImage.SetParent(transform);
            selectedClothImage.gameObject.SetActive(false);
        }
        else {
            GameObject obj = null;
            if (selectedObj.TryGetValue(id, out obj)) {
                selectedClothImage.AttachTo(obj.transform);
                selectedClothImage.SetAsFirstSibling();
                selectedClothImage.gameObject.SetActive(true);
            }
            femaleCloth[type].gameObject.SetActive(true);
            ClothInfo info = TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(id);
            if (info != null) {
                femaleCloth[type].GetComponent<RectTransform>().anchoredPosition3D = UtilTools.ParseVector3(info.Position);
                femaleCloth[type].GetComponent<Canvas>().sortingOrder = info.Sort1;
                BindAtlasSprite(femaleCloth[type], AtlasManager.instance.GetAtlas(Gender.FEMALE, type), info.IconPath, true);

                if (!string.IsNullOrEmpty(info.IconPath2)) {
                    female1Cloth[type].gameObject.SetActive(true);
                    female1Cloth[type].GetComponent<RectTransform>().anchoredPosition3D = UtilTools.ParseVector3(info.Position2);
                    female1Cloth[type].GetComponent<Canvas>().sortingOrder = info.Sort2;
                    BindAtlasSprite(female1Cloth[type], AtlasManager.instance.GetAtlas(Gender.FEMALE, type), info.IconPath2, true);
                }
                else {
                    female1Cloth[type].gameObject.SetActive(false);
                }

            }
            else {
                // A missing template for id 11101 also applies id 10002 to the hair slot before
                // the error is logged.
                if (id == 11101) {
                    OnFeMaleClothChanged(ClothType.Hair, 10002);
                }
                Debug.LogError("ID is Null:" + id);
            }
        }
    }

    /// <summary>
    /// Each foreach iteration gives the lambda its own btn, so every button opens its own category.
    /// </summary>
    private void BindMaleBtns() {
        foreach (var btn in maleClothBtn) {
            BindButton(btn.Value, () => {
                SelectClothType(btn.Key, Gender.MALE);
            }, UIBase.ButtonAniType.none);
        }
    }

    private void BindFemaleBtns() {
        foreach (var btn in femaleClothBtn) {
            BindButton(btn.Value, () => {
                SelectClothType(btn.Key, Gender.FEMALE);
            }, UIBase.ButtonAniType.none);
        }
    }

    /// <summary>
    /// Opens a category tab for a gender and, when that gender is the one on screen, rebuilds the
    /// item list under it. Calls made during either flip animation are dropped whole, leaving
    /// maleLast and femaleLast unchanged. forcechange rebuilds the list even when the tab is
    /// already open, which gender switches and newly obtained clothes need.
    /// </summary>
    private void SelectClothType(ClothType type, Gender gender, bool forcechange = false) {
        if (tweening) {
            return;
        }

        if (btnTween) {
            return;
        }

        // The sound plays before the same-tab test, so clicking the open tab still plays it.
        SoundManager.Play(SoundManager.SoundType.rotate);
        if (gender == Gender.MALE) {
            if (type == maleLast && !forcechange) {
                return;
            }
            // The previous tab is reverted only when one exists and differs from the new one.
            if (maleLast != ClothType.None && maleLast != type) {
                RevertBtnOpen(maleClothBtn[maleLast]);
            }
            SetBtnOpenState(maleClothBtn[type]);
            maleLast = type;
        }
        if (gender == Gender.FEMALE) {
            if (type == femaleLast && !forcechange) {
                return;
            }
            if (femaleLast != ClothType.None && femaleLast != type) {
                RevertBtnOpen(femaleClothBtn[femaleLast]);
            }
            SetBtnOpenState(femaleClothBtn[type]);
            femaleLast = type;
        }
        // For the gender not on screen only the tab visuals change; its list is built when that
        // gender is selected.
        if (gender == selectedGender) {
            // The highlight is moved under the panel before the entries are destroyed, because
            // Destroy also removes children and would take the highlight with it.
            selectedClothImage.SetParent(transform);
            selectedClothImage.gameObject.SetActive(false);
            foreach (var temp in clothPrefabs) {
                UnityEngine.Object.Destroy(temp);
            }
            selectedObj.Clear();
            clothPrefabs.Clear();
            // The suit tab lists every suit in SuitInfoData, whichever gender is shown; each title
            // carries the owned count, e.g. a five-piece suit with three owned reads "Name(3/5)".
            if (type == ClothType.Suit) {
                SuitInfo[] suits = TemplateManager.GetTemplateData<SuitInfoData>().data;
                // Pending flips from an earlier build are cleared so they don't fire for entries
                // that are about to be replaced.
                TimerManager.ClearTimerWithPrefix("WaitAni");
                for (int i = 0; i < suits.Length; i++) {
                    GameObject temp = GameObject.Instantiate(clothPrefab);
                    temp.SetActive(true);
                    temp.transform.AttachTo(selectedCloth.transform);
                    clothPrefabs.Add(temp);

                    Transform image = temp.FindChild<Transform>("Image");
                    image.eulerAngles = new Vector3(0, 90, 0);
                    // Entries start edge-on at 90 degrees and flip flat in 0.2 seconds, staggered
                    // by 0.05 seconds each: entry 0 starts at 0.2 seconds, entry 3 at 0.35. The
                    // null test catches entries destroyed before their timer fires.
                    TimerManager.AddDelayTimer("WaitAni" + i, 0.2f + .05f * (i), (args2) => {
                        if (image != null) {
                            image.DORotate(Vector3.zero, 0.2f);
                        }
                    });
                    BindImageFitSize(temp.FindChild<Image>("Image"), "ICON/" + suits[i].SuitIcon);
                    int ownCount = 0;
                    for (int j = 0; j < suits[i].clothes.Length; j++) {
                        if (Player.instance.allClothes.Contains(suits[i].clothes[j])) {
                            ownCount++;
                        }
                    }
                    temp.FindChild<Text>("ClothName").text = suits[i].SuitName + "(" + ownCount + "/" + suits[i].clothes.Length + ")";
                    // A for loop variable is shared by every iteration, so the index is copied for
                    // the click handler to capture.
                    var index = i;

                    BindButton(temp.GetComponent<Button>(), () => {
                        // ownCount is the count when the list was built, not at click time.
                        if (ownCount == 0) {
                            DialogPanel.ShowDialog("SelectDialog", "提示", "这个套装一件还没有呢，是否前往关卡收集更多材料兑换衣服？", () => {
                                StartGame();
                            });
                        }
                        else {
                            // Clicking a suit strips the active figure, then wears only the suit
                            // pieces the player owns.
                            Player.instance.activePet.ResetCloth();
                            for (int j = 0; j < suits[index].clothes.Length; j++) {
                                if (Player.instance.allClothes.Contains(suits[index].clothes[j])) {
                                    ClothInfo clothInfo = TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(suits[index].clothes[j]);
                                    SoundManager.Play(SoundManager.SoundType.rotate);

                                    Player.instance.activePet.ChangeCloth((ClothType)clothInfo.Type, clothInfo.ID);
                                }
                            }
                        }
                    }, UIBase.ButtonAniType.shake);
                }

                noItem.SetActive(false);
            }
            else {
                // A null result means the slot has no items, which shows the noItem placeholder
                // below.
                List<int> clothIds = Player.instance.activePet.GetClothByPart(type);
                if (clothIds != null) {

                    selectedCloth.GetComponent<RectTransform>().anchoredPosition = new Vector2(500, 0);
                    TimerManager.ClearTimerWithPrefix("WaitAni");
                    // i is incremented before use, so the first entry here waits 0.25 seconds, not
                    // 0.2 as in the suit branch.
                    int i = 0;
                    int id = 0;
                    // If the slot is not worn, id stays 0.
                    Player.instance.activePet.wearing.TryGetValue((int)type, out id);
                    foreach (int clothID in clothIds) {
                        i++;
                        GameObject temp = GameObject.Instantiate(clothPrefab);
                        temp.SetActive(true);
                        temp.transform.AttachTo(selectedCloth.transform);
                        clothPrefabs.Add(temp);
                        Transform image = temp.FindChild<Transform>("Image");
                        image.eulerAngles = new Vector3(0, 90, 0);
                        // Dictionary.Add throws on a repeated key, so the ids returned for one
                        // slot must be unique.
                        selectedObj.Add(clothID, temp);
                        if (id == clothID) {
                            selectedClothImage.AttachTo(temp.transform);
                            selectedClothImage.SetAsFirstSibling();
                            selectedClothImage.gameObject.SetActive(true);
                        }
                        TimerManager.AddDelayTimer("WaitAni" + i, 0.2f + .05f * (i), (args2) => {
                            if (image != null) {
                                image.DORotate(Vector3.zero, 0.2f);
                            }
                        });
                        ClothInfo data = TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(clothID);
                        temp.FindChild<Text>("ClothName").text = data.Name;
                        // An empty Icon means the picture comes from the gender and slot atlas via
                        // IconPath; otherwise it is loaded from the ICON folder.
                        if (string.IsNullOrEmpty(data.Icon))
                            BindAtlasSpriteFitSize(temp.FindChild<UGUISprite>("Image"), AtlasManager.instance.GetAtlas(gender, type), data.IconPath);
                        else BindImageFitSize(temp.FindChild<Image>("Image"), "ICON/" + data.Icon);

                        BindButton(temp.GetComponent<Button>(), () => {
                            SoundManager.Play(SoundManager.SoundType.rotate);
                            Player.instance.activePet.ChangeCloth(type, data.ID);
                        }, UIBase.ButtonAniType.shake);
                    }
                }
                noItem.SetActive(clothIds == null);
            }
        }
    }

    /// <summary>
    /// Flips a tab to its selected look: it turns edge-on in 0.1 seconds, swaps the Selected and
    /// UnSelected children and starts the Image animator at the midpoint, then turns back. btnTween
    /// covers only the first half, and the tab stays non-interactable until RevertBtnOpen.
    /// </summary>
    private void SetBtnOpenState(Button btn) {
        if (btn == null) {
            return;
        }
        btn.interactable = false;
        btnTween = true;
        btn.transform.DORotate(new Vector3(0, 90, 0), 0.1f).OnComplete(() => {
            btn.gameObject.FindChild("UnSelected").SetActive(false);
            btn.gameObject.FindChild("Selected").SetActive(true);
            btn.gameObject.FindChild<Animator>("Image").enabled = true;
            btn.transform.DORotate(new Vector3(0, 0, 0), 0.1f);
            btnTween = false;
        });
    }

    /// <summary>
    /// Returns a tab to its resting look. DOKill stops any flip still in progress, and the image is
    /// reset to (40, 0) with no rotation because its animator may have left it moved or turned.
    /// </summary>
    private void RevertBtnOpen(Button btn) {
        if (btn == null) {
            return;
        }

        btn.transform.DOKill();
        RectTransform image = btn.gameObject.FindChild<RectTransform>("Image");
        image.GetComponent<Animator>().enabled = false;
        image.anchoredPosition = new Vector2(40, 0);
        image.transform.eulerAngles = Vector3.zero;
        btn.interactable = true;
        btn.gameObject.FindChild("UnSelected").SetActive(true);
        btn.gameObject.FindChild("Selected").SetActive(false);
        btn.transform.eulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Binds the eight garment slots by child name; there is no Suit entry, so these dictionaries
    /// cannot be indexed with ClothType.Suit.
    /// </summary>
    private void BindCloth(Dictionary<ClothType, UGUISprite> cloth, GameObject root) {
        cloth[ClothType.Hair] = root.FindChild<UGUISprite>("Hair");
        cloth[ClothType.Dress] = root.FindChild<UGUISprite>("Dress");
        cloth[ClothType.Coat] = root.FindChild<UGUISprite>("Coat");
        cloth[ClothType.Shirt] = root.FindChild<UGUISprite>("Shirt");
        cloth[ClothType.Trousers] = root.FindChild<UGUISprite>("Trousers");
        cloth[ClothType.Socks] = root.FindChild<UGUISprite>("Socks");
        cloth[ClothType.Shose] = root.FindChild<UGUISprite>("Shose");
        cloth[ClothType.Ornament] = root.FindChild<UGUISprite>("Ornament");
    }
    private void BindCloth1(Dictionary<ClothType, UGUISprite> cloth, GameObject root) {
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
    /// Binds all nine tabs, Suit included, so every tab key used by SelectClothType has a button.
    /// </summary>
    private void BindClothBtns(Dictionary<ClothType, Button> btns, GameObject root) {
        btns[ClothType.Suit] = root.FindChild<Button>("Suit");
        btns[ClothType.Hair] = root.FindChild<Button>("Hair");
        btns[ClothType.Dress] = root.FindChild<Button>("Dress");
        btns[ClothType.Coat] = root.FindChild<Button>("Coat");
        btns[ClothType.Shirt] = root.FindChild<Button>("Shirt");
        btns[ClothType.Trousers] = root.FindChild<Button>("Trousers");
        btns[ClothType.Socks] = root.FindChild<Button>("Socks");
        btns[ClothType.Shose] = root.FindChild<Button>("Shose");
        btns[ClothType.Ornament] = root.FindChild<Button>("Ornament");
    }

    protected void CloseCloth() {
    }

    /// <summary>
    /// Builds the crafting view: finds its controls, binds the level tabs, arrows and action
    /// buttons, shows level 1 with its first suit, fills the material counts, and subscribes to the
    /// craft timer callback.
    /// </summary>
    protected void OnInitShoppanel(GameObject shoppanel) {
        _levelText = shoppanel.FindChild<Text>("_LevelText");
        lBtn = shoppanel.FindChild<Button>("LBtn");
        rBtn = shoppanel.FindChild<Button>("RBtn");

        suitCount = shoppanel.FindChild<Text>("SuitCount");

        costItemsRoot = shoppanel.FindChild("CostItemsRoot");

        s_femaleCloth = new Dictionary<ClothType, UGUISprite>();
        s_female1Cloth = new Dictionary<ClothType, UGUISprite>();
        curItemEnough = false;
        gotoLevelBtn = shoppanel.FindChild<Button>("GotoLevelBtn");
        typeTitle = shoppanel.FindChild<Transform>("TypeTitle");
        coinCost = shoppanel.FindChild<Text>("CoinCost");
        coinCost1 = shoppanel.FindChild<Text>("CoinCost1");
        MaGoTo = gameObject.FindChild("MaGoTo");

        // -1 lets the first ShowSelectedClothes call pass its repeat test without reverting any
        // tab.
        s_lastLevel = -1;
        s_tweening = false;

        selectedLevel = 1;
        // Six material slots, filled from the children Item1 to Item6 further down.
        items = new GameObject[6];
        clothRedPointState = new Dictionary<int, bool>();
        activeClothRedPoint = new Dictionary<int, GameObject>();
        levelTypeBtns = new Dictionary<int, Button>();

        showTypeRoot = gameObject.FindChild("ShowTypeRoot");
        clothName = gameObject.FindChild<Text>("ClothName2");
        lable1 = gameObject.FindChild<Text>("Lable1");
        lable2 = gameObject.FindChild<Text>("Lable2");
        doingTime = gameObject.FindChild<Text>("DoingTime");

        box = gameObject.FindChild<Button>("Box");
        shopRedPoint = gameObject.FindChild("ShopRedPoint");
        getBtn = gameObject.FindChild<Button>("GetBtn");
        levelRedPoints = new Dictionary<int, GameObject>();

        specialItemNum = gameObject.FindChild<Text>("SpecialItemNum");
        s_unLockText = gameObject.FindChild<Text>("UnLockText");

        redpointStatemale = new Dictionary<int, bool>();
        redpointStatefemale = new Dictionary<int, bool>();
        s_clothes = new List<GameObject>();
        s_items = new List<GameObject>();

        // Level tabs are keyed 1 to 5; each tab's RedPoint child is stored under the same key for
        // CheckAllClothRedPoint.
        BindLevelBtns(levelTypeBtns, shoppanel.FindChild("LevelBtns"));
        foreach (var kv in levelTypeBtns) {
            if (kv.Value != null) {
                levelRedPoints[kv.Key] = kv.Value.gameObject.FindChild("RedPoint");
            }
        }

        foreach (var data in levelTypeBtns) {
            if (data.Value != null) {
                BindButton(data.Value, () => {
                    ShowSelectedClothes(data.Key);
                }, UIBase.ButtonAniType.none);
            }
        }

        s_hasOwned = shoppanel.FindChild("hasOwned");

        creatBtn = shoppanel.FindChild<Button>("CreatBtn");

        coinGotoBtn = shoppanel.FindChild<Button>("CoinGotoBtn");

        selectedImage = shoppanel.FindChild("SelectedImage");
        exp = shoppanel.FindChild<Slider>("Slider");
        percent = shoppanel.FindChild<Text>("LevelProgress");

        s_selectedGender = Gender.FEMALE;

        s_maleBtn = shoppanel.FindChild<Button>("Malebtn");
        s_femaleBtn = shoppanel.FindChild<Button>("Femalebtn");

        s_itemRoot = shoppanel.FindChild("CostItems");
        s_itemPrefab = shoppanel.FindChild("ItemPrefab");
        s_clothPrefab = shoppanel.FindChild("ClothPrefab");

        BindButton(shoppanel.FindChild<Button>("ShopBackBtn"), () => {
            SoundManager.Play(SoundManager.SoundType.rotate);
            SetTargetValue(.5f);
        }, UIBase.ButtonAniType.none);

        BindButton(shoppanel.FindChild<Button>("GotoClothPanel"), () => {
            SoundManager.Play(SoundManager.SoundType.rotate);
            // Opens the dressing view on the female tab matching the selected cloth's slot, so
            // curInfo must already be set.
            SelectClothType((ClothType)curInfo.Type, Gender.FEMALE, true);
            SetTargetValue(0f);
        }, UIBase.ButtonAniType.none);
        BindButton(shoppanel.FindChild<Button>("CoinAddBtn"), () => {
            SelectPanel(Panel.ShopPanel);
        });
        (coinGotoBtn.transform as RectTransform).DOShakeScale(2, .08f, 4).SetLoops(-1);
        (gotoLevelBtn.transform as RectTransform).DOShakeScale(2, .08f, 4).SetLoops(-1);
        (creatBtn.transform as RectTransform).DOShakeScale(2, .08f, 4).SetLoops(-1);
        // The three action buttons above shake in an endless loop, since SetLoops(-1) repeats
        // forever.
        frontLevel = shoppanel.FindChild<Button>("FrontLevel");
        nextLevel = shoppanel.FindChild<Button>("NextLevel");

        s_selectedCloth = shoppanel.FindChild("SelectedCloth");

        levels = new GameObject[5];

        for (int i = 1; i <= 6; i++) {
            items[i - 1] = gameObject.FindChild("Item" + i);
        }

        for (int i = 0; i < levels.Length; i++) {
            levels[i] = shoppanel.FindChild("Level" + (i + 1));
        }

        BindButton(s_maleBtn, ChangeSelected, UIBase.ButtonAniType.none);
        BindButton(s_femaleBtn, ChangeSelected, UIBase.ButtonAniType.none);

        BindCloth(s_femaleCloth, shoppanel.FindChild("FemaleRoot"));
        // shopPanel is the same object as the shoppanel argument, since OnInit assigns it before
        // calling this method.
        BindCloth1(s_female1Cloth, shopPanel.FindChild("FemaleRoot"));

        BindButton(box, CheckBox);

        // This first red point pass runs before any list entry exists, so it sets only the level
        // tab and shop red points; RefreshStuffs repeats it once the level 1 entries are built.
        CheckClothByGender();
        SelectedLevel(Player.instance.MaxLevel);
        BindButton("CoinGotoBtn", GotoLevel, UIBase.ButtonAniType.none, false);
        BindButton("GotoLevelBtn", MaGotoLevel, UIBase.ButtonAniType.none, false);
        BindButton("GotoShopBtn", MaGotoShop, UIBase.ButtonAniType.none, false);
        ShowSelectedClothes(1, false);
        RefreshStuffs(true);

        BindButton("Item1", MsgBox);
        BindButton("Item2", MsgBox);
        BindButton("Item3", MsgBox);
        BindButton("Item4", MsgBox);
        BindButton("Item5", MsgBox);
        BindButton("Item6", MsgBox);
        BindButton("SpecialItem", MsgBox);

        // Removed again in OnClose.
        Player.instance._timeCallBack += OnDoingClothCallback;

        BindButton(lBtn, () => {
            SetPreCloths();
        });

        BindButton(rBtn, () => {
            SetNextCloths();
        });

        BindButton("CloseCostItemsRoot", () => {
            costItemsRoot.SetActive(false);
        });
    }

    /// <summary>
    /// Applies one slot of the crafting view's preview figure. Hair with id 0 becomes id 10002, so
    /// the hair slot is always shown. UIImage.isEnabled is set from ownership, so owned and unowned
    /// pieces of a previewed suit look different, and id 10002 is always enabled. Missing templates
    /// are handled as in OnFeMaleClothChanged.
    /// </summary>
    private void OnShopFeMaleClothChanged(ClothType type, int id) {
        if (type == ClothType.Hair && id == 0) {
            id = 10002;
        }
        if (id == 0) {
            s_femaleCloth[type].gameObject.SetActive(false);
            s_female1Cloth[type].gameObject.SetActive(false);
            selectedClothImage.SetParent(this.transform);
            selectedClothImage.gameObject.SetActive(false);
        }
        else {
            s_femaleCloth[type].gameObject.SetActive(true);
            ClothInfo info = TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(id);
            if (info != null) {
                s_femaleCloth[type].GetComponent<RectTransform>().anchoredPosition3D = UtilTools.ParseVector3(info.Position);
                s_femaleCloth[type].GetComponent<Canvas>().sortingOrder = info.Sort1;

                BindAtlasSprite(s_femaleCloth[type], AtlasManager.instance.GetAtlas(Gender.FEMALE, type), info.IconPath, true);
                if (id == 10002) {
                    s_femaleCloth[type].GetComponent<UIImage>().isEnabled = true;
                }
                else {
                    s_femaleCloth[type].GetComponent<UIImage>().isEnabled = Player.instance.allClothes.Contains(id);
                }

                if (!string.IsNullOrEmpty(info.IconPath2)) {
                    s_female1Cloth[type].gameObject.SetActive(true);
                    s_female1Cloth[type].GetComponent<UIImage>().isEnabled = Player.instance.allClothes.Contains(id);
                    s_female1Cloth[type].GetComponent<RectTransform>().anchoredPosition3D = UtilTools.ParseVector3(info.Position2);
                    s_female1Cloth[type].GetComponent<Canvas>().sortingOrder = info.Sort2;
                    BindAtlasSprite(s_female1Cloth[type], AtlasManager.instance.GetAtlas(Gender.FEMALE, type), info.IconPath2, true);
                }
                else {
                    s_female1Cloth[type].gameObject.SetActive(false);
                }


            }
            else {
                if (id == 11101) {
                    OnShopFeMaleClothChanged(ClothType.Hair, 10002);
                }
                Debug.LogError("ID is Null:" + id);
            }
        }
    }

    /// <summary>
    /// Keys 1 to 5 are the only level keys; ShowSelectedClothes indexes this dictionary with the
    /// level number.
    /// </summary>
    private void BindLevelBtns(Dictionary<int, Button> btns, GameObject root) {
        btns[1] = root.FindChild<Button>("Level1");
        btns[2] = root.FindChild<Button>("Level2");
        btns[3] = root.FindChild<Button>("Level3");
        btns[4] = root.FindChild<Button>("Level4");
        btns[5] = root.FindChild<Button>("Level5");

    }

    /// <summary>
    /// Every scroll made through this method restarts the swipe tip timer.
    /// </summary>
    private void SetTargetValue(float targetValue) {
        scrollView.SetTargetValue(targetValue);
        StartCheckTip();
    }

    private void MsgBox() {
        DialogPanel.ShowDialog("NoticeDialog", "提示", "六角纽扣消除游戏内会随机产出服装兑换材料！");
    }

    /// <summary>
    /// Player calls this with the time left on a cloth being crafted. For the selected cloth it
    /// hides the cost row and shows the countdown while time is positive; at zero or below it
    /// claims the cloth if not yet owned, then refreshes the view and the dressing list. For
    /// another cloth that has finished, it claims it, shows the award and marks its list entry, if
    /// listed, as owned. Red points are recomputed either way.
    /// </summary>
    private void OnDoingClothCallback(int clothID, long time) {
        if (curInfo.ID == clothID) {
            s_itemRoot.SetActive(false);
            if (time > 0) {
                doingTime.gameObject.SetActive(true);
                doingTime.text = UtilTools.TimeFormatWithoutHour((int)time) + "\n制作中……";
            }
            else if (!Player.instance.allClothes.Contains(curInfo.ID)) {
                Player.instance.GetCloth(curInfo, () => {
                    curClothRoot.FindChild("Owned").SetActive(true);
                    curClothRoot.FindChild("Cost").SetActive(false);

                    UIManager.CreatePanel<AwardPanel>(true, curInfo);

                    doingTime.gameObject.SetActive(false);
                    s_hasOwned.gameObject.SetActive(true);
                    curClothRoot.FindChild("HasOwnd").SetActive(false);
                    SelectCloth(curInfo, curClothRoot, false);
                    SetSlider(selectedLevel);
                    CheckClothByGender();
                    SelectClothType((ClothType)curInfo.Type, Gender.FEMALE, true);
                    SetAllCloth();
                });
            }
        }
        else {
            if (time <= 0) {
                ClothInfo info = TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(clothID);
                GameObject curClothRoot = null;
                // The stored object is the entry's red point, so its parent is the entry whose
                // Owned, Cost and HasOwnd children are switched; this local shadows the
                // curClothRoot field.
                activeClothRedPoint.TryGetValue(clothID, out curClothRoot);
                if (!Player.instance.allClothes.Contains(info.ID)) {
                    Player.instance.GetCloth(info, () => {
                        UIManager.CreatePanel<AwardPanel>(true, info);
                        SetSlider(selectedLevel);

                        if (curClothRoot != null) {
                            curClothRoot.transform.parent.gameObject.FindChild("Owned").SetActive(true);
                            curClothRoot.transform.parent.gameObject.FindChild("Cost").SetActive(false);
                            curClothRoot.transform.parent.gameObject.FindChild("HasOwnd").SetActive(false);
                        }
                    });
                }
            }
        }
        CheckClothByGender();
    }

    /// <summary>
    /// The test is a plain substring match on the NeedItems string; a match offers to start a game,
    /// otherwise the material shop opens for the selected cloth.
    /// </summary>
    private void MaGotoShop() {
        if (curInfo.NeedItems.Contains("100")) {
            DialogPanel.ShowDialog("SelectDialog", "提示", "饰品所需要的特殊材料只能从关卡中获取哦！是否前往关卡？前往关卡会丢失当前进度。", () => {
                StartGame();
            });
        }
        else {
            UIManager.CreatePanel<MaterialShopPanel>(true, curInfo);
        }
    }

    private void MaGotoLevel() {
        _goTo();
    }
    /// <summary>
    /// Both branches start a game; only the second logs the "entrance_game" analytics event.
    /// </summary>
    void _goTo()
    {
        if (curInfo.NeedItems.Contains("100"))
        {
            StartGame();
        }
        else
        {
            LORVOTEC.Instance.AnalyzeEvent("entrance_game");
            StartGame();   
        }
    }

    /// <summary>
    /// The recharge prompt shows only when the materials are enough and coins are short. Otherwise
    /// a cost string containing "100" offers to start a game, and any other cost opens the
    /// ShopDialog for the selected cloth.
    /// </summary>
    private void GotoLevel() {


        if (curItemEnough &&  Player.instance.GetCoinInt() < curInfo.Price)
        {
            DialogPanel.ShowDialog("CoinShopDialog", "提示", "金币不够是否充值？");
            return;
        }

        

        if (curInfo.NeedItems.Contains("100")) {
            DialogPanel.ShowDialog("SelectDialog", "提示", "饰品所需要的特殊材料只能从关卡中获取哦！是否前往关卡？", () => {
                StartGame();
            });
        }
        else
        {
            UIManager.CreatePanel<DialogPanel>(true, "ShopDialog", curInfo);
        }
    }

    private void SelectedLevel(int level) {

    }

    /// <summary>
    /// Material ids are built as "10" + i, giving "101" to "106" for slots 1 to 6. Icon paths drop
    /// everything from the first dot, e.g. "a.png" becomes "a". A missing item shows 0. The count
    /// of item "100" goes to SpecialItemNum. Red points and the selected cloth's cost panel are
    /// then refreshed against the new counts.
    /// </summary>
    private void RefreshStuffs(bool refreshimage)
    {
        for (int i = 1; i <= 6; i++)
        {
            string id = "10" + i;
            StuffInfo info = TemplateManager.GetTemplateData<StuffInfoData>().GetTemplate(id);
            if (refreshimage)
            {
                BindImage(items[i - 1].FindChild<Image>("ItemImage"), "Image/Stuff/" + info.IconPath.Split('.')[0]);
            }
            int num = 0;
            Player.instance.items.TryGetValue(id, out num);
            items[i - 1].FindChild<Text>("Num").text = num.ToString();
        }

        int specialItem = 0;
        Player.instance.items.TryGetValue("100", out specialItem);
        specialItemNum.text = specialItem + "";

        CheckClothByGender();
        SelectCloth(curInfo, curClothRoot);
    }

    /// <summary>
    /// Toggles the crafting view's gender and shows only the button for the gender now selected.
    /// </summary>
    private void ChangeSelected() {
        if (s_selectedGender == Gender.FEMALE) {
            s_selectedGender = Gender.MALE;
        }
        else {
            s_selectedGender = Gender.FEMALE;
        }
        s_maleBtn.gameObject.SetActive(s_selectedGender == Gender.MALE);
        s_femaleBtn.gameObject.SetActive(s_selectedGender == Gender.FEMALE);

        ShowSelectedClothes(s_lastLevel, false);
        refeshLRBtnState();
    }

    /// <summary>
    /// Reads female suits only; a level with no entry returns null.
    /// </summary>
    private List<SuitInfo> GetSelectedSuit(int level) {
        if (TemplateManager.GetTemplateData<SuitInfoData>().femaleSuit.ContainsKey(level))
            return TemplateManager.GetTemplateData<SuitInfoData>().femaleSuit[level];
        return null;
    }

    /// <summary>
    /// An index outside selectedSuits returns null, which SetSelectedCloth treats as nothing to
    /// show; otherwise it returns a fresh list, so sorting it later leaves the suit template order
    /// unchanged.
    /// </summary>
    private List<ClothInfo> GetSelected(int suitIndex) {
        if (suitIndex < 0 || suitIndex >= selectedSuits.Count) {
            return null;
        }
        List<ClothInfo> res = new List<ClothInfo>();
        for (int i = 0; i < selectedSuits[suitIndex].clothes.Length; i++) {
            res.Add(TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(selectedSuits[suitIndex].clothes[i]));
        }
        return res;
    }

    private List<ClothInfo> GetSelectedByLevel(int level) {
        return TemplateManager.GetTemplateData<ClothInfoData>().femaleCloth[level];
    }

    /// <summary>
    /// Orders unlocked clothes (Level up to MaxLevel) before locked ones, then by Level, then by
    /// ID. With MaxLevel 2, (L3, id 5), (L1, id 9) and (L1, id 4) sort to (L1, 4), (L1, 9), (L3,
    /// 5).
    /// </summary>
    private int Sort(ClothInfo info1, ClothInfo info2){
        int w1 = GetWeight(info1);
        int w2 = GetWeight(info2);

        if (w1 < w2){
            return -1;
        }
        if (w1 > w2){
            return 1;
        }
        if (info1.Level < info2.Level){
            return -1;
        }
        else if (info1.Level > info2.Level){
            return 1;
        }else if (info1.ID < info2.ID){
            return -1;
        }
        else if (info1.ID > info2.ID){
            return 1;
        }
        return 0;
    }

    private int GetWeight(ClothInfo info){
        if (info.Level <= Player.instance.MaxLevel){
            return 1;
        }
        else {
            return 2;
        }
    }

    /// <summary>
    /// Same flip as SetBtnOpenState for level tabs, without an animator; levelBtnTween guards the
    /// first 0.1 second half.
    /// </summary>
    private void SetLevelBtnOpenState(Button btn) {
        if (btn == null) {
            return;
        }
        btn.interactable = false;
        levelBtnTween = true;
        btn.transform.DORotate(new Vector3(0, 90, 0), 0.1f).OnComplete(() => {
            btn.gameObject.FindChild("UnSelected").SetActive(false);
            btn.gameObject.FindChild("Selected").SetActive(true);
            btn.transform.DORotate(new Vector3(0, 0, 0), 0.1f);
            levelBtnTween = false;
        });
    }

    private void RevertLevelBtnOpen(Button btn) {
        if (btn == null) {
            return;
        }
        btn.transform.DOKill();
        btn.interactable = true;
        btn.gameObject.FindChild("UnSelected").SetActive(true);
        btn.gameObject.FindChild("Selected").SetActive(false);
        btn.transform.eulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Opens a level tab in the crafting view: sets the collection label, swaps the tab visuals,
    /// loads the level's suits, animates the progress bar and selects the first suit, or the last
    /// when last is true. Only levels 1 to 5 have tabs; the arrows hidden by SetSelectedCloth at
    /// level 1, first suit and level 5, last suit keep the paging methods from asking for 0 or 6.
    /// </summary>
    private void ShowSelectedClothes(int level, bool last = false) {
        if (levelBtnTween) {
            return;
        }
        // Repeating the open level does nothing, which is why callers reset s_lastLevel to -1 to
        // force a rebuild.
        if (s_lastLevel == level) {
            return;
        }
        switch (level)
        {
            case 1:
                _levelText.text = "学徒收集度";
                break;
            case 2:
                _levelText.text = "助理收集度";
                break;
            case 3:
                _levelText.text = "初级收集度";
                break;
            case 4:
                _levelText.text = "中级收集度";
                break;
            case 5:
                _levelText.text = "高级收集度" ;
                break;
            default:
                break;
        }

        if (s_lastLevel != -1) {
            RevertLevelBtnOpen(levelTypeBtns[s_lastLevel]);
        }
        SetLevelBtnOpenState(levelTypeBtns[level]);

        SoundManager.Play(SoundManager.SoundType.rotate);

        selectedSuits = GetSelectedSuit(level);


        SetSlider(level);
        s_lastLevel = level;
        costItemsRoot.SetActive(false);
        if (last) {
            SetSelectedCloth(selectedSuits.Count - 1);
        }
        else {
            SetSelectedCloth(0);
        }
    }

    /// <summary>
    /// Redraws the preview figure for the selected suit: every slot value from 0 to Ornament is
    /// emptied first, then each suit piece is applied, so pieces of the previous suit don't linger.
    /// The owned count goes to suitCount, e.g. two of four owned reads "套装拥有2/4".
    /// </summary>
    private void SetAllCloth() {
        for (int i = 0; i <= (int)ClothType.Ornament; i++) {
            OnShopFeMaleClothChanged((ClothType)i, 0);
        }
        int ownedCount = 0;
        foreach (ClothInfo info in s_underSelectedClothes) {
            if (Player.instance.allClothes.Contains(info.ID)) {
                ++ownedCount;
            }
            OnShopFeMaleClothChanged((ClothType)info.Type, info.ID);
        }
        suitCount.text = "套装拥有" + ownedCount + "/" + s_underSelectedClothes.Count;
    }

    /// <summary>
    /// Paging past the first suit of a level moves to the previous level and opens its last suit,
    /// e.g. suit 0 of level 3 goes to level 2's last suit.
    /// </summary>
    private void SetPreCloths() {
        if (levelBtnTween) {
            return;
        }
        costItemsRoot.SetActive(false);
        if (s_clothIndex == 0) {
            ShowSelectedClothes(s_lastLevel - 1, true);
        }
        else {
            SetSelectedCloth(s_clothIndex - 1);
        }
    }

    /// <summary>
    /// Paging past the last suit opens the next level at its first suit.
    /// </summary>
    private void SetNextCloths() {
        if (levelBtnTween) {
            return;
        }
        costItemsRoot.SetActive(false);
        if (s_clothIndex == selectedSuits.Count - 1) {
            ShowSelectedClothes(s_lastLevel + 1);
        }
        else {
            SetSelectedCloth(s_clothIndex + 1);
        }
    }

    /// <summary>
    /// Rebuilds the crafting list for one suit of the current level. The highlight is detached and
    /// old entries destroyed, then the suit's clothes are loaded, the preview figure redrawn, the
    /// arrows set and the entries built in Sort order. Each entry shows its owned, locked,
    /// free-to-claim and coin cost state. The first sorted cloth is then selected, or nothing when
    /// the index has no suit.
    /// </summary>
    private void SetSelectedCloth(int _index) {
        s_clothIndex = _index;
        // The highlight is moved out first so destroying the old entries does not destroy it.
        selectedImage.transform.SetParent(this.transform);
        selectedImage.SetActive(false);
        activeClothRedPoint.Clear();

        foreach (GameObject temp in s_clothes) {
            UnityEngine.Object.Destroy(temp);
        }
        s_clothes.Clear();

        s_underSelectedClothes = GetSelected(_index);
        GameObject firstCloth = null;
        if (s_underSelectedClothes != null) {
            SetAllCloth();
            if (s_clothIndex == 0 && s_lastLevel == 1) {
                lBtn.gameObject.SetActive(false);
            }
            else {
                lBtn.gameObject.SetActive(true);
            }
            if (s_clothIndex == selectedSuits.Count - 1 && s_lastLevel == 5) {
                rBtn.gameObject.SetActive(false);
            }
            else {
                rBtn.gameObject.SetActive(true);
            }

            s_underSelectedClothes.Sort(Sort);
            s_selectedCloth.GetComponent<RectTransform>().anchoredPosition = new Vector2(500, 0);
            TimerManager.ClearTimerWithPrefix("WaitAniS");
            int i = 0;
            foreach (ClothInfo data in s_underSelectedClothes) {
                i++;
                GameObject temp = GameObject.Instantiate(s_clothPrefab);
                temp.FindChild<Text>("Name").text = data.Name;
                if (firstCloth == null) {
                    firstCloth = temp;
                }
                temp.SetActive(true);
                temp.transform.AttachTo(s_selectedCloth.transform);
                s_clothes.Add(temp);

                Transform image = temp.FindChild<Transform>("Image");
                image.eulerAngles = new Vector3(0, 90, 0);
                // Uses the "WaitAniS" prefix with the same staggered edge-on flip as the dressing
                // list: entry 1 starts at 0.25 seconds, entry 2 at 0.3.
                TimerManager.AddDelayTimer("WaitAniS" + i, 0.2f + .05f * (i), (args2) => {
                    if (image != null) {
                        image.DORotate(Vector3.zero, 0.2f);
                    }
                });
                // Add throws on a repeated key, so a suit must not list the same cloth twice.
                activeClothRedPoint.Add(data.ID, temp.FindChild("ClothRedPoint"));
                if (string.IsNullOrEmpty(data.Icon))
                    BindAtlasSpriteFitSize(temp.FindChild<UGUISprite>("Image"), AtlasManager.instance.GetAtlas(s_selectedGender, (ClothType)data.Type), data.IconPath);
                else BindImageFitSize(temp.FindChild<Image>("Image"), "ICON/" + data.Icon);
                temp.FindChild("Owned").SetActive(Player.instance.allClothes.Contains(data.ID));

                LevelInfo levelInfo = TemplateManager.GetTemplateData<LevelInfoData>().GetTemplate(data.Level);
                temp.FindChild<Text>("UNLockLevel").text = levelInfo.Name;
                temp.FindChild("Locked").SetActive(Player.instance.MaxLevel < data.Level);

                // The HasOwnd marker appears for a free cloth that is unlocked but not yet owned.
                if (Player.instance.MaxLevel >= data.Level && !Player.instance.allClothes.Contains(data.ID) && data.Price == 0) {
                    temp.FindChild("HasOwnd").SetActive(true);
                }
                else {
                    temp.FindChild("HasOwnd").SetActive(false);
                }

                var costText = temp.FindChild<Text>("Cost");
                // Cost shows only for an unowned cloth with a nonzero price.
                if (!Player.instance.allClothes.Contains(data.ID)) {

                    costText.gameObject.SetActive(data.Price != 0);
                    costText.text = data.Price + "";
                }
                else {
                    costText.gameObject.SetActive(false);
                }

                BindButton(temp.FindChild<Button>("ClothBtn"), () => {
                    costItemsRoot.SetActive(true);
                    SelectCloth(data, temp);
                }, UIBase.ButtonAniType.shake);
            }
        }
        if (s_underSelectedClothes == null) {
            SelectCloth(null, null);
        }
        else {
            SelectCloth(s_underSelectedClothes[0], firstCloth);
        }
    }

    /// <summary>
    /// Shows one cloth in the detail panel: name, label icons, level badge, and then one of four
    /// states. It may be empty (all actions hidden), locked (unlock text), owned (owned mark) or
    /// obtainable, where material rows are listed and crafting, countdown or claiming is offered.
    /// The getBtn and creatBtn handlers are rebound only in the obtainable state; the earlier
    /// returns keep the handlers from the last obtainable cloth.
    /// </summary>
    private void SelectCloth(ClothInfo info, GameObject clothRoot, bool playerSound = true) {

        if (playerSound) {
            SoundManager.Play(SoundManager.SoundType.rotate);
        }

        curInfo = info;
        curClothRoot = clothRoot;


        // The previous entry's image may have been moved by its animator, so it is stopped and
        // reset before another entry takes over.
        if (lastSelectedAni != null) {
            lastSelectedAni.enabled = false;
            (lastSelectedAni.transform as RectTransform).anchoredPosition = Vector2.zero;
            lastSelectedAni.transform.eulerAngles = Vector3.zero;
        }

        if (clothRoot != null) {
            lastSelectedAni = clothRoot.FindChild<Animator>("Image");
            lastSelectedAni.enabled = true;
            selectedImage.transform.AttachTo(clothRoot.transform);
            selectedImage.transform.SetAsFirstSibling();
            selectedImage.SetActive(true);
        }

        if (info != null) {
            clothName.text = info.Name;
            // Label strings look like "Label_3:..."; the part before ':' loses its "Label_" prefix
            // and is parsed, so "Label_3" gives 3 and index 2. A failed parse gives 0 - 1 = -1,
            // which matches no child.
            int label1Index = UtilTools.IntParse(info.Label1.Split(':')[0].Replace("Label_", string.Empty), 0) - 1;
            int label2Index = UtilTools.IntParse(info.Label2.Split(':')[0].Replace("Label_", string.Empty), 0) - 1;

            for (int i = 0; i < showTypeRoot.transform.childCount; i++) {
                showTypeRoot.transform.GetChild(i).gameObject.SetActive((i == label1Index||i== label2Index));
            }
            // Shows only the badge for the cloth's level, e.g. Level 3 shows levels[2].
            for (int i = 0; i < levels.Length; i++) {
                levels[i].SetActive(i == info.Level - 1);
            }
        }

        s_unLockText.gameObject.SetActive(false);
        s_hasOwned.gameObject.SetActive(false);
        foreach (var temp in s_items) {
            UnityEngine.Object.Destroy(temp);
        }
        s_items.Clear();
        if (info == null) {
            creatBtn.gameObject.SetActive(false);
            coinGotoBtn.gameObject.SetActive(false);
            MaGoTo.gameObject.SetActive(false);
            return;
        }
        if (info.Level > Player.instance.MaxLevel)
        {
            doingTime.gameObject.SetActive(false);
            creatBtn.gameObject.SetActive(false);
            coinGotoBtn.gameObject.SetActive(false);
            MaGoTo.gameObject.SetActive(false);
            LevelInfo levelInfo = TemplateManager.GetTemplateData<LevelInfoData>().GetTemplate(info.Level);
            s_unLockText.text = levelInfo.Name + "解锁";
            s_unLockText.gameObject.SetActive(true);
            return;
        }
        else if (Player.instance.allClothes.Contains(info.ID)) {
            creatBtn.gameObject.SetActive(false);
            coinGotoBtn.gameObject.SetActive(false);
            MaGoTo.gameObject.SetActive(false);
            s_hasOwned.gameObject.SetActive(true);
            doingTime.gameObject.SetActive(false);
            getBtn.gameObject.SetActive(false);
            s_itemRoot.SetActive(true);
            return;
        }
        else {
            // canCompose needs enough coins when there is a price and enough of every material;
            // curItemEnough tracks materials only. With "101:3;102:5" and counts 4 and 2, the
            // first row reads 4/3 in the first colour, the second 2/5 in the second, and both
            // flags end false, so MaGoTo is shown.
            bool canCompose = true;
            if (info.Price != 0) {
                coinCost.text = info.Price + "";
                coinCost1.text = info.Price + "";
                canCompose = Player.instance.GetCoinInt() >= info.Price;
            }
            curItemEnough = true;
            if (!string.IsNullOrEmpty(info.NeedItems)) {
                string[] cost = info.NeedItems.Split(';');
                foreach (string item in cost) {
                    string[] product = item.Split(':');
                    GameObject temp = GameObject.Instantiate(s_itemPrefab);
                    s_items.Add(temp);
                    StuffInfo stuffInfo = TemplateManager.GetTemplateData<StuffInfoData>().GetTemplate(product[0]);
                    if (stuffInfo != null) {
                        BindImage(temp.FindChild<Image>("ItemImage"), "Image/Stuff/" + stuffInfo.IconPath.Split('.')[0]);
                    }
                    else {
                        Debug.Log("NoStuff:" + product[0]);
                    }
                    int totalNum = 0;
                    Player.instance.items.TryGetValue(product[0], out totalNum);
                    bool itemEnough = totalNum >= UtilTools.IntParse(product[1]);
                    curItemEnough &= itemEnough;
                    canCompose &= itemEnough;
                    if (itemEnough) {
                        BindText(temp.FindChild<Text>("Num"), "<color=#3DEECAFF>" + totalNum + "/" + product[1] + "</color>");
                    }
                    else {
                        BindText(temp.FindChild<Text>("Num"), "<color=#B83DEEFF>" + totalNum + "/" + product[1] + "</color>");
                    }
                    temp.transform.AttachTo(s_itemRoot.transform);
                    temp.SetActive(true);
                }
            }
            // A cloth already crafting shows its countdown instead of costs. A negative remaining
            // time claims it at once; the callback uses curClothRoot as it stands when the claim
            // completes.
            if (Player.instance.doingClothes.ContainsKey(curInfo.ID)) {
                long time = Player.instance.GetTime(curInfo.ID);
                s_itemRoot.SetActive(false);
                doingTime.gameObject.SetActive(true);
                if (time >= 0) {
                    doingTime.text = UtilTools.TimeFormatWithoutHour((int)time) + "\n制作中……";
                    getBtn.gameObject.SetActive(false);
                }
                else {
                    if (!Player.instance.allClothes.Contains(curInfo.ID)) {
                        Player.instance.GetCloth(curInfo, () => {
                            curClothRoot.FindChild("Owned").SetActive(true);
                            curClothRoot.FindChild("Cost").SetActive(false);

                            UIManager.CreatePanel<AwardPanel>(true, curInfo);

                            getBtn.gameObject.SetActive(false);
                            doingTime.gameObject.SetActive(false);
                            s_hasOwned.gameObject.SetActive(true);
                            curClothRoot.FindChild("HasOwnd").SetActive(false);
                            SelectCloth(curInfo, curClothRoot, false);
                            SetSlider(selectedLevel);
                            CheckClothByGender();
                            SelectClothType((ClothType)curInfo.Type, Gender.FEMALE, true);
                            SetAllCloth();
                        });
                    }
                }
                creatBtn.gameObject.SetActive(false);
                coinGotoBtn.gameObject.SetActive(false);
                MaGoTo.gameObject.SetActive(false);
            }
            else {
                doingTime.gameObject.SetActive(false);
                getBtn.gameObject.SetActive(false);
                s_itemRoot.SetActive(true);
                // Create shows when everything is affordable; the coin button when only coins are
                // short; MaGoTo when any material is short.
                if (canCompose) {
                    creatBtn.gameObject.SetActive(true);
                    coinGotoBtn.gameObject.SetActive(false);
                    MaGoTo.gameObject.SetActive(false);
                }
                else {
                    creatBtn.gameObject.SetActive(false);
                    if (curItemEnough) {
                        coinGotoBtn.gameObject.SetActive(true);
                        MaGoTo.gameObject.SetActive(false);
                    }
                    else {
                        MaGoTo.gameObject.SetActive(true);
                        coinGotoBtn.gameObject.SetActive(false);
                    }
                }
            }
        }

        // The claim handler uses this call's info and clothRoot, then reselects the cloth silently
        // and refreshes the progress bar, the red points and the dressing list for that cloth's
        // slot.
        BindButton(getBtn, () => {
            Player.instance.GetCloth(info, () => {
                clothRoot.FindChild("Owned").SetActive(true);
                clothRoot.FindChild("Cost").SetActive(false);

                UIManager.CreatePanel<AwardPanel>(true, info);

                getBtn.gameObject.SetActive(false);
                doingTime.gameObject.SetActive(false);
                s_hasOwned.gameObject.SetActive(true);
                clothRoot.FindChild("HasOwnd").SetActive(false);
                SelectCloth(info, clothRoot, false);
                SetSlider(selectedLevel);
                CheckClothByGender();
                SelectClothType((ClothType)curInfo.Type, Gender.FEMALE, true);
            });
        }, UIBase.ButtonAniType.none);
        BindButton(creatBtn, () => {
            // After CostItem succeeds, the create button hides, the material counts refresh, and
            // the countdown starts from the time Player now reports.
            Player.instance.CostItem(info, () => {
                creatBtn.gameObject.SetActive(false);
                CheckClothByGender();
                RefreshStuffs(false);
                long time = Player.instance.GetTime(curInfo.ID);
                doingTime.gameObject.SetActive(true);
                doingTime.text = UtilTools.TimeFormatWithoutHour((int)time) + "\n制作中……";
                s_itemRoot.SetActive(false);
            });
        }, UIBase.ButtonAniType.none);
    }


    /// <summary>
    /// Fills the collection bar for a level with owned / total female clothes of that level,
    /// tweened over 0.5 seconds with the truncated percentage updated each step; 3 of 8 gives 0.375
    /// and "37%". An empty or missing list drains it to 0. collectedRatio keeps the exact value for
    /// CheckBox.
    /// </summary>
    protected void SetSlider(int level) {
        List<ClothInfo> datas = GetSelectedByLevel(level);
        collectedRatio = 0;
        if (datas == null || datas.Count == 0) {
            exp.DOValue(0f, .5f).OnUpdate(() => {
                percent.text = (int)(exp.value * 100) + "%";
            });
            return;
        }
        int ownedCount = 0;
        foreach (ClothInfo info in datas) {
            if (Player.instance.allClothes.Contains(info.ID)) {
                ownedCount++;
            }
        }
        collectedRatio = (float)ownedCount / datas.Count;
        exp.DOValue(collectedRatio, .5f).OnUpdate(() => {
            percent.text = (int)(exp.value * 100) + "%";
        });
    }

    /// <summary>
    /// Recomputes red points for every level in allData. A cloth is marked when its crafting has
    /// finished, or when it is unlocked, unowned, not crafting, and every material and the coin
    /// price are covered. Results go to the visible entry red points, clothRedPointState, the
    /// passed per-level dictionary and the level tab red points. The method returns whether any
    /// level is marked. Every level key in allData needs a matching tab red point, or
    /// levelRedPoints throws.
    /// </summary>
    private bool CheckAllClothRedPoint(Dictionary<int, List<ClothInfo>> allData, ref Dictionary<int, bool> _redpointState) {
        bool anyRedPoint = false;
        foreach (var kv in allData) {
            bool partRedpoint = false;
            foreach (ClothInfo info in kv.Value) {
                bool clothRedPoint = true;
                if (Player.instance.doingClothes.ContainsKey(info.ID)) {
                    long leftTime = Player.instance.GetTime(info.ID);
                    if (leftTime <= 0) {
                        clothRedPoint = true;
                    }
                    else {
                        clothRedPoint = false;
                    }

                }
                else if (Player.instance.allClothes.Contains(info.ID)) {
                    clothRedPoint = false;
                }
                else {
                    if (info.Level > Player.instance.MaxLevel) {
                        clothRedPoint = false;
                    }
                    else {
                        // A null cost string becomes empty, whose single part has no ':' and is
                        // skipped, so only coins decide; cost rows without exactly one ':' are
                        // also skipped.
                        string[] strs = (info.NeedItems ?? string.Empty).Split(';');
                        foreach (string item in strs) {
                            string[] cost = item.Split(':');
                            int totalNum = 0;
                            Player.instance.items.TryGetValue(cost[0], out totalNum);
                            if (cost.Length == 2) {
                                bool itemEnough = totalNum >= UtilTools.IntParse(cost[1], 0);
                                clothRedPoint &= itemEnough;
                            }
                        }

                        clothRedPoint &= Player.instance.GetCoinInt() >= info.Price;
                    }
                }
                if (activeClothRedPoint.ContainsKey(info.ID)) {
                    activeClothRedPoint[info.ID].SetActive(clothRedPoint);
                }
                clothRedPointState[info.ID] = clothRedPoint;
                partRedpoint |= clothRedPoint;
            }
            _redpointState[kv.Key] = partRedpoint;
            levelRedPoints[kv.Key].gameObject.SetActive(partRedpoint);
            anyRedPoint |= _redpointState[kv.Key];
        }
        refeshLRBtnState();
        return anyRedPoint;
    }

    private void refeshLRBtnState() {
    }

    /// <summary>
    /// Only female cloth data is checked; the shop red point is on when any level has a red point.
    /// </summary>
    public void CheckClothByGender()
    {
        bool anyRedPoint = CheckAllClothRedPoint(TemplateManager.GetTemplateData<ClothInfoData>().femaleCloth, ref redpointStatefemale);

        shopRedPoint.SetActive(anyRedPoint);
        refeshLRBtnState();
    }

    private void CheckBoxState()
    {

    }

    /// <summary>
    /// collectedRatio is exactly 1 only when every cloth of the last measured level is owned, since
    /// n / n divides to exactly 1.
    /// </summary>
    private void CheckBox()
    {
        if (collectedRatio != 1f)
        {
            DialogPanel.ShowDialog("NoticeDialog", "提示", "搜集度达到100%才可以领取哦！");
            return;
        }
    }

    #region Main
    /// <summary>
    /// Finds the shared controls, binds the home view buttons, runs the three sub-view initialisers
    /// and hooks the Player callbacks. The scroll view and both sub-panels must be found before
    /// OnInitCloth and OnInitShoppanel run, because their handlers and OnInitShoppanel use them.
    /// </summary>
    protected override void OnInit() {
        signInBtn = gameObject.FindChild<Button>("SignInBtn");
        tipText = gameObject.FindChild<Text>("TipText");
        signInBtn.gameObject.SetActive(Player.instance.SignDay < 7);
        clothTipImage = gameObject.FindChild<Image>("ClothTipImage");
       
        // This later assignment decides the sign-in button's visibility, overriding the SignDay
        // test above.
        signInBtn.gameObject.SetActive(Player.instance.CheckTodaySignInState());
        BindButton(signInBtn, () =>
        {
            UIManager.CreatePanel<SignInPanel>();
            LORVOTEC.Instance.AnalyzeEvent("Sign");
        });
        BindButton("CoinShopBtn", () =>
        {
            UIManager.CreatePanel<ShopPanel>();
            LORVOTEC.Instance.AnalyzeEvent("Shop");
        });
        shareImage = gameObject.FindChild("ShareImage");
        // Counts taps on ShakeImage; the shake that ends after the sixth tap enables aniRoot and
        // disables the button.
        count = 0;
        newCommerBtn = gameObject.FindChild<Button>("NewCommerBtn");
        tipImage = gameObject.FindChild("TipImage");
        shareTipImage = gameObject.FindChild("ShareTipImage");
        Shadow = gameObject.FindChild("Shadow");
        aniRoot = gameObject.FindChild<Animator>("AniRoot");
        arrows = gameObject.FindChild("Arrows");
        SetExp(gameObject.FindChild<Text>("ExpText"), gameObject.FindChild<Text>("LevelName"), gameObject.FindChild<Slider>("Slider"));
        SetExp(gameObject.FindChild<Text>("ExpText2"), gameObject.FindChild<Text>("LevelName2"), gameObject.FindChild<Slider>("Slider2"));
        shakeImage = gameObject.FindChild<Button>("ShakeImage");
        scrollView = gameObject.FindChild<SliderControl>("Scroll View");
        soundOff = gameObject.FindChild<Button>("SoundOff");
        soundOn = gameObject.FindChild<Button>("SoundOn");
        welComePanel = gameObject.FindChild("WelComePanel");
        clothScrollView = gameObject.FindChild("ClothPanel").FindChild("Scroll View");
        MaleBtns = gameObject.FindChild("MaleBtns");
        FemaleBtns = gameObject.FindChild("FemaleBtns");
        TopBG = gameObject.FindChild("TopBG");
        // Scene-wide lookup; CaptureCamera renders through this camera.
        UICamera = GameObject.Find("UICamera").GetComponent<Camera>();
        startBtn = gameObject.FindChild<Button>("StartBtn");
        BindButton("CloseWelComePanel", () =>
        {
            welComePanel.SetActive(false);
        }, UIBase.ButtonAniType.shake, false);
        BindButton("ShakeImage", () =>
        {
            count++;
            shakeImage.transform.DOShakeScale(0.5f, 0.1f, 10).OnComplete(() =>
            {
                if (count > 5)
                {
                    aniRoot.enabled = true;
                    shakeImage.interactable = false;
                }
            });
        }, UIBase.ButtonAniType.shake, false);


        // The "Welco" preference marks that the welcome panel and guide 1 have already been shown,
        // so they appear only while it is 0.
        if (PlayerPrefs.GetInt("Welco", 0) == 0)
        {
            welComePanel.gameObject.SetActive(true);
            Player.instance.StartGuide(1);
            PlayerPrefs.SetInt("Welco", 1);
        }

        // Endless yoyo pulse between the button's scale and 0.95 over 1.5 seconds.
        startBtn.transform.DOScale(0.95f, 1.5f).SetLoops(-1, LoopType.Yoyo).OnStepComplete(() => {

        });
        BindButton(startBtn, () => {
            SelectPanel(Panel.GamePanel);
        }, UIBase.ButtonAniType.shake);
        BindButton("LevelBtn", () => {
            SelectPanel(Panel.LevelPanel);
        }, UIBase.ButtonAniType.shake, false);


        BindButton("CoinAddBtn1", () => {
            SelectPanel(Panel.ShopPanel);
        }, UIBase.ButtonAniType.shake, false);
        BindButton("ShareBtn", Share, UIBase.ButtonAniType.shake, false);
        BindButton("FirstPack", () => {
            UIManager.CreatePanel<FirstPackPanel>();
            LORVOTEC.Instance.AnalyzeEvent("Novice packs");
        }, UIBase.ButtonAniType.shake, false);
        CoinAddBtnText = gameObject.FindChild("CoinAddBtn").GetComponentInChildren<Text>();
        CoinAddBtn1Text = gameObject.FindChild("CoinAddBtn1").GetComponentInChildren<Text>();
        CoinAddBtn2Text = gameObject.FindChild("CoinAddBtn2").GetComponentInChildren<Text>();

        clothPanel = gameObject.FindChild("ClothPanel");
        shopPanel = gameObject.FindChild("ShopPanel");

        OnInitMidPanel(gameObject.FindChild("MidPanel"));
        OnInitCloth(clothPanel);
        OnInitShoppanel(shopPanel);
        StuffHelper.InitStuffs();
        BindButton(soundOn, () => {
            LORVOTEC.Instance.AnalyzeEvent("switch_music");
            Player.instance.SoundOpen = 1;
            SoundManager.ChangeBGSound(SoundManager.BGType.none);
        }, UIBase.ButtonAniType.shake);
        BindButton(soundOff, () => {
            LORVOTEC.Instance.AnalyzeEvent("switch_music");
            Player.instance.SoundOpen = 0;
            SoundManager.ChangeBGSound(SoundManager.BGType.outBG);

        }, UIBase.ButtonAniType.shake);

        SetSoundState(Player.instance.SoundOpen);
        Player.instance.soundCallBack += SetSoundState;
        Player.instance.coinCallBack += SetCoin;
        Player.instance.addItemCallBack += RefreshStuffs;

        nextArrow = gameObject.FindChild<Button>("NextArrow");
        BindButton(nextArrow, ()=>
        {
            scrollView.SetNext();
        }, UIBase.ButtonAniType.shake);
        preArrow = gameObject.FindChild<Button>("PreArrow");
        BindButton(preArrow, () =>
        {
            scrollView.SetPre();
        }, UIBase.ButtonAniType.shake);
        BindButton("HeadIcon", () =>
        {
            ShowMsgBox();
        }, UIBase.ButtonAniType.shake, false);
        BindButton("HeadIcon2", () =>
        {
            ShowMsgBox();
        }, UIBase.ButtonAniType.shake, false);

        BindButton("CloseTip", HideTipImage, UIBase.ButtonAniType.shake, false);
        OpenShareTipImage();
        BindButton("CloseShareTip", CloseShareTipImage, UIBase.ButtonAniType.shake, false);
        BindButton("RedeemCodeBtn", () => {
            UIManager.CreatePanel<RedeemCodePanel>();
        }, UIBase.ButtonAniType.shake, false);
        // The callback resets the animation flags, reopens the male hair tab, recomputes red
        // points and forces the crafting view back to level 1 by clearing s_lastLevel first.
        Player.instance.CheckDelete(()=> {
            tweening = false;
            btnTween = false;
            SelectClothType(ClothType.Hair, Gender.MALE);
            CheckClothByGender();

            s_lastLevel = -1;
            levelBtnTween = false;
            ShowSelectedClothes(1, false);
            Player.instance.activePet.CheckDel();
        });
        CheckShowClothTip();
    }

    /// <summary>
    /// Static, so these survive new panel instances: the first OnInit only sets firstOpen, a later
    /// one shows the share tip once unless a guide is running, and later opens show nothing.
    /// </summary>
    private static bool firstOpen = false;
    private static bool hasShowAD = false;

    private void OpenShareTipImage() {
        if (!firstOpen) {
            firstOpen = true;
            return;
        }
        if (Player.instance.guiding) {
            return;
        }
        if (!hasShowAD) {
            hasShowAD = true;
            shareTipImage.SetActive(true);
            shareTipImage.GetComponent<Animator>().Play("CloseShare");
        }
    }

    private void CloseShareTipImage() {
        shareTipImage.GetComponent<Animator>().Play("EnterGame");
    }

    /// <summary>
    /// The swipe tip exists only at MaxLevel 1. Each scroll restarts a 5 second "CheckTip" timer,
    /// unless the tip is already showing, as the "TipAniClose" timer shows.
    /// </summary>
    private void StartCheckTip() {
        if (Player.instance.MaxLevel > 1) {
            TimerManager.Destroy("CheckTip");
            return;
        }

        if (TimerManager.IsHaveTimer("TipAniClose")) {
            return;
        }
        TimerManager.Destroy("CheckTip");
        TimerManager.AddDelayTimer("CheckTip", 5, (args) => {
            ShowTipImage();
        });
    }

    private Text levelText;
    private GameObject Shadow;
    private GameObject arrows;

    /// <summary>
    /// Plays the tip animation with the swipe text and closes it after 10 seconds.
    /// </summary>
    private void ShowTipImage() {
        if (Player.instance.guiding) {
            return;
        }
        clothTipImage.gameObject.SetActive(false);
        TimerManager.Destroy("CheckTip");
        tipImage.gameObject.SetActive(true);
        tipImage.GetComponent<Animator>().Play("TipAni");
        tipText.text = " 界面可以左右滑动哦";
        TimerManager.AddDelayTimer("TipAniClose", 10, (args) => {
            HideTipImage();
        });
    }

    private void HideTipImage() {
        TimerManager.Destroy("TipAniClose");
        tipImage.GetComponent<Animator>().Play("TipAniClose");
    }

    /// <summary>
    /// Shows the can-craft tip with the cloth's icon at 65 by 65 when Player reports a craftable
    /// cloth, MaxLevel is above 1 and no guide is running.
    /// </summary>
    private void CheckShowClothTip() {
        ClothInfo info = Player.instance.GetCanDoCloth();
        if (info == null) {
            return;
        }
        if (Player.instance.MaxLevel == 1) {
            return;
        }
        if (Player.instance.guiding) {
            return;
        }
        (clothTipImage.transform as RectTransform).sizeDelta = new Vector2(65, 65);
        if (string.IsNullOrEmpty(info.Icon))
            BindAtlasSpriteFitSize(clothTipImage.GetComponent<UGUISprite>(), AtlasManager.instance.GetAtlas((Gender)info.Gender, (ClothType)info.Type), info.IconPath);
        else BindImageFitSize(clothTipImage, "ICON/" + info.Icon);
        clothTipImage.gameObject.SetActive(true);
        tipImage.gameObject.SetActive(true);
        tipImage.GetComponent<Animator>().Play("TipAni");
        tipText.text = "可以制作了";
        TimerManager.AddDelayTimer("TipAniClose", 10, (args) => {
            HideTipImage();
        });
    }

    /// <summary>
    /// A successful share pays 100 coins at most once per calendar day: the stored tick count is
    /// compared by date, and when it parses to 0 the share counts as the first one. A share
    /// yesterday pays again today; a second share today pays nothing.
    /// </summary>
    private void Share() {
        LORVOTEC.Instance.Share("纽扣的游戏", "纽扣的游戏分享测试", Launch.IconPath, null, (result) => {
            Debug.Log("ShareResult");
            if (result) {
                string timeStr = PlayerPrefs.GetString("ShareTime");
                long t = UtilTools.LongParse(timeStr, 0);
                if (t == 0) {
                    PlayerPrefs.SetString("ShareTime", System.DateTime.Now.Ticks.ToString());
                    UIManager.CreatePanel<AwardPanel>(true, "coin:100");
                    Umeng.GA.Bonus(100, Umeng.GA.BonusSource.Source3);
                }
                else {
                    System.DateTime time = new System.DateTime(t);
                    if (System.DateTime.Now.Date != time.Date) {
                        PlayerPrefs.SetString("ShareTime", System.DateTime.Now.Ticks.ToString());
                        UIManager.CreatePanel<AwardPanel>(true, "coin:100");
                        Umeng.GA.Bonus(100, Umeng.GA.BonusSource.Source3);
                    }
                }
            }
        });
        LORVOTEC.Instance.AnalyzeEvent("share");
    }

    /// <summary>
    /// At MaxLevel 5 there is no next level, so no dialog is shown; otherwise the dialog names the
    /// next level.
    /// </summary>
    private void ShowMsgBox() {
        LORVOTEC.Instance.AnalyzeEvent("entrance_state");
        if (Player.instance.MaxLevel == 5) {
            return;
        }
        LevelInfo info = TemplateManager.GetTemplateData<LevelInfoData>().GetTemplate(Player.instance.MaxLevel + 1);
        DialogPanel.ShowDialog("NoticeDialog", "提示", "下一等级：" + info.Name + "\n玩纽扣消除游戏可以提升等级哦！\n每10点分数会获得1点经验哦！\n等级提高了可以解锁更多衣服！");
    }

    /// <summary>
    /// Fills an experience bar: level 5 shows MAX and a full bar, otherwise Exp / MaxExp, e.g. 30
    /// of 120 gives 0.25 and "30/120".
    /// </summary>
    private void SetExp(Text expLabel, Text levelName, Slider expBar) {
        int key = Player.instance.MaxLevel;
        LevelInfo info = TemplateManager.GetTemplateData<LevelInfoData>().GetTemplate(key);
        if (key == 5) {
            expLabel.text = "MAX";
            levelName.text = info.Name;
            expBar.value = 1;
            return;
        }

        levelName.text = info.Name;
        expBar.value = (float)Player.instance.Exp / info.MaxExp;
        expLabel.text = Player.instance.Exp + "/" + info.MaxExp;
    }

    /// <summary>
    /// State 0 shows the SoundOn button, whose handler sets state 1; state 1 shows SoundOff.
    /// </summary>
    private void SetSoundState(int state) {
        soundOn.gameObject.SetActive(state == 0);
        soundOff.gameObject.SetActive(state == 1);
    }

    private SliderControl scrollView;
    private GameObject m_maleRoot;
    private GameObject m_femaleRoot;
    private GameObject clothScrollView;
    private GameObject MaleBtns;
    private GameObject FemaleBtns;
    private GameObject TopBG;
    private Camera UICamera;
    private GameObject clothPanel;
    private GameObject shopPanel;
    private Button startBtn;
    private Button soundOff;
    private Button soundOn;
    private Text CoinAddBtnText;
    private Text CoinAddBtn1Text;
    private Text CoinAddBtn2Text;
    private Button nextArrow;
    private Button preArrow;
    private GameObject welComePanel;
    private Button shakeImage;
    private Animator aniRoot;
    int count;
    private GameObject tipImage;
    private GameObject shareTipImage;
    private Button newCommerBtn;
    private GameObject shareImage;
    public Button signInBtn;
    private Text tipText;
    private Image clothTipImage;
    private Text expText;
    private Text _name;
    private Slider _expSlider;

    /// <summary>
    /// With open parameters, the panel fades in over 1 second with raycasts, horizontal scrolling,
    /// the start button and both sub-panels disabled; afterwards they return, and scrolling resumes
    /// only if no GuidePanel exists and the "SettlementPanel" preference is 1. Without parameters,
    /// scrolling simply follows that preference.
    /// </summary>
    protected override void OnOpen(object[] showParams) {
        base.Open(showParams);
        if (showParams.Length > 0) {
            GraphicRaycaster gr = GetComponent<GraphicRaycaster>();
            gr.enabled = false;

            CanvasGroup cg = GetComponent<CanvasGroup>();
            clothPanel.SetActive(false);
            shopPanel.SetActive(false);
            cg.alpha = 0;
            scrollView.GetComponent<ScrollRect>().horizontal = false;
            startBtn.interactable = false;
            cg.DOFade(1, 1).OnComplete(() => {
                startBtn.interactable = true;
                gr.enabled = true;
                if (!UIManager.HasPanel<GuidePanel>() && PlayerPrefs.GetInt("SettlementPanel") == 1) {
                    scrollView.GetComponent<ScrollRect>().horizontal = true;

                }
                clothPanel.SetActive(true);
                shopPanel.SetActive(true);
            });
        }
        else {
            scrollView.GetComponent<ScrollRect>().horizontal = PlayerPrefs.GetInt("SettlementPanel") == 1;
        }
        if (PlayerPrefs.GetInt("FirstPack", 0) == 1) {
            gameObject.FindChild("FirstPack").SetActive(false);
        }
        if (PlayerPrefs.GetInt("RedeemCode", 0) == 1) {
            gameObject.FindChild("RedeemCodeBtn").SetActive(false);
        }

        Player.instance.GetCoin();
        SetLevel();
    }

    /// <summary>
    /// Removes the four += subscriptions made in OnInit and OnInitShoppanel.
    /// </summary>
    protected override void OnClose(bool pushSelf) {
        Player.instance.addItemCallBack -= RefreshStuffs;
        Player.instance._timeCallBack -= OnDoingClothCallback;
        Player.instance.soundCallBack -= SetSoundState;
        Player.instance.coinCallBack -= SetCoin;
    }

    /// <summary>
    /// The dressing and crafting views open from here only after the "SettlementPanel" preference
    /// is 1; before that, a notice is shown instead.
    /// </summary>
    private void OnInitMidPanel(GameObject midPanel) {
        m_maleRoot = midPanel.FindChild("MaleRoot");
        m_femaleRoot = midPanel.FindChild("FemaleRoot");
        BindButton("ChangeClothBtn", () => {
            if (PlayerPrefs.GetInt("SettlementPanel") == 1) {
                LORVOTEC.Instance.AnalyzeEvent("entrance_change");
                SoundManager.Play(SoundManager.SoundType.rotate);
                SetTargetValue(0f);
            }
            else {
                DialogPanel.ShowDialog("NoticeDialog", "提示", "完成一局游戏后解锁");
            }
        }, UIBase.ButtonAniType.shake, false);
        BindButton("ShopBtn", () => {
            if (PlayerPrefs.GetInt("SettlementPanel") == 1) {
                LORVOTEC.Instance.AnalyzeEvent("entrance_shop1");
                SoundManager.Play(SoundManager.SoundType.rotate);
                SetTargetValue(1f);
            }
            else {
                DialogPanel.ShowDialog("NoticeDialog", "提示", "完成一局游戏后解锁");
            }
        }, UIBase.ButtonAniType.shake, false);
    }

    private void SelectPanel(Panel panel) {
        switch (panel) {
            case Panel.GamePanel:
                LORVOTEC.Instance.AnalyzeEvent(TJOption.BtnEvent.BEClickStartGame);

                int preLevel = PlayerPrefs.GetInt("level", 1);

                // A stored "level" different from "gameLevel" asks for confirmation before the
                // game starts.
                if (preLevel != PlayerPrefs.GetInt("gameLevel", 1)) {
                    DialogPanel.ShowDialog("SelectDialog", "提示", "切换等级会丢失上一次游戏的进度，确认进入游戏？", () => {
                        StartGame();
                    });
                }
                else {
                    StartGame();
                }

                break;
            case Panel.LevelPanel:
                UIManager.CreatePanel<LevelPanel>();
                break;
            case Panel.RankPanel:
                UIManager.CreatePanel<RankPanel>();
                break;
            case Panel.ShopPanel:
                UIManager.CreatePanel<ShopPanel>();
                SoundManager.Play(SoundManager.SoundType.rotate);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Copies the stored "level" into LevelPanel.level and shows its title; values outside 1 to 5
    /// leave the text unchanged.
    /// </summary>
    private void SetLevel() {
        LevelPanel.level = PlayerPrefs.GetInt("level", 1);
        levelText = gameObject.FindChild("LevelBtn").GetComponentInChildren<Text>(true);
        switch (LevelPanel.level) {
            case 1:
                levelText.text = "学徒";
                break;
            case 2:
                levelText.text = "设计师助理";
                break;
            case 3:
                levelText.text = "初级设计师";
                break;
            case 4:
                levelText.text = "中级设计师";
                break;
            case 5:
                levelText.text = "高级设计师";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Slides the list, tab columns and top bar 3 units off screen over 0.5 seconds and waits 0.55
    /// seconds. It then moves the female figure and its shadow 0.7 right and waits 0.4 seconds plus
    /// the end of frame, so rendering is finished before pixels are read. The screen is captured
    /// into ShotImg and, a frame later, into ShotImg2, then PhotographPanel opens and this panel
    /// hides.
    /// </summary>
    private IEnumerator ScreenShot() {
        LORVOTEC.Instance.AnalyzeEvent("photo");

        arrows.gameObject.SetActive(false);

        Vector3 FemaleShotPos = new Vector3(femaleSelectedPos.transform.position.x + 0.7f, femaleSelectedPos.transform.position.y, 10f);
        Vector3 ShadowShotPos = new Vector3(Shadow.transform.position.x + 0.7f, Shadow.transform.position.y, 10f);

        clothScrollView.transform.DOMove(new Vector3(clothScrollView.transform.position.x, clothScrollView.transform.position.y - 3f, 0f), 0.5f);
        MaleBtns.transform.DOMove(new Vector3(MaleBtns.transform.position.x + 3f, MaleBtns.transform.position.y , 0f), 0.5f);
        FemaleBtns.transform.DOMove(new Vector3(FemaleBtns.transform.position.x + 3f, FemaleBtns.transform.position.y, 0f), 0.5f);
        TopBG.transform.DOMove(new Vector3(TopBG.transform.position.x, TopBG.transform.position.y + 3f, 0f), 0.5f);

        yield return new WaitForSeconds(0.55f);

        femaleRoot.transform.DOMove(FemaleShotPos, 0.7f);
        Shadow.transform.DOMove(ShadowShotPos, 0.7f);

        yield return new WaitForSeconds(0.4f);
        yield return new WaitForEndOfFrame();

        GameObject.Find("ShotImg").GetComponent<Image>().sprite = Sprite.Create(CaptureCamera(),new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), Vector2.zero);
        
        // Yielding any plain object waits one frame.
        yield return 1;

        shareImage.SetActive(true);
        Image Icon2 = GameObject.Find("ShotImg2").GetComponent<Image>();
        Icon2.sprite = Sprite.Create(CaptureCamera(), new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), Vector2.zero);
        yield return 1;
        UIManager.CreatePanel<PhotographPanel>();
        HideSelf();
    }

    /// <summary>
    /// Renders UICamera into its target texture and reads a screen-sized RGB24 image from it; with
    /// no target texture, the active target is null and ReadPixels reads the screen. The PNG is
    /// written under persistentDataPath with a seconds timestamp in its name, and that path is kept
    /// in Global.ShareImageName.
    /// </summary>
    private Texture2D CaptureCamera() {
        RenderTexture rt = UICamera.targetTexture;
        Rect rect = new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
        UICamera.Render();

        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();

        RenderTexture.active = null;
        byte[] bytes = screenShot.EncodeToPNG();
        Global.ShareImageName = Application.persistentDataPath + "/ShareTexture." + DateTimeToUnixTimestamp(System.DateTime.Now).ToString() + ".png";
        System.IO.File.WriteAllBytes(Global.ShareImageName, bytes);
        Debug.Log(string.Format("截屏了一张照片: {0}", Global.ShareImageName));
        return screenShot;
    }

    /// <summary>
    /// Whole seconds since 1970-01-01 in the same DateTimeKind as the input, e.g. 1970-01-01
    /// 00:01:00 gives 60.
    /// </summary>
    public static int DateTimeToUnixTimestamp(DateTime dateTime) {
        var start = new DateTime(1970, 1, 1, 0, 0, 0, dateTime.Kind);
        return Convert.ToInt32((dateTime - start).TotalSeconds);
    }

    /// <summary>
    /// Blocks input and scrolling, then starts the game at once if the middle view is showing, or
    /// scrolls there and starts after a 0.5 second timer.
    /// </summary>
    public void StartGame() {
        Player.instance.CheckEntergameAD();
        PlayerPrefs.SetInt("HasRecord", 1);
        GetComponent<GraphicRaycaster>().enabled = false;
        scrollView.GetComponent<ScrollRect>().horizontal = false;
        if (scrollView.mTargetValue != 0.5f) {
            SetTargetValue(.5f);
            TimerManager.AddDelayTimer("waitEnterGame", 0.5f, (args) => {
                _StartGame();
            });
        }
        else {
            _StartGame();
        }
    }

    /// <summary>
    /// The game panel is created first, then this panel fades out over 1 second and hides itself.
    /// </summary>
    public void _StartGame() {
        SoundManager.ChangeBGSound(SoundManager.BGType.inBG);
        UIManager.CreatePanel<GamePanel>();

        CanvasGroup cg = GetComponent<CanvasGroup>();

        clothPanel.SetActive(false);
        shopPanel.SetActive(false);
        cg.DOFade(0, 1f).OnComplete(() => {
            HideSelf();
        });
    }

    /// <summary>
    /// Besides the three coin labels, the selected cloth is redrawn silently so its create and coin
    /// buttons match the new balance, and red points are recomputed.
    /// </summary>
    public void SetCoin(int num) {
        CoinAddBtnText.text = num.ToString();
        CoinAddBtn1Text.text = num.ToString();
        CoinAddBtn2Text.text = num.ToString();
        SelectCloth(curInfo, curClothRoot, false);
        CheckClothByGender();
    }
    #endregion
}
