/*
 * Level-selection dialog with five buttons. The chosen level is kept in the static level field and
 * shown by tinting its button. StartGame saves the level to the "level" key and starts the game
 * through MainPanel, asking for confirmation first when it differs from the stored "gameLevel".
 * ClosePanel saves the level and rewrites the LevelBtn label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelPanel : PanelLogic
{
    public static int level;
    private Color selectedColor;
    private Image lastImage;

    public LevelPanel() : base("LevelPanel")
    {
    }

    protected override void OnInit()
    {
        BindButton("StartBtn", () => {
            StartGame();
        });
        BindButton("CloseBtn", () => {
            ClosePanel();
        });
        BindButton("Level1Btn", () => {
            ChooseLevel("Level1Btn");
        });
        BindButton("Level2Btn", () => {
            ChooseLevel("Level2Btn");
        });
        BindButton("Level3Btn", () => {
            ChooseLevel("Level3Btn");
        });
        BindButton("Level4Btn", () => {
            ChooseLevel("Level4Btn");
        });
        BindButton("Level5Btn", () => {
            ChooseLevel("Level5Btn");
        });
    }

    protected override void OnOpen(params object[] showParams)
    {
        Open(showParams);
        SoundManager.Play(SoundManager.SoundType.openWindow);
        selectedColor = new Color(254f / 255, 197f / 255, 46f / 255);
        // Preselects the saved level, defaulting to 1; a saved 3 selects "Level3Btn".
        ChooseLevel("Level" + PlayerPrefs.GetInt("level", 1) + "Btn");
    }

    /// <summary>
    /// This empty override never calls base.OnClose.
    /// </summary>
    protected override void OnClose(bool pushSelf = true)
    {

    }

    private void StartGame()
    {
        PlayerPrefs.SetInt("level", level);
        MainPanel mp = UIManager.GetPanelScript<MainPanel>();
        if (level != PlayerPrefs.GetInt("gameLevel", 1))
        {
            // The game starts and the panel hides only inside the confirm callback.
            DialogPanel.ShowDialog("SelectDialog", "提示", "切换等级会丢失上一次游戏的进度，确认进入游戏？", ()=> { mp.StartGame(); HideSelf(); });
        }
        else
        {
            mp.StartGame();
            HideSelf();
        }
    }

    private void ClosePanel()
    {
        PlayerPrefs.SetInt("level", level);
        SetLevel();
        HideSelf();
    }

    private void ChooseLevel(string btnName)
    {
        // "Level3Btn".Split('B')[0] gives "Level3", and .Split('l')[1] gives "3".
        int click_level = int.Parse(btnName.Split('B')[0].Split('l')[1]);
        // Levels above Player.instance.MaxLevel return early, so both the highlight and level stay
        // unchanged.
        if (click_level>Player.instance.MaxLevel)
        {
            LevelInfo levelTemplate = TemplateManager.GetTemplateData<LevelInfoData>().GetTemplate(click_level - 1);
            return;
        }
        if (lastImage != null)  lastImage.color = Color.white;
        level = click_level;
        lastImage = gameObject.FindChild<Image>(btnName);
        lastImage.color = selectedColor;
    }

    private void SetLevel()
    {
        // Rereads the saved level; a value outside 1 to 5 leaves the label text as it was.
        level = PlayerPrefs.GetInt("level", 1);
        Text levelText = GameObject.Find("LevelBtn").GetComponentInChildren<Text>();
        switch (level)
        {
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
        }
    }
}
