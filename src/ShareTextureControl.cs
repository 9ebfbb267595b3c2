/*
 * Builds a shareable score picture. Awake registers the static instance, hands prefab, parent and
 * spacing to ShareTextureGrid and builds a diameter-7 board. CreateTexture mirrors the live board
 * through ShareTextureGrid.Refresh, fills in the score, rank percentage and a random slogan, then
 * asks CaptureCamera to render this object's camera. CaptureCamera reads 640x1136 pixels, saves
 * them as a PNG and returns the texture. GetRankRate maps Global.Score onto a 1–99 percentage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;


/// <summary>
/// 分享截图控制器
/// </summary>
public class ShareTextureControl : MonoBehaviour {

    public GameObject ShareTextureGridPrefab;
    public Transform ShareTextureGridParent;
    /// <summary>
    /// Taken from this same GameObject in Awake; CaptureCamera renders through it into its
    /// targetTexture.
    /// </summary>
    private Camera TextureCamera = null;
  
    public static ShareTextureControl instance = null;

    public Text Score;
    public Text Pecent;
    public Text Slogan;

    void Awake()
    {
        instance = this;
        TextureCamera = GetComponent<Camera>();

        ShareTextureGrid.PREFAB = ShareTextureGridPrefab;
        ShareTextureGrid.Parent = ShareTextureGridParent;
        // Spacing is the prefab's scaled size times 1.1 horizontally and 0.85 vertically. It must
        // be set before Reset, which reads W and H to place cells.
        ShareTextureGrid.W = ShareTextureGridPrefab.GetComponent<RectTransform>().sizeDelta.x * ShareTextureGridPrefab.transform.lossyScale.x *1.1f;
        ShareTextureGrid.H = ShareTextureGridPrefab.GetComponent<RectTransform>().sizeDelta.y * ShareTextureGridPrefab.transform.lossyScale.y * 0.85f;
        ShareTextureGrid.Reset(7);
    }

    /// <summary>
    /// 获取排行比率
    /// </summary>
    public static int GetRankRate()
    {
        // Piecewise linear bands turn the score into a fraction, then into a whole percent.
        // Example: a score of 1500 falls in the 100–3000 band, giving 1500*0.51/3000+0.10 = 0.355,
        // which becomes 35.
        int score = Global.Score;

        float res = 0.01f;
        if (score <= 10)
        {
            res = 0.01f;
        }
        else if (score <= 100)
        {
            res = score * 0.09f / 100 + 0.01f;
        }
        else if (score <= 3000)
        {
            res = score * 0.51f / 3000 + 0.10f;
        }
        else if (score <= 10000)
        {
            res = score * 0.19f / 10000 + 0.61f;
        }
        else if (score <= 20000)
        {
            res = score * 0.15f / 20000 + 0.80f;
        }
        else if (score <= 30000)
        {
            res = score * 0.04f / 30000 + 0.95f;
        }
        else
        {
            res = 0.99f;
        }
        // The cast truncates rather than rounds, and the clamp keeps the result between 1 and 99.
        // Scores of 10 or less give 0.01, which becomes 1.
        return Mathf.Clamp((int)(res * 100), 1, 99);
    }

    public static Texture2D CreateTexture()
    {
        // The board and the labels are updated before the capture, so the rendered picture
        // reflects the current Global state.
        ShareTextureGrid.Refresh();
        instance.Score.text = Global.Score.ToString();
        instance.Pecent.text = GetRankRate() + "%";
        // Random.Range with ints excludes 10, so the result is 0–9. A result of 0 falls into
        // default.
        switch (Random.Range(0,10))
        {
            default:
                instance.Slogan.text = "等您来挑战！";
                break;
            case 1:
                instance.Slogan.text = "根本停不下来！";
                break;
            case 2:
                instance.Slogan.text = "这游戏有剧毒！";
                break;
            case 3:
                instance.Slogan.text = "less is more！";
                break;
            case 4:
                instance.Slogan.text = "玩到地老天荒！";
                break;
            case 5:
                instance.Slogan.text = "简直爱不释手！";
                break;
            case 6:
                instance.Slogan.text = "简直丧心病狂！";
                break;
            case 7:
                instance.Slogan.text = "简直欲罢不能！";
                break;
            case 8:
                instance.Slogan.text = "简直引入歧途！";
                break;
            case 9:
                instance.Slogan.text = "一生二 二生三\n三生万物！";
                break;
        }
        // Runs on the static instance, so Awake must already have run; otherwise instance is null.
        return instance.CaptureCamera();
    }

    /// <summary>  
    /// 截图（自定义截图大小）  
    /// </summary>  
    private Texture2D CaptureCamera()
    {
        // 获取摄像机的目标RenderTexture  
        RenderTexture renderTarget = TextureCamera.targetTexture;
        // 创建一个裁剪画布  
        Rect rect = new Rect(0, 0, 640, 1136);
        // 激活这个rt, 并从中中读取像素。  
        TextureCamera.Render();
        // ReadPixels copies from the active RenderTexture. The camera is therefore rendered first
        // and its target made active before reading.
        RenderTexture.active = renderTarget;
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        // Reads the fixed 640x1136 region from the bottom-left corner. Apply then uploads the
        // pixels so the texture can be used as a sprite.
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();
        // 重置相关参数  
        RenderTexture.active = null;
        byte[] bytes = screenShot.EncodeToPNG();
        // The file name carries the capture's Unix-second timestamp, so each capture gets a new
        // file. The path is kept in Global.ShareImageName for later use.
        Global.ShareImageName = Application.persistentDataPath + "/ShareTexture." + ShareTextureControl.DateTimeToUnixTimestamp(System.DateTime.Now).ToString() + ".png";
        File.WriteAllBytes(Global.ShareImageName, bytes);
        Debug.Log(string.Format("截屏了一张照片: {0}", Global.ShareImageName));
        return screenShot;
    }

    /// <summary>  
    /// 将DateTime类型时间转换为Unix时间戳（秒）  
    /// </summary>  
    public static int DateTimeToUnixTimestamp(System.DateTime dateTime)
    {
        // The epoch is built with the input's Kind. The difference is converted to int by
        // Convert.ToInt32, which rounds to the nearest whole second and throws OverflowException
        // outside the int range.
        System.DateTime start = new System.DateTime(1970, 1, 1, 0, 0, 0, dateTime.Kind);
        return System.Convert.ToInt32((dateTime - start).TotalSeconds);
    }

}
