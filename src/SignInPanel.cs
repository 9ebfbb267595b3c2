/*
 * Seven-day sign-in panel. OnInit finds the child roots named 1 to 7, shows each day's claimed or
 * claimable marker from CheckDayState, and binds each Get button to Sign. Sign asks Player.SignIn
 * for a sign-in. Its callback receives the running day count, shows an ad from the second day on,
 * grants that day's SignInfo coin and items, marks the day claimed and hides the main panel's
 * sign-in button once seven days are reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignInPanel : PanelLogic
{
    enum DayState
    { 
        signed,
        canSign,
        canNotSign
    }

    GameObject[] signRoot;
    /// <summary>
    /// Read once in OnInit and not refreshed afterwards.
    /// </summary>
    bool signState;

    public SignInPanel() : base("SignInPanel")
    { }

    #region Override

    protected override void OnInit()
    {
        BindButton("CloseBtn", () =>
        {
            HideSelf();
        });

        signRoot = new GameObject[7];
        signState = Player.instance.CheckTodaySignInState();
        for (int i = 0; i < signRoot.Length; i++)
        {
            signRoot[i] = gameObject.FindChild(UtilTools.StringBuilder(i + 1));

            // A fresh local on each pass, so each button's lambda captures its own day root and
            // not the loop variable.
            GameObject dayRoot = signRoot[i];
            DayState daystate = CheckDayState(i);

            dayRoot.FindChild("HasGet").SetActive(daystate == DayState.signed);
            dayRoot.FindChild("Get").SetActive(daystate == DayState.canSign);

            BindButton(dayRoot.FindChild<Button>("Get"), () =>
            {
                Sign(dayRoot);
            }, ButtonAniType.shake, true);
        }
    }

    protected override void OnOpen(object[] showParams)
    {
        base.Open(showParams);
    }

    protected override void OnClose(bool pushSelf)
    {
    }

    #endregion

    void Sign(GameObject root)
    {
        // No further sign-ins once seven days are recorded.
        if (Player.instance.SignDay >= 7)
            return;

        Player.instance.SignIn((days) =>
        {
            // The else belongs to the inner if, so day 1 shows no ad; from day 2 a rewarded ad is
            // shown if ready, otherwise a splash ad.
            if (days != 1)
                if (LORVOTEC.Instance.IsIncentReady())
                {
                    LORVOTEC.Instance.ShowIncent();
                }
                else
                {
                    Debug.Log("激励广告不可用");
                    LORVOTEC.Instance.ShowSplash();
                }

            // Maps the count to a template day from 1 to 7: 8 gives 1, and 7 gives 0, which
            // becomes 7.
            int toDay = days % 7;
            if (toDay == 0)
                toDay = 7;

            SignInfo data = TemplateManager.GetTemplateData<SignInfoData>().GetTemplate(toDay);
            Umeng.GA.Bonus(data.Coin, Umeng.GA.BonusSource.Source3);
            UIManager.CreatePanel<AwardPanel>(true,"coin:"+ data.Coin, data.Items);

            root.FindChild("HasGet").SetActive(true);
            root.FindChild("Get").SetActive(false);

            MainPanel mainPanel = UIManager.GetPanelScript<MainPanel>();
            if (days >= 7)
            {
                mainPanel.gameObject.FindChild("SignInBtn").SetActive(false);
            }
        });
    }

    /// <summary>
    /// Index is 0-based and compared with SignDay mod 7. With SignDay 3 and no sign-in today, days
    /// 0 to 2 are signed, day 3 can be signed and days 4 to 6 cannot. After today's sign-in nothing
    /// is claimable.
    /// </summary>
    DayState CheckDayState(int index)
    {
        if (!Player.instance.CheckTodaySignInState())
        {
            if (index == Player.instance.SignDay % 7)
            {
                return DayState.canSign;
            }
            else if (index < Player.instance.SignDay % 7)
            {
                return DayState.signed;
            }
            else
            {
                return DayState.canNotSign;
            }
        }
        else
        {
            if (index < Player.instance.SignDay % 7)
            {
                return DayState.signed;
            }
            else
            {
                return DayState.canNotSign;
            }
        }
    }

    /// <summary>
    /// One-based current day: with SignDay 3 this returns 4 before today's sign-in and 3 after it.
    /// </summary>
    int GetToDay()
    {
        int toDay = Player.instance.SignDay % 7;
        if (Player.instance.CheckTodaySignInState())
            return toDay;
        return toDay + 1;
    }
}
