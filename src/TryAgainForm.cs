/*
 * A form shown after a game ends, offering to restart or continue. Start fills the info text with
 * the score and hides the continue button once a relive has been used. TryAgain closes this form
 * and the game-over form and resets the game, and GameGo runs a coroutine that clears about a
 * third of the filled grid cells one by one.
 */
using UnityEngine;
using UnityEngine.UI;

public class TryAgainForm:Form {
	public static TryAgainForm instance = null;
	public static GameObject PREFAB;
	public Text Info;
	public GameObject GoesOnButton;

    private const string url = "http://a.app.qq.com/o/simple.jsp?pkgname=com.belvinia.sixcorner";//跳转到

    public string[] ShareTexts = new string[]{
        "这游戏有剧毒！＃六角拼拼＃，可以玩到地老天荒！不能就我一个人中毒！哈哈哈哈",
        "给你们安利一个超好玩的游戏，＃六角拼拼＃，在它面前什么2048简直弱爆了，哈哈哈哈！",
        "啊哈哈哈哈，上厕所千万别玩这游戏，＃六角拼拼＃但还是要安利给你们！",
        "＃六角拼拼＃，社会主义起床的绊脚石，玩到昏厥！哈哈哈哈哈",
        "这游戏可以玩到世界尽头 ＃六角拼拼＃，安利给大家 ！一定要玩！哈哈哈",
        "给你们安利一个超好玩的游戏，＃六角拼拼＃风靡朋友圈，明星都在玩的游戏！"
    };

    void Awake() {
		base.Awake();
		instance = this;
		

    }
	
	// Use this for initialization
	void Start () {
		
		Info.text = "我在六角拼拼中得了<color=#ff5500>"+Global.Score+"</color>分，真是太棒了，再练练就是炉火纯青啦！";
		// Post-increment: the first opening sees 0 and keeps the button, while later openings see
		// 1 or more and hide it.
		if (Global.ReliveCount++ > 0) {
			GoesOnButton.SetActive(false);
		}
	}

	public void TryAgain() {
		Close();
		OverInfoForm.instance.Close();
		Global.Reset();
	}
	
	public static void GameGo() {
		EffectTimer.Do(goeson());
	}
	
	public void GoesOn() {
		Close();
	}
	
	private static System.Collections.IEnumerator goeson() {
		// The count is read once: 30 filled cells give 10 passes, each picking a random cell from
		// Grid.Full 0.05 s apart.
		for (int i = Grid.Full.Count / 3; i > 0; i--) {
			
			Grid g = Grid.Full[Random.Range(0, Grid.Full.Count)];
			if (Grid.material.Contains(g)) {
				Grid.material.Remove(g);
				g.HideImg();
			}
			Effect.Create2(g.blockType, g.transform.position);
			g.SetSprite(Block.BlockType.none);
			yield return new WaitForSeconds(0.05f);
		}
		Plan.Plans[0].Reflash();
		Grid.SaveAll();
	}
	
	public static void Create() {
		// Instantiates only when no instance exists; the new form sets instance in its Awake.
		if (instance == null) {
			Instantiate(PREFAB);
		}
	}
	
	public void Share() {
    }
}
