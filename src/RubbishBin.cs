/*
 * Drives the discard button. BinCount holds the uses left and GetTimes holds how many refills were
 * granted, and both are kept in PlayerPrefs. Update writes the button label from those two values.
 * GetBin spends a use to destroy and regenerate the current piece. When no uses are left, it
 * offers a refill based on GetTimes: a rewarded video (or a splash fallback) for 3 uses on the
 * first refill, a payment for 10 on the second, and a message after that.
 */
using UnityEngine;
using UnityEngine.UI;

public class RubbishBin : MonoBehaviour {

    public static RubbishBin instance = null;

    /// <summary>
    /// Not persisted. Every third discard in this session calls ShowInsert.
    /// </summary>
    int adCount = 0;

    public Button Get;
    public Text Number;
    public bool hasNum = false;

    void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update () {
        // With no uses left, the label describes the next refill offer, chosen by GetTimes.
        // Otherwise it shows the remaining count.
        if (BinCount == 0 && GetTimes == 0)
        {
            Number.fontSize = 20;
            Number.text = "看广告恢复3个";
        }
        else if(BinCount == 0 && GetTimes == 1)
        {
            Number.fontSize = 20;
            if(!Player.instance.NoAD)
            {
                Number.text = "1元恢复10个\n\n<color=#6A645EFF>去除强制广告</color>";
            }else
            {
                Number.text = "1元恢复10个";
            }
        }
        else
        {
            Number.fontSize = 30;
            Number.text = "剩余: " + BinCount;
        }
	}
    
    public static int BinCount
    {
        set
        {
            PlayerPrefs.SetInt("BinCount", value);
        }
        get
        {
            // GetInt returns 0 for a missing key, so a fresh install starts with no uses and no
            // refills.
            return PlayerPrefs.GetInt("BinCount");
        }
    }

    public static int GetTimes
    {
        set
        {
            PlayerPrefs.SetInt("GetTimes", value);
        }
        get
        {
            return PlayerPrefs.GetInt("GetTimes");
        }
    }

    static void getBin1(bool result)
    {
        if (result)
        {
            // Incrementing GetTimes moves the button on to the next refill tier.
            ++GetTimes;
            BinCount += 3;
        }
    }

    static void getBin2(bool result)
    {
        if (result)
        {
            ++GetTimes;
            BinCount += 3;
        }
        else
        {
            // Shown when the fallback splash reports failure.
            TagText.Create().Set("暂无视频可观看\r\n请稍候尝试");
        }
    }

    static void getBin3(bool result)
    {
        if (result)
        {
            ++GetTimes;
            BinCount += 10;
            // Along with 10 uses, sets NoAD and calls CloseBanner and RemoveAd.
            Player.instance.NoAD = true;
            TJSingleton<LORVOTEC>.Instance.CloseBanner();
            TJSingleton<LORVOTEC>.Instance.RemoveAd();
        }
    }

    /// <summary>
    /// 垃圾桶按钮点击事件
    /// </summary>
    public void GetBin()
    {
        if (BinCount > 0)
        {
            TJSingleton<LORVOTEC>.Instance.AnalyzeEvent("delete", null);
            BinCount--;
            adCount++;
            if (adCount % 3 == 0)
            {
                TJSingleton<LORVOTEC>.Instance.ShowInsert(null);
            }
            // Plays a burst for each block of the current piece, then rolls a new piece in its
            // place.
            for (int i = 0; i < Plan.Plans[0].node.GetLength(0); i++)
            {
                Effect.Create2(Plan.Plans[0].blocks[i].blockType,Plan.Plans[0].blocks[i].transform.position);
            }
            SoundManager.Play(SoundManager.SoundType.bomb);
            Plan.Plans[0].Reflash();
        }
        else if (GetTimes == 0)
        {
            TJSingleton<LORVOTEC>.Instance.AnalyzeEvent("Dustbin", null);

            //检测当前是否有可用的激励广告，没有则尝试开屏广告
            if (TJSingleton<LORVOTEC>.Instance.IsIncentReady())
            {
                TJSingleton<LORVOTEC>.Instance.ShowIncent(getBin1);
            }
            else
            {
                Debug.Log("激励广告不可用");
                TJSingleton<LORVOTEC>.Instance.ShowSplash(getBin2);
            }
        }
        //1元垃圾桶
        else if (GetTimes == 1)
        {
            TJSingleton<LORVOTEC>.Instance.PayAndroid("1", "1元恢复10个垃圾桶", "1元恢复10个垃圾桶", getBin3);
        }
        else
        {
            TagText.Create().Set("本次游戏已全部使用完");
        }
    }

}
