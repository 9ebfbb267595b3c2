/*
 * Shows a reward panel in one of two modes. If the first parameter is a ClothInfo, it shows that
 * outfit's icon, and closing it may show a level-up notice. Otherwise each parameter is read as an
 * "id:count" string. Coins or items are granted at once, then a flipping card is cloned from the
 * GiftBG template for each entry into GiftRoot. The ID and Count lists run in parallel, and the
 * same index links an entry's id, its count and its card.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class AwardPanel : PanelLogic
{
    private GameObject Item;
    private GameObject GiftBG;
    private GameObject GiftRoot;
    private GameObject GiftCount;
    private GameObject Cloth;
    private GameObject SelectDialog;
    private GameObject GiftPanel;
    private GameObject ClothPanel;
    List<string> ID;
    List<int> Count;
    Animator anim;
    /// <summary>
    /// Index of the entry whose id is "100", or -1 when there is none. That entry's card icon is
    /// narrowed to 0.9 width. If "100" appears more than once, the last one wins.
    /// </summary>
    int superStuffIndex;
    public AwardPanel() : base("AwardPanel") { }

    UGUISprite cloth;

    protected override void OnInit() {
        superStuffIndex = -1;
        Item = gameObject.FindChild("Item");
        GiftBG = gameObject.FindChild("GiftBG");
        GiftPanel = gameObject.FindChild("GiftPanel");
        GiftRoot = gameObject.FindChild("GiftRoot");
        GiftCount = gameObject.FindChild("GiftCount");
        Cloth = gameObject.FindChild("Cloth");
        ClothPanel = gameObject.FindChild("ClothPanel");
        SelectDialog = gameObject.FindChild("SelectDialog");
        anim = base.gameObject.GetComponent<Animator>();
        ID = new List<string>();
        Count = new List<int>();
    }

    protected override void OnOpen(params object[] showParams)
    {
        base.Open(showParams);
        // Only the first parameter decides the mode, so a ClothInfo placed later in the list would
        // be treated as an "id:count" entry.
        if (showParams[0] is ClothInfo)
        {
            SoundManager.Play(SoundManager.SoundType.award);
            GiftRoot.SetActive(false);
            GiftPanel.SetActive(false);
            GiftBG.SetActive(false);           
            ClothInfo tInfo = (ClothInfo)showParams[0];
            cloth =  gameObject.FindChild<UGUISprite>( "Cloth");
            // With no Icon, the sprite comes from the atlas for the outfit's gender and type.
            // Otherwise it is loaded from "ICON/" plus the Icon name.
            if (string.IsNullOrEmpty(tInfo.Icon))
            {
                BindAtlasSpriteFitSize(cloth, AtlasManager.instance.GetAtlas((Gender)tInfo.Gender, (ClothType)tInfo.Type), tInfo.IconPath);
            }
            else
            {
                BindImageFitSize(cloth.GetComponent<Image>(), "ICON/" + tInfo.Icon);
            }
            BindButton(ClothPanel.FindChild<Button>("CloseBtn"), Close, ButtonAniType.shake);
            BindButton(GiftPanel.FindChild<Button>("CloseBtn"), Close, ButtonAniType.shake);
            BindButton("Close", Close, ButtonAniType.shake, soundIndex: 118);
        }
        else
        {           
            // For example, "coin:50" adds 50 coins and "12:3" adds three of item "12". Entries
            // with an empty id are skipped. int.Parse throws if the count is missing or not a
            // number.
            for (int i = 0; i < showParams.Length; ++i)
            {
                if(showParams[i].ToString().Split(':')[0] != string.Empty)
                {                          
                    ID.Add(showParams[i].ToString().Split(':')[0]);
                    string[] s = showParams[i].ToString().Split(':');
                    Count.Add(int.Parse(s[1]));
                    int last = ID.Count - 1;
                    if(ID[last] == "100")
                    {
                        superStuffIndex = last;
                    }
                    if(ID[last] == "coin")
                    {
                        Player.instance.AddCoin(Count[last]);
                    }
                    else
                    {
                        Player.instance.AddItem(ID[last], Count[last]);
                    }
                }
            }            
            // This path binds CloseBtn straight to HideSelf, skipping the level-up check in Close.
            BindButton("CloseBtn", HideSelf, ButtonAniType.shake);
            ShowGift();
        }       
    }
    protected override void OnClose(bool pushSelf)
    {       
    }

    /// <summary>
    /// Takes the current card index. For example, with three entries, CloseGift(1) hides only the
    /// template, while CloseGift(2) reaches 3 and hides the panel.
    /// </summary>
    void CloseGift(int index)
    {
        index++;
        if (index < ID.Count)
        {
            GiftBG.SetActive(false);
        }
        else
        {
            HideSelf();
        }
    }

    void ShowGift()
    {
        int index = 0;
        Cloth.SetActive(false);
        ClothPanel.SetActive(false);
        Item.SetActive(false);
        SoundManager.Play(SoundManager.SoundType.award);
        // Cards are scaled by how many there are: one card at 2x, two at 1.5x with 70 by 20
        // spacing, three at 1.3x with 50 by 20 spacing. Four or more keep the template's scale and
        // the grid's current spacing.
        for (; index < ID.Count; ++index)
        {
            GameObject gift = Object.Instantiate(GiftBG);
            gift.transform.AttachTo(GiftRoot.transform, true);
            if (ID.Count == 1)
            {
                gift.transform.localScale =  Vector3.one * 2;
            }
            else if (ID.Count == 2)
            {
                gift.transform.localScale = Vector3.one * 1.5f;
                GiftRoot.GetComponent<GridLayoutGroup>().spacing = new Vector2(70, 20);
            }
            else if (ID.Count == 3)
            {
                gift.transform.localScale = Vector3.one * 1.3f;
                GiftRoot.GetComponent<GridLayoutGroup>().spacing = new Vector2(50, 20);
            }

            gift.SetActive(true);

            string s = string.Empty;
            if (ID[index] == "coin")
            {
                s = "coin";
            }
            else
            {
                // The stuff icon name is the template's IconPath cut at the first '.'. Coins use
                // the fixed "coin" sprite from the same Image/Stuff folder.
                s = TemplateManager.GetTemplateData<StuffInfoData>().GetTemplate(ID[index]).IconPath.Split('.')[0];
            }
            

            gift.FindChild("Gift").GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Stuff/" + s);
            gift.GetComponentInChildren<Text>().text = "" + Count[index];
            if (superStuffIndex == index)
            {
                gift.FindChild("Gift").transform.localScale = new Vector3(0.9f, 1, 1);
            }
            
            // Every card starts its flip at the same moment. After 0.3 seconds it turns to 180
            // degrees on Y over 0.4 seconds, then turns back to 0 over another 0.4 seconds.
            Sequence seq = DOTween.Sequence();
            seq.Insert(0.3f, gift.transform.DORotate(Vector3.up * 180, 0.4f ).OnComplete(
                () =>
                {
                    gift.transform.DORotate(Vector3.zero, 0.4f);
                }
            ));
        }
    }

    void ShowGiftCount()
    {
        GiftCount.SetActive(true);
    }

    void Close()
    {
        // The flag is cleared before the notice is shown, so a level-up is announced just once.
        if (Player.instance.levelUp == true)
        {
            Player.instance.levelUp = false;
            DialogPanel.ShowDialog("NoticeDialog", "提示", "Level Up!", null, true);
        }
        HideSelf();
    }
}
