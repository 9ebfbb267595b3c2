/*
 * Keeps a static hexagonal mirror of the game board for the share picture. Reset destroys any old
 * cells and instantiates PREFAB cells under Parent in offset rows. Refresh copies each Grid cell's
 * block type onto the cell with the same X and Y. PREFAB, Parent, W and H must be set before
 * Reset, and Reset must run before Refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class ShareTextureGrid : MonoBehaviour {
    public static GameObject PREFAB = null;
    public static Transform Parent = null;
    /// <summary>
    /// Sized dia by 2*dia-1; only cells placed by Reset are filled and every other slot stays null.
    /// </summary>
    public static ShareTextureGrid[,] Grids = null;
    public static float W = 0, H = 0;

    public int X;
    public int Y;

    public static Sprite[] ColorSprites = new Sprite[8];//8种方块颜色

    public Image image;

    public Block.BlockType blockType;


    void Awake()
    {
        image = GetComponent<Image>();
    }

    public void SetSprite(Block.BlockType type)
    {
        image.overrideSprite = Block.BlockSprites[(int)type];
        image.color = Color.white;
        blockType = type;
    }

    /// <summary>
    /// 是否超出数组
    /// </summary>
    public static bool OutIndex(int x,int y)
    {
        // True when (x, y) falls outside the array bounds; a slot inside the bounds can still be
        // null.
        return x < 0 || x > Grids.GetLength(0)-1 || y < 0 || y > Grids.GetLength(1)-1;
    }

    /// <summary>
    /// 重置网格 dia方块直径
    /// </summary>
    public static void Reset(int dia)
    {
        //销毁旧的网格对象
        if (Grids != null)
        {
            foreach (ShareTextureGrid grid in Grids)
            {
                if (grid != null)
                {
                    // Unity destroys at the end of the frame, so old cells remain visible until
                    // then even though Grids is replaced at once.
                    GameObject.Destroy(grid.gameObject);
                }
            }
        }
        //创建新的网格对象
        Grids = new ShareTextureGrid[dia, 2 * dia - 1];

        int x = 0, y;
        int halfDia = dia / 2;
        for (; x < dia; x++)
        {
            // Rows further from the middle start further right and hold fewer cells, stepping y by
            // 2. With dia 7 (halfDia 3), row 0 gets y = 3, 5, 7, 9 and row 3 gets y = 0, 2, …, 12,
            // for 37 cells in total.
            int leftY = Mathf.Abs(x - halfDia);
            for (int z = 0; z < dia - leftY; z++)
            {
                y = leftY + z * 2;
                // Row x sits (halfDia-x)*H above centre, and each leftY step shifts the row half a
                // cell width. With dia 7, row 0, z 0 lands 1.5*W left of centre, and row 3, z 0
                // lands 3*W left.
                Vector3 pos = Vector3.up * (halfDia - x) * H + Vector3.left * (halfDia - leftY * 0.5f - z) * W;

                Grids[x, y] = GameObject.Instantiate(PREFAB, pos, Quaternion.identity).GetComponent<ShareTextureGrid>();
                Grids[x, y].transform.SetParent(Parent,false);
                Grids[x, y].X = x;
                Grids[x, y].Y = y;
            }
        }
    }

    /// <summary>
    /// 根据网格当前状态刷新网格显示
    /// </summary>
    public static void Refresh()
    {
        if (Grid.Grids != null)
        {
            foreach (Grid grid in Grid.Grids)
            {
                if (grid != null)
                {
                    // Depends on Grid.Grids using the same X/Y layout; a Grid cell whose position
                    // has no counterpart here would index a null slot or go out of range.
                    Grids[grid.X, grid.Y].SetSprite(grid.blockType);
                }
            }
        }
    }
}
