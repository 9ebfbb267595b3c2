/*
 * A draggable piece of one or two blocks that the player drops onto the grid. While a drag is
 * active, Update makes the piece follow the pointer and OnDrag tints the cells it would fill,
 * using Collide. OnEndDrag starts CheckMerge, which writes the block types into the grid cells and
 * runs repeated merge passes through checkMerge. CheckMerge then calls CheckOver, which either
 * regenerates every piece with Reflash or saves the grid and settles the game. The static fields
 * hasMaterial, materialBlock and index tie a material icon to one block. node must be filled by
 * Reflash before refresh, Collide, Rotate or the drag handlers run.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Collections;

public class Plan : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    /// <summary>
    /// Awake clears this list before adding itself, so it holds at most one Plan, the most recently
    /// awakened. Other code reads Plans[0].
    /// </summary>
    public static List<Plan> Plans = new List<Plan>();

    public GameObject bgCircle;
    /// <summary>
    /// Each row is a (row, column) offset pair. Rows 1 and up are added to the X and Y of the
    /// anchor cell to find the cell for blocks[i]. Row 0 only shifts the local layout. A single row
    /// means a one-block piece.
    /// </summary>
    public int[,] node;
    /// <summary>
    /// The current order of the blocks. It is swapped while reverse is set, so blocks[0] is always
    /// the block that Collide tests against the pointer.
    /// </summary>
    public Block[] blocks;
    /// <summary>
    /// Creation order, which never changes. blocks is rebuilt from it on every layout or rotation.
    /// </summary>
    public Block[] norblocks;

    /// <summary>
    /// Toggled by each Rotate. It decides whether blocks is swapped and whether the layout offsets
    /// are mirrored.
    /// </summary>
    private bool reverse;
    /// <summary>
    /// Set for one-block pieces. EnableCount then needs only one empty cell for this piece.
    /// </summary>
    private bool only;
    private bool full;
    private bool drag;
    private bool isTwoSame;

    /// <summary>
    /// The accumulated tween target. Each Rotate multiplies in another -180 degrees about z.
    /// </summary>
    private Quaternion endRotation = Quaternion.identity;
    /// <summary>
    /// Advanced by the EmergeStuff variants and reset to 1 once a material has been placed on the
    /// grid.
    /// </summary>
    private int count = 1;
    /// <summary>
    /// Filled by RandomSetStuff. It selects the sprite in stuffBorderSp and stuffSp.
    /// </summary>
    public static int index;

    /// <summary>
    /// The block highlighted because both blocks share a type. CheckMerge uses it to choose which
    /// cell a merge starts from.
    /// </summary>
    private Block lightonBlock;

    public static bool hasMaterial = false;
    public static bool blockHasMaterial = false;
    /// <summary>
    /// An index into blocks, not into norblocks. Rotate flips it so that it keeps pointing at the
    /// same physical block.
    /// </summary>
    public static int materialBlock = -1;

    /// <summary>
    /// Loop flags for the two merge chains in CheckMerge. checkMerge clears a flag when its merge
    /// fails or when the type would go past s.
    /// </summary>
    private bool mergeA, mergeB;

    /// <summary>
    /// Set by CheckMerge when the drop lands. OnEndDrag reads it right after starting that
    /// coroutine.
    /// </summary>
    private bool isCollide;

    void Awake()
    {
        if (Plans.Count > 0)
        {
            Plans.Clear();
        }
        Plans.Add(this);
        blocks = new Block[2];
        norblocks = new Block[2];
        // Both blocks are always created, even for a one-block shape; the second one is hidden
        // during layout.
        for (int i = 0; i < 2; i++)
        {
            blocks[i] = Instantiate(Block.PREFAB).GetComponent<Block>();
            blocks[i].transform.SetParent(transform, false);
            blocks[i].plan = this;
            norblocks[i] = blocks[i];
        }
    }

    void Start()
    {
    }

    public void EmergeStuff(object[] args)
    {
        count++;

        // Once count passes 30, this fires on every call until a material is pending or the player
        // is new.
        if (count > 30 && !NewPlayer.isNew && !hasMaterial)
        {
            RandomSetStuff(LevelPanel.level, out index);
        }
    }

    public void EmergeStuff2(object[] args)
    {
        count++;

        // Fires on every 12th increment. For example, count going from 11 to 12 triggers it.
        // Reflash calls this, so it runs on every 12th refresh.
        if (count % 12 == 0 && !NewPlayer.isNew && !hasMaterial)
        {
            RandomSetStuff(LevelPanel.level, out index);
        }
    }

    public void NewPlayerSetStuff()
    {
        RandomSetStuff(LevelPanel.level, out index);
    }

    void Update()
    {
        if (drag)
        {
            // Each frame the piece moves 30% of the way toward the pointer. The target is raised
            // by 150 units times the canvas y scale, so the piece floats above the finger.
            transform.position = Vector3.Lerp(transform.position, Input.mousePosition + Vector3.up * 150 * (UICanvas.instance.transform.localScale.y),0.3f);
        }
    }

    /// <summary>
    /// Returns the shape for index n. Any index other than 0 to 2, such as the 3 used by
    /// RandomPlanType, gives a one-row all-zero array: a single block.
    /// </summary>
    public static int[,] GetPlanType(int n)
    {
        switch (n)
        {
            default:
                return new int[1, 2];
            case 0: return new int[2, 2] { { 0, -2 }, { 0, 2 } };
            case 1: return new int[2, 2] { { -1, 1 }, { 1, -1 } };
            case 2: return new int[2, 2] { { -1, -1 }, { 1, 1 } };
        }
    }

    int RandomBlockType()
    {
        // count is the number of ordinary types to roll. Index i of the probability table maps to
        // type count - i.
        int count = Global.MaxType - 1;

        //大于7级，有概率出现任意大块
        if(count > 6)
        {
            //3% 概率
            if (Random.value <= 0.03f)
                return 7;
            else
                count = 6;
        }
        // If count is 0, the loops are skipped and the method returns 1.
        float[] probability = new float[count]; 
        for (int i = 0; i < count; i++)
        {
            probability[i] = 100.0f / count;
        }
        // Moves weight from the top types to the bottom types. For count 6, each base of 16.67
        // becomes 9.17, 11.67 and 14.17 for types 6, 5 and 4, and 19.17, 21.67 and 24.17 for types
        // 3, 2 and 1. With an odd count, the middle entry keeps its base value.
        for(int i = 0; i < count / 2; i++)
        {
            float increment = probability[i] * (count / 2 - i) * 0.15f;
            probability[i] -= increment;
            probability[count - 1 - i] += increment;
        }
        float value = Random.value * 100;
        for (int i = 0; i < count; i++)
        {
            float p = 0;
            for (int j = 0; j <= i; j++)
            {
                p += probability[j];
            }
            if (value < p)
            {
                return count - i;
            }
        }
        // Reached only if rounding leaves value at or above the summed weights.
        return 1;
    }

    /// <summary>
    /// 用完刷新调用
    /// </summary>
    public void refresh()
    {
        // Pops the piece from zero to full scale over 0.5 seconds.
        this.transform.DOScale(Vector3.one, 0.5f).ChangeStartValue(Vector3.zero);
        //胶囊
        only = false;
        for (int j = 0; j < 2; j++)
        {
            blocks[j].gameObject.SetActive(true);
            blocks[j].gameObject.GetComponent<Canvas>().overrideSorting = true;
            blocks[j].gameObject.GetComponent<Canvas>().sortingOrder = 4;
            blocks[j].LightOff();
        }
        if (reverse)
        {
            blocks[0] = norblocks[1];
            blocks[1] = norblocks[0];
            // Row 0 offsets the first block by half, so the pair stays centred. For shape 1, the
            // offsets (-1,1) then (1,-1) put the blocks at (0.25W, 0.5H) and (-0.25W, -0.5H)
            // without reverse. With reverse, both the signs and the block order are flipped.
            Vector3 left = Vector3.up * node[0, 0] * 0.5f * Block.H + Vector3.left * 0.5f * node[0, 1] * 0.5f * Block.W;
            blocks[0].transform.localPosition = left;
            for (int i = 1; i < node.GetLength(0); i++)
            {
                blocks[i].transform.localPosition = left + Vector3.up * node[i, 0] * Block.H + Vector3.left * 0.5f * node[i, 1] * Block.W;
            }
        }
        else
        {
            blocks[0] = norblocks[0];
            blocks[1] = norblocks[1];
            Vector3 right = Vector3.down * node[0, 0] * 0.5f * Block.H + Vector3.right * 0.5f * node[0, 1] * 0.5f * Block.W;
            blocks[0].transform.localPosition = right;
            for (int i = 1; i < node.GetLength(0); i++)
            {
                blocks[i].transform.localPosition = right + Vector3.down * node[i, 0] * Block.H + Vector3.right * 0.5f * node[i, 1] * Block.W;
            }
        }
        // Only blocks[1] is hidden, because the loop runs for i = 1 alone.
        if (node.GetLength(0) == 1)
        {
            only = true;
            for (int i = 1; i < 2; i++)
            {
                blocks[i].gameObject.SetActive(false);
            }
        }

        if (node.GetLength(0) > 1)
        {
            // Equal types highlight blocks[0]. isTwoSame is cleared later, in CheckMerge.
            if (blocks[0].blockType == blocks[1].blockType)
            {
                isTwoSame = true;
                blocks[0].LightOn();
                lightonBlock = blocks[0];
            }
        }

        if (hasMaterial)
        {
            blocks[materialBlock].ChangeImg(GamePanel.instance.stuffBorderSp[index]);
            // The material image is forced upright before ShowImg or ShowRotateImg applies the
            // orientation for the current reverse state.
            if (blocks[materialBlock].materialImg.transform.rotation != Quaternion.identity)
            {
                Debug.Log("not right!!!");
                blocks[materialBlock].materialImg.transform.rotation = Quaternion.identity;
            }
            if (!reverse)
            {
                blocks[materialBlock].ShowImg();
            }
            else
            {
                blocks[materialBlock].ShowRotateImg();
            }
        }


    }

    /// <summary>
    /// 强制刷新调用
    /// </summary>
    public void Reflash()
    {
        // Unlike refresh, this also advances the material counter, shows the background circle,
        // pops in over 0.2 seconds, and rolls new block types and a new shape before laying the
        // piece out.
        EmergeStuff2(null);

        bgCircle.SetActive(true);
        this.transform.DOScale(Vector3.one, 0.2f).ChangeStartValue(Vector3.zero);

        //胶囊
        only = false;
        for (int j = 0; j < 2; j++)
        {
            blocks[j].gameObject.SetActive(true);
            blocks[j].gameObject.GetComponent<Canvas>().overrideSorting = true;
            blocks[j].gameObject.GetComponent<Canvas>().sortingOrder = 4;
            blocks[j].LightOff();
        }

        for (int j = 0; j < 2; j++)
        {
            // Types are assigned to blocks before the reverse swap below. Both are independent
            // random rolls.
            blocks[j].SetType((Block.BlockType)RandomBlockType());
        }
        node = RandomPlanType();

        
        if (reverse)
        {
            blocks[0] = norblocks[1];
            blocks[1] = norblocks[0];
            Vector3 left = Vector3.up * node[0, 0] * 0.5f * Block.H + Vector3.left * 0.5f * node[0, 1] * 0.5f * Block.W;
            blocks[0].transform.localPosition = left;
            for (int i = 1; i < node.GetLength(0); i++)
            {
                blocks[i].transform.localPosition = left + Vector3.up * node[i, 0] * Block.H + Vector3.left * 0.5f * node[i, 1] * Block.W;
            }
        }
        else
        {
            blocks[0] = norblocks[0];
            blocks[1] = norblocks[1];
            Vector3 right = Vector3.down * node[0, 0] * 0.5f * Block.H + Vector3.right * 0.5f * node[0, 1] * 0.5f * Block.W;
            blocks[0].transform.localPosition = right;
            for (int i = 1; i < node.GetLength(0); i++)
            {
                blocks[i].transform.localPosition = right + Vector3.down * node[i, 0] * Block.H + Vector3.right * 0.5f * node[i, 1] * Block.W;
            }
        }
        if (node.GetLength(0) == 1)
        {
            only = true;
            for (int i = 1; i < 2; i++)
            {
                blocks[i].gameObject.SetActive(false);
            }
        }

        if (node.GetLength(0) > 1)
        {
            if (blocks[0].blockType == blocks[1].blockType)
            {
                isTwoSame = true;
                blocks[0].LightOn();
                lightonBlock = blocks[0];
            }
        }

        if (hasMaterial)
        {
            blocks[materialBlock].ChangeImg(GamePanel.instance.stuffBorderSp[index]);
            if (blocks[materialBlock].materialImg.transform.rotation != Quaternion.identity)
            {
                Debug.Log("not right!!!");
                blocks[materialBlock].materialImg.transform.rotation = Quaternion.identity;
            }
            if (!reverse)
            {
                blocks[materialBlock].ShowImg();
            }
            else
            {
                blocks[materialBlock].ShowRotateImg();
            }
        }

    }

    /// <summary>
    /// Counts anchor positions, not pieces. A two-block piece adds one for every empty cell whose
    /// offset cells are all inside the grid, exist and are empty. For example, three valid anchors
    /// add 3. A one-block piece adds at most 1.
    /// </summary>
    public static int EnableCount()
    {
        int count = 0;
        foreach (var plan in Plans)
        {
            if (plan.only)
            {
                    if (Grid.Empty.Count > 0)
                    {
                        count++;
                    }
            }
            else
            {
                foreach (var grid in Grid.Empty)
                {
                    bool ok = true;
                    for (int i = 1; i < plan.node.GetLength(0); i++)
                    {
                        int x = grid.X + plan.node[i, 0];
                        int y = grid.Y + plan.node[i, 1];
                        if (x < 0 || x > Grid.Grids.GetLength(0) - 1 || 
                            y < 0 || y > Grid.Grids.GetLength(1) - 1)
                        {
                            ok = false;
                            break;
                        }
                        if (Grid.Grids[x, y] == null || !Grid.Grids[x, y].empty)
                        {
                            ok = false;
                            break;
                        }
                    }
                    if (ok)
                    {
                        count++;
                    }
                }
            }
        }
        return count;
    }

    void Rotate()
    {

        reverse = !reverse;
        // Alternating -180 degree steps land on visually identical orientations. The logical swap
        // is carried by reverse.
        endRotation *= Quaternion.Euler(0, 0, -180);
        this.transform.DORotateQuaternion(endRotation, 0.5f);
        if (node.GetLength(0) > 1)
        {
            if (reverse)
            {
                blocks[0] = norblocks[1];
                blocks[1] = norblocks[0];
            }
            else
            {
                blocks[0] = norblocks[0];
                blocks[1] = norblocks[1];
            }
        }

        // In the tutorial's rotate step, the first rotation advances the tutorial. The hint hand
        // then moves from the piece to the midpoint of cells [3,4] and [4,5].
        if(NewPlayer.isJiaoChengRotate)
        {
            NewPlayer.isJiaoChengRotate = false;
            NewPlayer.Next();
            TipHand.instance.DoMove(
                Plans[0].transform.position,
                (Grid.Grids[3,4].transform.position + Grid.Grids[4,5].transform.position) / 2.0f,
                2.0f,true);
        }

        if (hasMaterial && !only)
        {
            // blocks was just swapped, so flipping the index keeps the material on the same block.
            materialBlock = 1 - materialBlock;
        }

        if (hasMaterial)
        {
            blocks[materialBlock].RotateImg();
        }

        SoundManager.Play(SoundManager.SoundType.rotate);
    }

    bool Collide()
    {

        // Only blocks[0] is hit-tested. The other block's cell is derived from node offsets
        // relative to that cell.
        Collider2D col = Physics2D.OverlapPoint(blocks[0].transform.position);
        if (col != null)
        {
            Grid grid = col.gameObject.GetComponent<Grid>();
            if (grid != null)
            {
                if (grid.empty && grid.Enable)
                {
                    // Cells are assigned as they are checked, so a failed test can still leave
                    // blocks[i].grid pointing at a partial match. OnDrag clears colours from these
                    // cells.
                    blocks[0].grid = grid;
                    if (node.GetLength(0) == 1)
                    {
                        return true;
                    }
                    // Counts the offset cells still to be matched. The result is true only when
                    // every one of them was empty and enabled.
                    int collide = node.GetLength(0) - 1;
                    for (int i = 1; i < node.GetLength(0); i++)
                    {
                        int x = grid.X + node[i, 0];
                        int y = grid.Y + node[i, 1];
                        if (!Grid.OutIndex(x, y) && Grid.Grids[x, y] != null)
                        {
                            if (Grid.Grids[x, y].empty && Grid.Grids[x, y].Enable)
                            {
                                blocks[i].grid = Grid.Grids[x, y];
                                collide--;
                            }
                        }
                    }
                    if (collide == 0)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public static int[,] RandomPlanType()
    {
        // 5% of the time the piece is a single block, whatever the board looks like.
        if (Random.value <= 0.05f)
        {
            return GetPlanType(3);
        }
        // Each fitting anchor adds its shape index once, which weights the choice by how many
        // places a shape fits. For example, shape 0 fitting 4 anchors and shape 2 fitting 1 gives
        // [0,0,0,0,2], an 80% chance of shape 0.
        var possible = new List<int>();
        possible.Add(3);
        for (int i = 0; i < 3; i++)
        {
            var n = GetPlanType(i);
            foreach (var grid in Grid.Empty)
            {
                bool ok = true;
                for (int j = 1; j < n.GetLength(0); j++)
                {
                    int x = grid.X + n[j, 0];
                    int y = grid.Y + n[j, 1];
                    if (Grid.OutIndex(x, y))
                    {
                        ok = false;
                        break;
                    }
                    if (Grid.Grids[x, y] == null || !Grid.Grids[x, y].empty)
                    {
                        ok = false;
                        break;
                    }
                }
                if (ok)
                {
                    possible.Add(i);
                }
            }
        }
        // The seeded 3 at index 0 is dropped when any two-block shape fits. It is kept as the only
        // choice when none does.
        if (possible.Count > 1)
        {
            possible.RemoveAt(0);
        }
        return GetPlanType(possible[Random.Range(0, possible.Count)]);
    }

    public static void CheckOver()
    {
        // Any empty cell means play continues: every listed piece is regenerated.
        if (Grid.Empty.Count > 0)
        {
            foreach (var plan in Plans)
            {
                plan.Reflash();
            }
        }
        else
        {
            Grid.SaveAll();
            GamePanel.instance.Settlement();
        }
    }

    /// <summary>
    /// One merge pass from cell g. FindSame fills Grid.tempSame, and at least 3 cells are needed
    /// for a merge. Merged cells collapse into g, score count times the type value, and g becomes
    /// the next type. A flag is left set when another pass should run on the upgraded cell.
    /// </summary>
    IEnumerator checkMerge(Grid g,bool isA)
    {
        Grid.tempSame.Clear();
        g.FindSame();
        int count = Grid.tempSame.Count;
        if (Grid.tempSame.Count > 2)
        {
            Block.BlockType bt = g.blockType;
            foreach(var sameGrid in Grid.tempSame)
            {
                // A merged cell carrying a material is counted for the matching stuff slot, its
                // icon flies to the panel, and the cell leaves Grid.material.
                if(Grid.material.Contains(sameGrid))
                {
                    int i = GamePanel.instance.FindIndex(sameGrid.flyImg.GetComponent<Image>().sprite);
                    GamePanel.instance.stuffCount[i]++;
                    sameGrid.transform.SetAsLastSibling();
                    sameGrid.materialImg.SetActive(false);
                    Effect.CollectMaterial(sameGrid.flyImg, GamePanel.instance.stuffTf[i]);
                    Grid.material.Remove(sameGrid);

                    if(StuffHelper.clothID != -1 && GamePanel.instance.finishCollect[i] == false)
                    {
                        var p = StuffHelper.CheckNum(GamePanel.instance.stuffSp[i].ToString().Split(' ')[0]);
                        GamePanel.instance.ShowTips(GamePanel.instance.stuffSp[i].ToString().Split(' ')[0], p, i);
                    }
                }

                if (sameGrid != g)
                {
                    Effect.Create1(sameGrid.blockType, sameGrid.transform.position, g.transform.position);
                    sameGrid.SetSprite(Block.BlockType.none);
                }
            }
            // For example, three cells of type 2 score 3 * 2 = 6.
            int add = count * (int)bt;
            // Passing s stops this chain after the current pass by clearing the flag before the
            // wait.
            if (++bt > Block.BlockType.s)
            {
                if (isA)
                    mergeA = false;
                else
                    mergeB = false;
            }
            yield return new WaitForSeconds(0.3f);
            Global.AddScore(add);
            ScoreTag.Create(g.transform.position, "+" + add);
            if (bt < Block.BlockType.superS)
            {
                g.SetSprite(bt);
            }
            else
            {
                // Making the super type raises Global.MaxType to 8, which enables the 3% type-7
                // roll in RandomBlockType. g is emptied, and its six surrounding cells are blown
                // up.
                Global.MaxType = 8;
                Global.Star++;
                GamePanel.instance.superStuffCount++;
                Effect.CollectSuperStuff(g.superStuffImg, GamePanel.instance.superStuffTf);
                g.SetSprite(Block.BlockType.none);
                Effect.Create3(g.transform.position, Vector3.one * 1.5f);
                yield return new WaitForSeconds(0.1f);
                add = 0;
                // The six targets are (X-1, Y-1), (X-1, Y+1), (X, Y-2), (X, Y+2), (X+1, Y-1) and
                // (X+1, Y+1). Each occupied one scores twice its type value and is emptied after
                // its material is collected.
                int x = g.X - 1;
                int y = g.Y - 1;
                int bombScore = 0;
                if (!Grid.OutIndex(x, y) && Grid.Grids[x, y] != null && !Grid.Grids[x, y].empty)
                {
                    InBombGridMaterial(x, y);

                    bombScore = (int)Grid.Grids[x, y].blockType * 2;
                    ScoreTag.Create(Grid.Grids[x, y].transform.position, "+" + bombScore);
                    add += bombScore;
                    Effect.Create2(Grid.Grids[x, y].blockType, Grid.Grids[x, y].transform.position);
                    Grid.Grids[x, y].SetSprite(Block.BlockType.none);
                }
                x = g.X - 1;
                y = g.Y + 1;
                if (!Grid.OutIndex(x, y) && Grid.Grids[x, y] != null && !Grid.Grids[x, y].empty)
                {
                    InBombGridMaterial(x, y);

                    bombScore = (int)Grid.Grids[x, y].blockType * 2;
                    ScoreTag.Create(Grid.Grids[x, y].transform.position, "+" + bombScore);
                    add += bombScore;
                    Effect.Create2(Grid.Grids[x, y].blockType, Grid.Grids[x, y].transform.position);
                    Grid.Grids[x, y].SetSprite(Block.BlockType.none);
                }
                x = g.X;
                y = g.Y - 2;
                if (!Grid.OutIndex(x, y) && Grid.Grids[x, y] != null && !Grid.Grids[x, y].empty)
                {
                    InBombGridMaterial(x, y);

                    bombScore = (int)Grid.Grids[x, y].blockType * 2;
                    ScoreTag.Create(Grid.Grids[x, y].transform.position, "+" + bombScore);
                    add += bombScore;
                    Effect.Create2(Grid.Grids[x, y].blockType, Grid.Grids[x, y].transform.position);
                    Grid.Grids[x, y].SetSprite(Block.BlockType.none);
                }
                x = g.X;
                y = g.Y + 2;
                if (!Grid.OutIndex(x, y) && Grid.Grids[x, y] != null && !Grid.Grids[x, y].empty)
                {
                    InBombGridMaterial(x, y);

                    bombScore = (int)Grid.Grids[x, y].blockType * 2;
                    ScoreTag.Create(Grid.Grids[x, y].transform.position, "+" + bombScore);
                    add += bombScore;
                    Effect.Create2(Grid.Grids[x, y].blockType, Grid.Grids[x, y].transform.position);
                    Grid.Grids[x, y].SetSprite(Block.BlockType.none);
                }
                x = g.X + 1;
                y = g.Y - 1;
                if (!Grid.OutIndex(x, y) && Grid.Grids[x, y] != null && !Grid.Grids[x, y].empty)
                {
                    InBombGridMaterial(x, y);

                    bombScore = (int)Grid.Grids[x, y].blockType * 2;
                    ScoreTag.Create(Grid.Grids[x, y].transform.position, "+" + bombScore);
                    add += bombScore;
                    Effect.Create2(Grid.Grids[x, y].blockType, Grid.Grids[x, y].transform.position);
                    Grid.Grids[x, y].SetSprite(Block.BlockType.none);
                }
                x = g.X + 1;
                y = g.Y + 1;
                if (!Grid.OutIndex(x, y) && Grid.Grids[x, y] != null && !Grid.Grids[x, y].empty)
                {
                    InBombGridMaterial(x, y);

                    bombScore = (int)Grid.Grids[x, y].blockType * 2;
                    ScoreTag.Create(Grid.Grids[x, y].transform.position, "+" + bombScore);
                    add += bombScore;
                    Effect.Create2(Grid.Grids[x, y].blockType, Grid.Grids[x, y].transform.position);
                    Grid.Grids[x, y].SetSprite(Block.BlockType.none);
                }
                if (add > 0)
                {
                    Global.AddScore(add);
                }
            }
        }
        else
        {
            // Fewer than 3 matching cells end this chain.
            if (isA)
            {
                mergeA = false;
            }
            else
            {
                mergeB = false;
            }
        }

    }

    /// <summary>
    /// Same material collection as in checkMerge, for a cell cleared by the super-type burst. It
    /// runs before the cell's sprite is reset.
    /// </summary>
    void InBombGridMaterial(int x,int y)
    {
        if (Grid.material.Contains(Grid.Grids[x, y]))
        {
            var i = GamePanel.instance.FindIndex(Grid.Grids[x, y].flyImg.GetComponent<Image>().sprite);
            GamePanel.instance.stuffCount[i]++;
            Grid.Grids[x, y].transform.SetAsLastSibling();
            Grid.Grids[x, y].materialImg.SetActive(false);
            Effect.CollectMaterial(Grid.Grids[x, y].flyImg, GamePanel.instance.stuffTf[i]);
            Grid.material.Remove(Grid.Grids[x, y]);
            if (StuffHelper.clothID != -1 && GamePanel.instance.finishCollect[i] == false)
            {
                var p = StuffHelper.CheckNum(GamePanel.instance.stuffSp[i].ToString().Split(' ')[0]);
                GamePanel.instance.ShowTips(GamePanel.instance.stuffSp[i].ToString().Split(' ')[0], p, i);
            }
        }
    }

    IEnumerator CheckMerge()
    {
        if (Collide())
        {
            isCollide = true;

            // Collapses the scale to zero. Reflash, called from CheckOver, pops it back.
            Hide();

            SoundManager.Play(SoundManager.SoundType.put);

            //胶囊
            Grid[] gs = new Grid[node.GetLength(0)];
            for (int i = 0; i < node.GetLength(0); i++)
            {
                blocks[i].grid.SetSprite(blocks[i].blockType);
                if (blocks[i].materialImg.activeSelf)
                {
                    blockHasMaterial = true;
                }
                gs[i]=blocks[i].grid;
            }
            // Moves the material from the piece to its landing cell and registers the cell in
            // Grid.material. This clears the pending flags and restarts count.
            if (hasMaterial && blockHasMaterial)
            {
                if (blocks[materialBlock].materialImg.activeSelf)
                {
                    blocks[materialBlock].grid.ChangeImg(GamePanel.instance.stuffSp[index], GamePanel.instance.stuffBorderSp[index]);
                    blocks[materialBlock].grid.ShowImg();
                    Grid.material.Add(blocks[materialBlock].grid);
                    hasMaterial = false;
                    blockHasMaterial = false;
                    count = 1;
                }

            }
            // Two different types run two chains side by side, one from each cell. The loop waits
            // 0.3 seconds per round until both flags clear.
            if (gs.Length > 1 && gs[0].blockType != gs[1].blockType)
            {
                mergeA = true;
                mergeB = true;
                while (mergeA || mergeB)
                {

                    if (mergeA)
                        EffectTimer.Do(checkMerge(gs[0], true));
                    if (mergeB)
                        EffectTimer.Do(checkMerge(gs[1], false));
                    if (mergeA || mergeB)
                    {
                        SoundManager.Play(SoundManager.SoundType.join);
                        yield return new WaitForSeconds(0.3f);
                    }
                }
            }
            else
            {
                // A lone block, or two blocks of the same type, use one chain. It starts from the
                // highlighted block's cell when that cell is gs[0], and otherwise from gs[1].
                mergeA = true;

                while (mergeA)
                {
                    if (gs.Length == 1)
                    {
                        EffectTimer.Do(checkMerge(gs[0], true));
                    }
                    else if (lightonBlock != null && lightonBlock.grid == gs[0])
                    {
                        EffectTimer.Do(checkMerge(gs[0], true));
                    }
                    else
                    {
                        EffectTimer.Do(checkMerge(gs[1], true));
                    }

                    if (mergeA)
                    {
                        SoundManager.Play(SoundManager.SoundType.join);
                        yield return new WaitForSeconds(0.3f);
                    }
                }
            }

            if (isTwoSame)
            {
                isTwoSame = false;
                blocks[0].LightOff();
            }

            for (int i = 0; i < 2; i++)
            {
                blocks[i].HideImg();
            }

            //检查Over，再保存播放音效顺序不能乱
            CheckOver();

            Grid.SaveAll();
        }
    }

    void Hide()
    {
        transform.localScale = Vector3.zero;
    }

    //点击变灰（判断）
    public void OnDrag(PointerEventData eventData)
    {
        // Clears the preview tint from the cells matched on the previous drag frame. The tint is
        // drawn again only if the current position fits.
        for (int i = 0; i < node.GetLength(0); i++)
        {
            if (blocks[i].grid != null)
            {
                blocks[i].grid.SetColor(Block.BlockType.none);
            }
        }
        if (Collide())
        {
            for (int i = 0; i < node.GetLength(0); i++)
            {
                if (blocks[i].grid != null)
                {
                    blocks[i].grid.SetColor(blocks[i].blockType);
                }
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // While the tutorial forbids dragging, drag stays false, so Update never moves the piece.
        if (!NewPlayer.canDrag)
        {
            return;
        }
        drag = true;
        bgCircle.SetActive(false);
        NewPlayer.OnDragStart();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        for (int i = 0; i < node.GetLength(0); i++)
        {
            if (blocks[i].grid != null)
            {
                blocks[i].grid.SetColor(Block.BlockType.none);
            }
        }
        // The coroutine does nothing unless Collide succeeds. Either way the piece snaps back to
        // its slot, 320 units below its parent's origin.
        EffectTimer.Do(CheckMerge());
        transform.localPosition = Vector3.down * 320;
        drag = false;
        if (!isCollide)
        {
            bgCircle.SetActive(true);
        }
        else
        {
            // A successful drop advances the tutorial. A failed one restores the background
            // circle.
            NewPlayer.Next();
        }
        isCollide = false;

        NewPlayer.OnDragEnd();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click that ends a drag does not also rotate the piece.
        if (!drag)
        {
            if (NewPlayer.canRotate)
                Rotate();
        }
    }

    void RandomSetStuff(int level,out int index)
    {
        // Always selects stuff index 0; level is not read.
        index = 0;
    }

    /// <summary>
    /// Parameterless overload that advances count once per second forever. Once count passes 1, it
    /// rolls a material whenever none is pending and the player is not new.
    /// </summary>
    IEnumerator EmergeStuff()
    {
        while(true)
        {
            count++;

            if (count > 1 && !NewPlayer.isNew && !hasMaterial)
            {
                RandomSetStuff(LevelPanel.level, out index);
            }
            yield return new WaitForSeconds(1.0f);
        }
    }
}
