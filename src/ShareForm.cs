/*
 * Fills the share panel with the rank percentage text and a freshly captured 640x1136 share image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareForm : MonoBehaviour {
    public Text beatNum;
    public void ScreenShot(Image shareSprite)
    {
        beatNum.text = "击败了全国" + ShareTextureControl.GetRankRate() + "%的人";
        shareSprite.sprite = Sprite.Create(ShareTextureControl.CreateTexture(), new Rect(0, 0, 640, 1136), Vector2.zero);
    }
}
