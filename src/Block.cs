/*
 * Holds one block's look. Its type picks a sprite from the shared BlockSprites table, and callers
 * switch a child material image and a background light on or off. The static PREFAB, sprites, W
 * and H are filled in by Global.Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Block : MonoBehaviour
{
	//Prefab路径
	public static GameObject PREFAB = null;

	//图片
	public static Sprite[] BlockSprites = new Sprite[8];

	//宽高
	public static float W = 0;
	public static float H = 0;

	//方块布局
	public Plan plan;

	//网格
	public Grid grid;

	//颜色
	private Color color;

	//方块ID
	public int ID;

	//图片
	public Image image;
	public Block.BlockType blockType;

	/// <summary>
	/// Each numeric value is cast to int to index the sprite tables. s is another name for seven
	/// and superS for all, so they are equal values and not separate cases.
	/// </summary>
	public enum BlockType {
		none = 0,
		one = 1,
		two = 2,
		three = 3,
		four = 4,
		five = 5,
		six = 6,
		seven = 7,
		s = seven,
		superS = all,
		all = 8
	}

	public GameObject materialImg;
	public GameObject bgLight;

	/// <summary>
	/// The Image is cached in Awake rather than Start, so SetType can be called right after
	/// Instantiate.
	/// </summary>
	private void Awake()
	{
		image = GetComponent<Image>();
	}

	void Start()
	{

	}

	//设置颜色
	private void SetColor(Color c)
	{
		this.image.color = c;
		// Keeps a copy of the colour at half the given alpha; the image itself gets the full
		// colour.
		this.color = new Color(c.r, c.g, c.b, c.a * 0.5f);
	}

	//设置类型
	public void SetType(BlockType type)
	{
		this.blockType = type;
		// Global.Awake must have filled BlockSprites before this index lookup.
		this.image.sprite = BlockSprites[(int)type];
	}

	public void ChangeImg(Sprite sp){
		materialImg.GetComponent<Image> ().sprite = sp;
	}

	public Sprite GetImg(){
		return materialImg.GetComponent<Image> ().sprite;
	}

	public void HideImg(){
		materialImg.SetActive (false);
	}

	public void ShowImg(){
		// Unlike ShowRotateImg, this re-centres the image before showing it, which drops any
		// earlier offset.
		materialImg.transform.localPosition = Vector3.zero;
		materialImg.SetActive (true);
	}

	public void ShowRotateImg(){
		materialImg.SetActive (true);
	}

	public void RotateImg(){
	}

	public void LightOn(){
		bgLight.SetActive (true);
	}

	public void LightOff(){
		bgLight.SetActive (false);
	}
}
