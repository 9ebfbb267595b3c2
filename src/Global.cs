/*
 * Holds the game-wide session state and two values stored in PlayerPrefs, and fills other classes'
 * static fields from scene assets. Awake copies the sprite tables and prefabs, works out the cell
 * sizes and resets the session. Start then loads the saved board, except for new players, before
 * calling GamePanel.AfterLoadAll. AddScore raises Score and the record. While isGame is set, the
 * board is saved when focus is lost, on quit, and on Back.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class Global : MonoBehaviour
{
	//区分连续放置的类型，1最好，2很好，3优秀，4干得漂亮
	public static int MaxType = 3;
	//评分
	public static int Rate = 1;
	/// <summary>
	/// Reads and writes PlayerPrefs on every access. GetInt returns 0 when the key is absent, so
	/// the first record is any positive score.
	/// </summary>
	public static int MaxScore
	{
		get
		{
			return PlayerPrefs.GetInt("MaxScore");
		}
		set
		{
			PlayerPrefs.SetInt("MaxScore", value);
		}
	}

	//当前得分
	public static int Score = 0;
	//拼图
	public static int Rank = 0;
	//星星
	public static int Star = 0;
	//当前游戏关卡
	public static int gameLevel = 0;
	//是否有破纪录
	public static bool highScore = false;
	//使用复活次数
	public static int ReliveCount
	{
		get
		{
			return PlayerPrefs.GetInt("ReliveCount");
		}
		set
		{
			PlayerPrefs.SetInt("ReliveCount", value);
		}
	}
	//Prefab
	public GameObject GridPrefab;
	public Transform GridParent;
	public GameObject BlockPrefab;
	public GameObject EffectPrefab;
	public GameObject ScroePrefab;
	public GameObject OverInfoPrefab;
	public GameObject TryAgainPrefab;
	public GameObject SharePrefab;
	public GameObject TagTextPrefab;
	public GameObject TipGridFormPrefab;
	//爆炸特效
	public GameObject BombPrefab1;
	public GameObject BombPrefab2;
	public GameObject BombPrefab3;

	public GameObject reset;

	public Sprite[] BlockSprite;
	public Sprite[] ColorSprite;
	public Sprite[] EffectSprite;

	public static bool isGame = false;

	//分数变化事件
	public static Action<int> scoreChange = null;

	public static string ShareImageName { get; set; }

	public Image shareSprite;

	private void Awake()
	{
		reset.SetActive (true);
		// Each inspector array needs at least eight entries to fill the eight-slot static tables.
		for (int i = 0; i < 8; i++)
		{
			Block.BlockSprites[i] = this.BlockSprite[i];
			Grid.ColorSprites[i] = this.ColorSprite[i];
			Effect.EffectSprites[i] = this.EffectSprite[i];
		}

		TagText.PREFAB = this.TagTextPrefab;
		TryAgainForm.PREFAB = this.TryAgainPrefab;
		OverInfoForm.PREFAB = OverInfoPrefab;
		ScoreTag.PREFAB = ScroePrefab;
		Effect.PREFAB = this.EffectPrefab;
		Block.PREFAB = this.BlockPrefab;
		TipGridForm.PREFAB = this.TipGridFormPrefab;

		// Width is scaled by 11/10 and height by 85/100. With sizeDelta 100 and lossyScale 0.5, W
		// = 55 and H = 42.5.
		Block.W = BlockPrefab.GetComponent<RectTransform>().sizeDelta.x * BlockPrefab.transform.lossyScale.x * 11 / 10;
		Block.H = BlockPrefab.GetComponent<RectTransform>().sizeDelta.y * BlockPrefab.transform.lossyScale.y * 85 / 100;
		Grid.PREFAB = this.GridPrefab;
		Grid.Parent = this.GridParent;
		Grid.W = GridPrefab.GetComponent<RectTransform>().sizeDelta.x * GridPrefab.transform.lossyScale.x * 11 / 10;
		Grid.H = GridPrefab.GetComponent<RectTransform>().sizeDelta.y * GridPrefab.transform.lossyScale.y * 85 / 100;

		Effect.Bomb1 = this.BombPrefab1;
		Effect.Bomb2 = this.BombPrefab2;
		Effect.Bomb3 = this.BombPrefab3;

		// Reset runs in Awake, so the session is cleared before Start loads anything.
		Reset ();
	}

	private void Start()
	{		
			Global.isGame = true;
		// New players skip Grid.LoadAll, so no saved board is restored for them.
		if (NewPlayer.isNew) {
			GamePanel.instance.AfterLoadAll ();
		} else {
			Grid.LoadAll ();
			GamePanel.instance.AfterLoadAll ();
		}
	}

	/// <summary>
	/// scoreChange gets the new total before the record check. With MaxScore 100 and Score 95,
	/// AddScore(10) sets Score and MaxScore to 105 and highScore to true. highScore then stays true
	/// until Reset.
	/// </summary>
	public static void AddScore(int s)
	{
		Global.Score += s;
		if (Global.scoreChange != null)
		{
			Global.scoreChange(Global.Score);
		}
		if (Global.MaxScore < Global.Score) {
			Global.highScore = true;
			Global.MaxScore = Global.Score;
		}
	}

	private void OnDestroy()
	{
	}

	//重置
	public static void Reset()
	{

		// Before the grid is reset, each filled cell gets a Create2 fade so its block visibly
		// vanishes. Grids can still be null on the first call.
		if (Grid.Grids != null)
		{
			//重置放置点
			Grid g;
			Grid[,] grids = Grid.Grids;
			int rows = grids.GetLength(0);
			int columns = grids.GetLength(1);
			for (int i = 0; i < rows; i++)
			{
				for (int j = 0; j < columns; j++)
				{
					g = grids[i, j];
					if (g != null && g.empty == false)
					{
						Effect.Create2(g.blockType, g.transform.position);
					}
				}
			}
		}

		//重置网格
		Grid.Reset(7);
		//重置信息
		Global.Score = 0;
		// ReliveCount is written to PlayerPrefs here, so the reset is stored, not only held in
		// memory.
		Global.Star = 0;
		Global.MaxType = 3;
		Global.ReliveCount = 0;
		RubbishBin.BinCount = 3;
		RubbishBin.GetTimes = 0;
		ClearShareImage();
		Global.highScore = false;
	}

	/// <summary>
	/// state is false when the application loses focus, which is when the board is saved.
	/// </summary>
	private void OnApplicationFocus(bool state)
	{
		if (Global.isGame && !state)
		{
			Grid.SaveAll ();
		}
	}

	private void OnApplicationQuit()
	{
		if (Global.isGame)
		{
			Grid.SaveAll ();
		}
	}
		
	/// <summary>
	/// 重新开始
	/// </summary>
	public void ReStart()
	{
		Reset ();
	}

	/// <summary>
	/// 退出
	/// </summary>
	public void Back()
	{
		if (Global.isGame)
		{
			Grid.SaveAll ();
		}
		GamePanel.instance.Back();
	}

    public static void ClearShareImage()
    {
        // Null and empty names are checked first, so File.Exists only sees a real name.
        if (Global.ShareImageName != null && Global.ShareImageName.Length > 0 && File.Exists(Global.ShareImageName))
        {
            File.Delete(Global.ShareImageName);                    
        }
    }
		

}
