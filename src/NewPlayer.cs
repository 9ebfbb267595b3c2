/*
 * Runs a scripted tutorial for new players and a one-time hint for the first star, each tracked by
 * a PlayerPrefs key. The tutorial coroutine waits on a static step counter that Next advances, and
 * at each stage it enables one target cell and loads plan 0. canDrag and canRotate record which
 * input the tutorial allows. When the tutorial ends it restores the board and starts the next
 * guide.
 */
using UnityEngine;
using System.Collections;

public class NewPlayer : MonoBehaviour
{
	public static bool canDrag = true;
	public static bool canRotate = true;
	public static bool isJiaoChengRotate = false;
	static NewPlayer instance;

	public GameObject resetButton;
	public static GameObject ResetButton;
	void Awake()
	{
		instance = this;
		ResetButton = resetButton;
	}
	/// <summary>
	/// A missing key reads 0, so both flags start true until they are set false.
	/// </summary>
	public static bool fristStar
	{
		get { return PlayerPrefs.GetInt("fristStar") > 0 ? false : true; }
		set
		{
			if (value)
				PlayerPrefs.SetInt("fristStar", 0);
			else
				PlayerPrefs.SetInt("fristStar", 1);
		}
	}

	public static bool isNew
	{
		get { return PlayerPrefs.GetInt("NewPlayer") > 0 ? false : true; }
		set
		{
			if (value)
				PlayerPrefs.SetInt("NewPlayer", 0);
			else
				PlayerPrefs.SetInt("NewPlayer", 1);
		}
	}
	/// <summary>
	/// New players get the tutorial. If the star hint is already done, this object and the hand are
	/// removed; otherwise the hand pauses until a star appears.
	/// </summary>
	void Start ()
	{
		if(isNew)
		{
			StartCoroutine(jiaocheng());
		}
		else if(!fristStar)
		{
			Destroy(gameObject);
			TipHand.instance.Remove();
		}
		else
		{
			TipHand.instance.Pause();
		}
	}
	
	IEnumerator jiaocheng()
	{
		resetButton.SetActive(false);
		RubbishBin.instance.gameObject.SetActive(false);
		isJiaoChengRotate = true;
		canRotate = false;
		// Every cell is dimmed, then only the target cell is enabled again.
		foreach (Grid grid in Grid.Grids)
		{
			if (grid != null)
			{
				grid.Enable = false;
			}

		}
		Grid.Grids[3, 6].Enable = true;
		yield return new WaitForSeconds(0.1f);
		Plan.Plans[0].blocks[0].SetType(Block.BlockType.one);
		Plan.Plans[0].node = Plan.GetPlanType(3);
		Plan.Plans[0].refresh();
		TipHand.instance.DoMove(Plan.Plans[0].transform.position, Grid.Grids[3, 6].transform.position,2,true);
		while (step < 1)
		{
			yield return 1;
		}
		Grid.Grids[3, 8].Enable = true;
		Plan.Plans[0].blocks[0].SetType(Block.BlockType.one);
		Plan.Plans[0].node = Plan.GetPlanType(3);
		Plan.Plans[0].refresh();
		TipHand.instance.DoMove(Plan.Plans[0].transform.position, Grid.Grids[3, 8].transform.position, 2, true);
		while (step < 2)
		{
			yield return 1;
		}
		Grid.Grids[4, 7].Enable = true;
		Plan.Plans[0].blocks[0].SetType(Block.BlockType.two);
		Plan.Plans[0].node = Plan.GetPlanType(3);
		Plan.Plans[0].refresh();
		TipHand.instance.DoMove(Plan.Plans[0].transform.position, Grid.Grids[4, 7].transform.position, 2, true);
		while (step < 3)
		{
			yield return 1;
		}
		// Stage four allows rotation but not dragging, and clicks a hint once a second until Next
		// is called again; dragging returns for stage five.
		Plan.Plans[0].NewPlayerSetStuff();
		canRotate = true;
		canDrag = false;
		Grid.Grids[3, 4].Enable = true;
		Grid.Grids[4, 5].Enable = true;
		Plan.Plans[0].blocks[0].SetType(Block.BlockType.two);
		Plan.Plans[0].blocks[1].SetType(Block.BlockType.one);
		Plan.Plans[0].node = Plan.GetPlanType(2);
		Plan.Plans[0].refresh();
		while(step < 4 )
		{
			TipHand.instance.DoClick(Plan.Plans[0].transform.position,0.5f);
			yield return new WaitForSeconds(1);
		}
		canDrag = true;
		while(step<5)
		{
			yield return 1;
		}
		TipHand.instance.Pause();
		yield return new WaitForSeconds(1);
		foreach (Grid grid in Grid.Grids)
		{
			if (grid != null)
			{
				grid.Enable = true;
			}

		}
		Destroy(gameObject);
		isNew = false;
		RubbishBin.instance.gameObject.SetActive(true);
		resetButton.SetActive(true);
		Player.instance.StartGuide(2);
	}
	/// <summary>
	/// Never reset, so the stage thresholds 1 to 5 assume one Next call per stage from process
	/// start.
	/// </summary>
	static int step = 0;
	public static void Next()
	{
		step++;
	}


	public static void OnDragStart()
	{
		if (instance != null)
		{
			TipHand.instance.Hide();
		}

	}
	public static void OnDragEnd()
	{
		if(instance != null)
		{
			TipHand.instance.Show();
		}
	}


	static int starClickCount = 0;
	/// <summary>
	/// Blocks dragging and hides the reset button, then clicks a hint each second until StarClick
	/// counts a click.
	/// </summary>
	static IEnumerator waitStarClick(Vector3 position)
	{
		ResetButton.SetActive(false);
		canDrag = false;
		while(starClickCount<1)
		{
			TipHand.instance.DoClick(position, 0.5f);
			yield return new WaitForSeconds(1);
		}
		canDrag = true;
		ResetButton.SetActive(true);
	}
	/// <summary>
	/// Starts the hint only while the first-star flag is still set.
	/// </summary>
	public static void CreateStar(Vector3 position)
	{
		if(fristStar)
		{
			EffectTimer.Do(waitStarClick(position));
		}
	}
	public static void StarClick()
	{
		if(fristStar)
		{
			fristStar = false;
			starClickCount++;
			TipHand.instance.Remove();
			Destroy(instance);
		}
	}
}
