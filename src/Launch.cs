/*
 * Bootstraps the game: sets a 45 fps target, adds TimerManager, and initialises pools and UI. Once
 * templates load, it initialises the player, shows the loading panel and loads atlases before
 * calling GameStart. It also writes the icon and share textures to persistent storage as PNG
 * files, saves player data on pause and quit, and routes Escape to a quit call.
 */
using System.IO;
using UnityEngine;

public class Launch:MonoBehaviour {


    public static bool restart = false;
    private bool hasPause = false;

    public Texture2D Icon;
    public Texture2D ShareImage;
    public static string IconPath;
    public static string ImagePath;

    void Awake() {
		Application.targetFrameRate = 45;
        gameObject.AddComponent<TimerManager>();
        PoolManagerUtils.Init();
        UIManager.Init();
        // Player setup and the loading panel wait for TemplateManager's callback, so they run only
        // after templates are ready.
        TemplateManager.Init(() => {
            Player.Init();
            UIManager.CreatePanel<LoadingPanel>();
            gameObject.AddComponent<AtlasManager>().Init(GameStart);
        });
        //保存图标到本地
        IconPath = Application.persistentDataPath + "/Icon.png";
        File.WriteAllBytes(IconPath, Icon.EncodeToPNG());
        //保存分享图到本地
        ImagePath = Application.persistentDataPath + "/ShareImage.png";
        File.WriteAllBytes(ImagePath, ShareImage.EncodeToPNG());
    }

    void Start() {
		LORVOTEC.Instance.AnalyzeEventBegin("Checkpoint");
    }

    private void GameStart() {
        var startState = PlayerPrefs.GetInt("restart");
        // Any nonzero "restart" pref means restart; a missing key reads as 0.
        if (startState == 0) {
            restart = false;
        }
        else {
            restart = true;
        }
    }

	private void OnApplicationQuit () {

		LORVOTEC.Instance.AnalyzeEventEnd("Checkpoint");
        if (Player.instance != null) {
		    Player.instance.SaveData();
        }
        PlayerPrefs.SetString("PauseTime", string.Empty);
    }

    private void OnApplicationPause(bool state) {
        if (state && Player.instance != null) {
            Player.instance.SaveData();
        }
    }

    void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			LORVOTEC.Instance.QuitGame();
		}
	}
}
