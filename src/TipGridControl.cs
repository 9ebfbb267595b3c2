/*
 * Drives the looping tip demonstration. Awake hands TipGrid its prefab, parent and spacing, which
 * Start needs when it builds a diameter-3 grid. Start then runs loopTip forever. Each cycle fills
 * five cells, shows three matching sevens merging into the centre, plays BombEffect on the centre
 * and clears the remaining tiles. One cycle lasts about 1.9 s of waits.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class TipGridControl : MonoBehaviour {

    #region 网格
    public GameObject TipGridPrefab;
    public Transform TipGridParent;

    void Awake()
    {
        TipGrid.PREFAB = TipGridPrefab;
        TipGrid.Parent = TipGridParent;
        // Same spacing factors as the share grid: 1.1 times the scaled width and 0.85 times the
        // scaled height.
        TipGrid.W = TipGridPrefab.GetComponent<RectTransform>().sizeDelta.x * TipGridPrefab.transform.lossyScale.x*1.1f;
        TipGrid.H = TipGridPrefab.GetComponent<RectTransform>().sizeDelta.y * TipGridPrefab.transform.lossyScale.y*0.85f;
    }
    #endregion

    void Start()
    {
        TipGrid.Reset(3);
        StartCoroutine(loopTip());
    }

    IEnumerator loopTip()
    {
        while(true)
        {
            // On the dia-3 grid, [0,3] sits half a cell right of centre and one row up, [2,1]
            // mirrors it below-left, and [1,2] is the centre. The three sevens therefore form a
            // diagonal through the middle, with a four and a five beside the centre.
            TipGrid.Grids[0, 3].SetSprite(Block.BlockType.seven);
            TipGrid.Grids[1, 0].SetSprite(Block.BlockType.four);
            TipGrid.Grids[1, 2].SetSprite(Block.BlockType.seven);
            TipGrid.Grids[1, 4].SetSprite(Block.BlockType.five);
            TipGrid.Grids[2, 1].SetSprite(Block.BlockType.seven);

            yield return new WaitForSeconds(0.5f);

            // Both outer sevens send an effect from their own cell towards the centre. Each
            // resulting Effect.instance is moved under this object's parent.
            Effect.Create1(TipGrid.Grids[0, 3].blockType, TipGrid.Grids[0, 3].transform.position, TipGrid.Grids[1, 2].transform.position, Vector3.one * 0.6f);
            Effect.instance.transform.SetParent(this.transform.parent);
            Effect.Create1(TipGrid.Grids[0, 3].blockType, TipGrid.Grids[2, 1].transform.position, TipGrid.Grids[1, 2].transform.position, Vector3.one * 0.6f);
            Effect.instance.transform.SetParent(this.transform.parent);
            // The outer cells are cleared right after their effects start, so the tiles appear to
            // travel to the centre.
            TipGrid.Grids[0, 3].SetSprite(Block.BlockType.none);
            TipGrid.Grids[2, 1].SetSprite(Block.BlockType.none);
            

            yield return new WaitForSeconds(0.3f);
            // Started as a separate coroutine, so the loop does not wait for the explosion to
            // finish.
            StartCoroutine(BombEffect(TipGrid.Grids[1, 2].transform.position, Vector3.one*1.5f*0.6f, transform.parent));
            TipGrid.Grids[1, 2].SetSprite(Block.BlockType.none);

            yield return new WaitForSeconds(0.1f);

            TipGrid.Grids[1, 0].SetSprite(Block.BlockType.none);
            TipGrid.Grids[1, 4].SetSprite(Block.BlockType.none);

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Layers three explosion sprites at one position, spawned 0.05 s apart. Each scales from zero
    /// to scale over 0.2 s, then all three scale back down and are destroyed one after another.
    /// With the 0.9 scale passed from loopTip, each layer grows to 0.9.
    /// </summary>
    IEnumerator BombEffect(Vector2 position,Vector3 scale,Transform parent)
    {
        Effect e1 = Instantiate(Effect.Bomb1, Vector2.zero, Quaternion.identity).GetComponent<Effect>();
        if (parent != null)
        {
            e1.transform.SetParent(parent);
        }
        e1.transform.position = position; 
        
        
        // SetAutoKill(false) keeps the finished tween alive so PlayBackwards can later reverse it.
        Tween t1 = e1.transform.DOScale(scale, 0.2f).ChangeStartValue(Vector3.zero).SetAutoKill(false);

        yield return new WaitForSeconds(0.05f);

        Effect e2 = Instantiate(Effect.Bomb2, Vector2.zero, Quaternion.identity).GetComponent<Effect>();
        if (parent != null)
        {
            e2.transform.SetParent(parent);
        }
        e2.transform.position = position; 
        Tween t2 = e2.transform.DOScale(scale, 0.2f).ChangeStartValue(Vector3.zero).SetAutoKill(false);

        yield return new WaitForSeconds(0.05f);

        Effect e3 = Instantiate(Effect.Bomb3, Vector2.zero, Quaternion.identity).GetComponent<Effect>();
        if (parent != null)
        {
            e3.transform.SetParent(parent);
        }
        e3.transform.position = position; 
        Tween t3 = e3.transform.DOScale(scale, 0.2f).ChangeStartValue(Vector3.zero).SetAutoKill(false);

        yield return new WaitForSeconds(0.2f);

        t1.PlayBackwards();
        t2.PlayBackwards();
        t3.PlayBackwards();
        // The third layer is destroyed only once its reverse tween has fully rewound.
        t3.OnRewind(() =>
        {
            t3.Kill();
            Destroy(e3.gameObject);

        });

        yield return new WaitForSeconds(0.05f);

        // The first two layers are killed and destroyed 0.05 s and 0.1 s into their 0.2 s rewinds.
        // The null check skips an object already destroyed elsewhere.
        if (e1 != null)
        {
            t1.Kill();
            Destroy(e1.gameObject);
        }
        yield return new WaitForSeconds(0.05f);
        if (e2 != null)
        {
            t2.Kill();
            Destroy(e2.gameObject);
        }
        yield return new WaitForSeconds(0.1f);
    }
}
