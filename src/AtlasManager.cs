/*
 * Loads the female clothing sprite atlases one by one from Resources while it advances the loading
 * panel, then starts the game, opens the main panel and hides the loader. Init must run first: it
 * sets the static instance, registers path-to-ClothType entries in insertion order and starts the
 * coroutine. GetAtlas then serves lookups by gender and cloth type.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System;

public class AtlasManager : MonoBehaviour {
    Action startGame;
    Dictionary<ClothType, SpriteAtlas> femaleAtlas = new Dictionary<ClothType, SpriteAtlas>();  // 女
    Dictionary<ClothType, SpriteAtlas> maleAtlas = new Dictionary<ClothType, SpriteAtlas>();    // 男
    /// <summary>
    /// DictionaryEx keeps insertion order in mList, and the loader indexes mList by position to
    /// load the atlases in the listed order.
    /// </summary>
    DictionaryEx<string, ClothType> femaleAtlasConfig = new DictionaryEx<string, ClothType>();  // 女
    public static AtlasManager instance;

    public void Init(Action _startGame)
    {
        instance = this;
        startGame = _startGame;
        femaleAtlasConfig["Cloth/Female/F_Coat"]            = ClothType.Coat;
        femaleAtlasConfig["Cloth/Female/F_Dress"]           = ClothType.Dress;
        femaleAtlasConfig["Cloth/Female/F_Hair"]            = ClothType.Hair;
        femaleAtlasConfig["Cloth/Female/F_Ornament"]        = ClothType.Ornament;
        femaleAtlasConfig["Cloth/Female/F_Shirt"]           = ClothType.Shirt;
        femaleAtlasConfig["Cloth/Female/F_Shose"]           = ClothType.Shose;
        femaleAtlasConfig["Cloth/Female/F_Trousers"]        = ClothType.Trousers;
        femaleAtlasConfig["Cloth/Female/F_Socks"]        = ClothType.Socks;

        StartCoroutine(WaitInitAtlas());
    }

    IEnumerator WaitInitAtlas()
    {
        // 过度界面
        LoadingPanel lp = UIManager.GetPanelScript<LoadingPanel>();
        for (int i = 0; i < femaleAtlasConfig.Count; i++)
        {
            if (i != 0)
            {
                LORVOTEC.Instance.Setup();
            }
            // 设置进度条
            lp.SetPercent((i + 1) / (femaleAtlasConfig.Count + 1f), 0.3f);
            yield return new WaitForSeconds(0.3f);
            string path = femaleAtlasConfig.mList[i];
            // Each path must name a prefab under a Resources folder, and that prefab must carry a
            // SpriteAtlas component.
            GameObject atlas = Resources.Load(path) as GameObject;
            femaleAtlas[femaleAtlasConfig[path]] = atlas.GetComponent<SpriteAtlas>();
        }
        startGame();
        UIManager.CreatePanel<MainPanel>();
        yield return new WaitForSeconds(0.1f);
        lp.SetPercent(1f, 0.1f);
        yield return new WaitForSeconds(0.5f);
        if(lp != null)
        {
            lp.HideSelf();
        }
    }
	void Update () {
	}

    /// <summary>
    /// 获取精灵图集类型
    /// </summary>
    /// <param name="gender">性别</param>
    /// <param name="type">type</param>
    public SpriteAtlas GetAtlas(Gender gender, ClothType type)
    {
        // Returns null when nothing is stored for that gender and type.
        SpriteAtlas atlas = null;
        if (gender == Gender.FEMALE)
        {
            femaleAtlas.TryGetValue(type, out atlas);
        }
        if(gender == Gender.MALE)
        {
            maleAtlas.TryGetValue(type, out atlas);
        }
        return atlas;
    }
}
