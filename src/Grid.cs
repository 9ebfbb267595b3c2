/*
 * Builds a hexagon-shaped board of cells in a static 2D array. Each cell shows one block type and
 * moves itself between the static Empty and Full lists as it fills or clears. Connected cells of
 * the same type can be gathered into tempSame. SaveAll and LoadAll keep scores, the first plan's
 * blocks and every cell's state in one text file, whose path is set when a Grid wakes, and Reset
 * must build Grids before LoadAll runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;

public class Grid : MonoBehaviour
{
	public int X;
	public int Y;
	public GameObject bilinStar, materialImg, flyImg, superStuffImg;
	public Image image;
	public Block.BlockType blockType;
	private static string PlayerGridDataPath;
	public bool empty = true;
	private bool enable = true;


	public static GameObject PREFAB = null;
	public static Transform Parent = null;
	/// <summary>
	/// Indexed [row, column]; each row uses only every other column, so the unused slots stay null
	/// and every lookup checks for null.
	/// </summary>
	public static Grid[,] Grids = null;
	public static List<Grid> Empty = new List<Grid>();
	public static List<Grid> Full = new List<Grid>();
	/// <summary>
	/// Holds the result of FindSame and also serves as its visited set, so it must be cleared
	/// before each new search.
	/// </summary>
	public static List<Grid> tempSame = new List<Grid>();
	public static List<Grid> material = new List<Grid>();
	public static float W = 0, H = 0;
	public static Sprite[] ColorSprites = new Sprite[8];

	public bool Enable
	{
		get { return enable; }
		set
		{
			enable = value;
			if (value)
			{
				image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
			}
			else
			{
				image.color = new Color(image.color.r, image.color.g, image.color.b, 0.5f);
			}
		}
	}

	void Awake()
	{
		image = GetComponent<Image>();
		PlayerGridDataPath = Application.persistentDataPath + "/PlayerGridData222.txt";
	}

	/// <summary>
	/// The lists change only when emptiness flips, so repeated calls never add a cell to a list
	/// twice.
	/// </summary>
	public void SetSprite(Block.BlockType type)
	{
		image.overrideSprite = Block.BlockSprites[(int)type];
		blockType = type;
		if (type != Block.BlockType.none)
		{
			if (empty)
			{
				empty = false;
				Empty.Remove(this);
				Full.Add(this);
			}
		}
		else if (!empty)
		{
			empty = true;
			Empty.Add(this);
			Full.Remove(this);
		}
		// MaxType only ever rises here, to the highest type index placed so far.
		if ((int)type > Global.MaxType)
			Global.MaxType = (int)type;

		if (type == Block.BlockType.seven)
		{
			bilinStar.SetActive(true);
		}
		else
		{
			bilinStar.SetActive(false);
		}
		if (type != Block.BlockType.none)
		{
			image.color = Color.white;
		}
		else
		{
			image.color = Color.white;
		}
		if(type == Block.BlockType.seven)
		{
			NewPlayer.CreateStar(transform.position);
		}
	}

	/// <summary>
	/// Shows a preview sprite on empty cells only; type indexes ColorSprites, which has 8 slots.
	/// </summary>
	public void SetColor(Block.BlockType type)
	{
		if (empty)
		{
			image.color = Color.white;
			image.overrideSprite = ColorSprites[(int)type];
		}
	}

	/// <summary>
	/// Recursive search over the six neighbours in this layout (rows ±1 with columns ±1, and the
	/// same row with columns ±2) that hold the same type. Cells already in tempSame are skipped,
	/// which ends the recursion.
	/// </summary>
	public void FindSame()
	{
		if (!empty && tempSame.IndexOf(this) < 0)
		{
			tempSame.Add(this);

			int x = X - 1, y = Y - 1;
			if (!OutIndex(x, y) && Grids[x, y] != null && Grids[x, y].blockType == blockType)
				Grids[x, y].FindSame();

			x = X - 1; y = Y + 1;
			if (!OutIndex(x, y) && Grids[x, y] != null && Grids[x, y].blockType == blockType)
				Grids[x, y].FindSame();

			x = X; y = Y - 2;
			if (!OutIndex(x, y) && Grids[x, y] != null && Grids[x, y].blockType == blockType)
				Grids[x, y].FindSame();

			x = X; y = Y + 2;
			if (!OutIndex(x, y) && Grids[x, y] != null && Grids[x, y].blockType == blockType)
				Grids[x, y].FindSame();

			x = X + 1; y = Y - 1;
			if (!OutIndex(x, y) && Grids[x, y] != null && Grids[x, y].blockType == blockType)
				Grids[x, y].FindSame();

			x = X + 1; y = Y + 1;
			if (!OutIndex(x, y) && Grids[x, y] != null && Grids[x, y].blockType == blockType)
				Grids[x, y].FindSame();
		}
	}

	public static bool OutIndex(int x, int y)
	{
		return x < 0 || x > Grids.GetLength(0) - 1 || y < 0 || y > Grids.GetLength(1) - 1;
	}

	/// <summary>
	/// Row x starts at column d = |x - dia/2| and holds dia - d cells two columns apart. With dia
	/// 5, row 0 uses columns 2, 4 and 6, and row 2 uses 0 to 8. The middle row sits at y 0 and each
	/// row is centred on x 0.
	/// </summary>
	public static void Reset(int dia)
	{
		if(Grids!= null)
		{
			foreach (Grid grid in Grids)
			{
				if (grid != null)
				{
					Destroy(grid.gameObject);
				}
			}
		}
		Empty.Clear();
		Full.Clear();
		Grids = new Grid[dia, 2 * dia - 1];
		for (int x = 0, middle = dia / 2; x < dia; x++)
		{
			for (int i = 0, d = Mathf.Abs(x - middle); i < dia - d; i++)
			{
				Grids[x, d + i * 2] = Instantiate(PREFAB, Vector3.up * (middle - x) * H + Vector3.left * (middle - d * 0.5f - i) * W, Quaternion.identity).GetComponent<Grid>();

				Grids[x, d + i * 2].transform.SetParent(Parent, false);
				Grids[x, d + i * 2].X = x;
				Grids[x, d + i * 2].Y = d + i * 2;

				// Added here because new cells start empty, so SetSprite(none) below does not
				// touch the lists.
				Empty.Add(Grids[x, d + i * 2]);
				Grids[x, d + i * 2].SetSprite(Block.BlockType.none);
			}
		}
	}

	public static void SaveAll()
	{
		// Marks that the file carries the relive and bin lines, which LoadAll reads only when this
		// value is above 0.
		VersionCode = 1;
		using StreamWriter sw = File.CreateText(PlayerGridDataPath);
		sw.WriteLine(Global.Score);
		sw.WriteLine(Global.Star);
		sw.WriteLine(Global.ReliveCount);
		sw.WriteLine(RubbishBin.BinCount);
		sw.WriteLine(RubbishBin.GetTimes);
		string str = null;
		if (Plan.Plans[0].node != null)
		{
			for (int i = 0; i < Plan.Plans[0].node.GetLength(0); i++)
			{
				// Each block is written as node x|node y|type, plus the material sprite's name and
				// Plan.index when its material image is shown.
				str = str + Plan.Plans[0].node[i, 0] + "|" + Plan.Plans[0].node[i, 1] + "|" + (int)Plan.Plans[0].blocks[i].blockType;
				if(Plan.Plans[0].blocks[i].materialImg.activeSelf)
				{
					str = str + "|" + (Plan.Plans[0].blocks[i].materialImg.GetComponent<Image>().sprite.ToString().Split(' '))[0] + "|" + Plan.index;
				}
				str += " ";
			}
		}
		// Entries are joined with 'n', as in 0|0|3n1|0|2; a plan with no node writes an empty
		// line.
		sw.WriteLine(str?.Trim().Replace(' ', 'n'));
		str = null;
		foreach (Grid grid in Grids)
		{
			if (grid != null)
			{
				if(material.Contains(grid))
				{
					// Cells in material get flag 1 plus their fly and material sprite names, and
					// other cells get flag 0; records are then joined with 'g'.
					str = str + grid.X + "|" + grid.Y + "|" + (int)grid.blockType + "|" +1+ "|" + (grid.flyImg.GetComponent<Image>().sprite.ToString().Split(' '))[0];
					str = str + "|" + (grid.materialImg.GetComponent<Image>().sprite.ToString().Split(' '))[0];
					str += " ";
				}
				else
				{
					str = str + grid.X + "|" + grid.Y + "|" + (int)grid.blockType + "|" + 0;
					str += " ";
				}

			}
		}
		// Written without a newline, so LoadAll can read it with ReadToEnd.
		sw.Write(str.Trim().Replace(' ', 'g'));
		sw.Close();
	}
	static int VersionCode
	{
		get { return PlayerPrefs.GetInt("VersionCode"); }
		set { PlayerPrefs.SetInt("VersionCode", value); }
	}
	public static void LoadAll()
	{
		if (!File.Exists(PlayerGridDataPath))
		{
			NewPlayer.isNew = true;
			Debug.Log("not have file");
			return;
		}
		using StreamReader sr = File.OpenText(PlayerGridDataPath);
		Global.AddScore(int.Parse(sr.ReadLine()));
		Global.Star = int.Parse(sr.ReadLine());
		if(VersionCode > 0)
		{
			Global.ReliveCount = int.Parse(sr.ReadLine());

			RubbishBin.BinCount = int.Parse(sr.ReadLine());
			RubbishBin.GetTimes = int.Parse(sr.ReadLine());
			if(RubbishBin.BinCount == 0)
			{
				RubbishBin.instance.hasNum = true;
			}
		}

		string str = sr.ReadLine();
		string[] allstr = str.Split('n');
		int[,] node = new int[allstr.Length, 2];
		for (int i = 0; i < allstr.Length; i++)
		{
			string[] li = allstr[i].Split('|');
			node[i, 0] = int.Parse(li[0]);
			node[i, 1] = int.Parse(li[1]);
			Plan.Plans[0].blocks[i].SetType((Block.BlockType)int.Parse(li[2]));
			if (li.Length > 3 && !Launch.restart)
			{
				Plan.Plans[0].blocks[i].ChangeImg(Resources.Load<Sprite>("Image/Stuff/" + li[3]));
				Plan.Plans[0].blocks[i].ShowImg();
				Plan.hasMaterial = true;
				Plan.blockHasMaterial = true;
				Plan.materialBlock = i;
				Plan.index = int.Parse(li[4]);
			}
		}
		Plan.Plans[0].node = node;
		Plan.Plans[0].refresh();

		str = sr.ReadToEnd();
		string[] allstr2 = str.Split('g');
		foreach (string item in allstr2)
		{
			string[] li = item.Split('|');
			Grids[int.Parse(li[0]), int.Parse(li[1])].SetSprite((Block.BlockType)int.Parse(li[2]));
			// Records with flag 1 restore both images and add the cell back to material.
			if (li[3] == "1")
			{
				Grids[int.Parse(li[0]), int.Parse(li[1])].ChangeImg(Resources.Load<Sprite>("Image/Stuff/" + li[4]), Resources.Load<Sprite>("Image/Stuff/" + li[5]));

				Grids[int.Parse(li[0]), int.Parse(li[1])].ShowImg();
				material.Add(Grids[int.Parse(li[0]), int.Parse(li[1])]);


			}
		}
		sr.Close();
	}
	public void ChangeImg(Sprite fly, Sprite material)
	{
		flyImg.GetComponent<Image>().sprite = fly;
		flyImg.transform.localPosition = Vector3.zero;
		materialImg.GetComponent<Image>().sprite = material;
		materialImg.transform.localPosition = Vector3.zero;
	}
	public void HideImg()
	{
		materialImg.SetActive(false);
	}
	public void ShowImg()
	{
		materialImg.transform.localScale = Vector3.one;
		materialImg.transform.localPosition = Vector3.zero;
		materialImg.SetActive(true);
	}
}
