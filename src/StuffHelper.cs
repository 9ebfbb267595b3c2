/*
 * Static helpers for the collectible materials of a level. InitStuffs groups StuffInfo templates
 * by level and records each ID's rate. RandomThreeMaterials chooses three material numbers from
 * seven adjustable weights, but required materials in necessaryMa take priority for the first and
 * third picks. NeedStuff and CheckNum compare a cloth's "id:count;..." requirements with what the
 * player owns, and the stored clothID links the two. GetSprites and GetBorderSprites map material
 * numbers (ID mod 100) to icons of the current level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StuffHelper
{
    public StuffHelper()
    { }

    public static StuffHelper Instance;

    /// <summary>
    /// Keyed by the parsed Level. Clear empties only rate, not these lists.
    /// </summary>
    public static Dictionary<int, List<StuffInfo>> StuffInfos = new Dictionary<int, List<StuffInfo>>();
    public static Dictionary<string, float> rate = new Dictionary<string, float>();
    /// <summary>
    /// Level and Rate go through int.Parse and float.Parse, so text that does not parse throws. For
    /// a repeated ID the first rate is kept.
    /// </summary>
    public static void InitStuffs()
    {
        StuffInfo[] data = TemplateManager.GetTemplateData<StuffInfoData>().data;
        for (int i = 0; i < data.Length; i++)
        {
            if (!StuffInfos.ContainsKey(int.Parse(data[i].Level)))
            {
                StuffInfos[int.Parse(data[i].Level)] = new List<StuffInfo>();
            }
            StuffInfos[int.Parse(data[i].Level)].Add(data[i]);

            if (!rate.ContainsKey(data[i].ID))
            {
                rate.Add(data[i].ID, float.Parse(data[i].Rate));
            }
        }
    }

    public static void Clear()
    {
        rate.Clear();
    }

    /// <summary>
    /// Shuffles the array in place: each position f is swapped with a random later index in [f+1,
    /// len), since the integer Random.Range excludes its max. It then returns the first three, so
    /// it needs at least three values.
    /// </summary>
    public static int[] GetDisorderBytes(int[] values)
    {
        int i = 1;
        int len = values.Length;
        int f = 0;
        int tmp = 0;
        while (i != len)
        {
            int rand = Random.Range(i++, len);
            tmp = values[f];
            values[f] = values[rand];
            values[rand] = tmp;
            f++;
        }
        int[] firstThree = new int[3];
        for (int j = 0; j < 3; j++)
        {
            firstThree[j] = values[j];
        }
        return firstThree;
    }
    /// <summary>
    /// Material id mapped to the count still required; SetNecessary replaces the whole map with the
    /// player's.
    /// </summary>
    private static Dictionary<int, int> necessaryMa = new Dictionary<int, int>();

    public static void SetNecessary()
    {
        necessaryMa = Player.instance.GetNecessaryMa();
    }

    /// <summary>
    /// For example, 5 minus 3 leaves 2, while 5 minus 5 removes the entry. Unknown ids are ignored.
    /// </summary>
    public static void RemoveNecessaryMa(int id, int count)
    {
        if (necessaryMa.ContainsKey(id))
        {
            necessaryMa[id] -= count;
            if (necessaryMa[id] <= 0)
                necessaryMa.Remove(id);
        }
    }

    /// <summary>
    /// One weight per material number 0 to 6; all are zero until ResetWeight runs.
    /// </summary>
    static float[] weight = new float[7];


    /// <summary>
    /// Each pick raises the weights of the other materials. Nothing here stops the same number
    /// being picked twice.
    /// </summary>
    public static int[] RandomThreeMaterials()
    {
        int[] indexs = new int[3];
        for (int i = 0; i < indexs.Length; i++)
        {
            indexs[i] = GetIndexbyWeight(i);
            AddWeightExcept(indexs[i]);
        }
        return indexs;
    }

    public static void ResetWeight()
    {
        weight[0] = 0.2f;
        weight[1] = 0.8f;
        weight[2] = 0.8f;
        weight[3] = 0.5f;
        weight[4] = 0.5f;
        weight[5] = 0.2f;
        weight[6] = 0.2f;
    }

    /// <summary>
    /// Adds 0.1 to every other weight, and zeroes the picked weight only if it has reached 1. After
    /// a reset, picking 1 leaves slot 1 at 0.8 and raises slot 0 to 0.3.
    /// </summary>
    static void AddWeightExcept(int index)
    {
        for (int i = 0; i < weight.Length; i++)
        {
            if (i != index)
            {
                weight[i] += 0.1f;
            }
            else
            {
                if (weight[i] >= 1)
                {
                    weight[i] = 0;
                }
            }
        }
    }

    /// <summary>
    /// For picks 0 and 2, a required material wins: key 103 yields 3. Otherwise any weight above 1
    /// is chosen uniformly. Failing that, cumulative normalized weights pick the slot whose range
    /// (previous, current] holds Random.value, with 6 as the fallback. With reset weights the total
    /// is 3.2, so slot 0 covers up to 0.0625 and slot 1 up to 0.3125; a value of 0.2 gives 1.
    /// </summary>
    static int GetIndexbyWeight(int _index)
    {
        if (_index != 1 && necessaryMa.Count > 0)
        {
            if (necessaryMa.Keys.Count == 1)
            {
                return necessaryMa.Keys.ToList()[0] - 100;
            }
            else
            {
                return necessaryMa.Keys.ToList()[Random.Range(0, necessaryMa.Keys.Count)] - 100;
            }
        }
        float total = 0;
        List<int> prefect = new List<int>();
        for (int i = 0; i < weight.Length; i++)
        {
            total += weight[i];
            if (weight[i] > 1)
                prefect.Add(i);
        }

        if (total == 0.1f)
        {
            ResetWeight();
            for (int i = 0; i < weight.Length; i++)
            {
                total += weight[i];
                if (weight[i] >= 1)
                    prefect.Add(i);
            }
        }

        if (prefect.Count > 0)
        {
            int rand = Random.Range(0, prefect.Count);
            return prefect[rand];
        }

        float[] tWeight = new float[7];
        for (int i = 0; i < tWeight.Length; i++)
        {
            for (int t = 0; t <= i; t++)
            {
                tWeight[i] += weight[t] / total;
            }
        }

        float d = Random.value;

        for (int i = 0; i < tWeight.Length; i++)
        {
            if (i == 0)
            {
                if (d > 0 && d <= tWeight[i])
                {
                    return i;
                }
            }
            else
            {
                if (d > tWeight[i - 1] && d <= tWeight[i])
                {
                    return i;
                }
            }
        }
        return 6;
    }

    /// <summary>
    /// Stored in PlayerPrefs under "clothID"; -1 when nothing was saved.
    /// </summary>
    public static int clothID
    {
        get
        {
            return PlayerPrefs.GetInt("clothID",-1);
        }
        set
        {
            PlayerPrefs.SetInt("clothID", value);
        }
    }
    /// <summary>
    /// Each "id:count" entry whose owned count falls short adds id mod 100 to missingStuff: "103:5"
    /// with 2 owned adds 3. The list is not cleared first.
    /// </summary>
    public static void NeedStuff(ClothInfo data)
    {
        clothID = data.ID;
        string[] needItemsInfo = data.NeedItems.Split(';');
        for (int i = 0; i < needItemsInfo.Length; i++)
        {
            int necCount = int.Parse(needItemsInfo[i].Split(':')[1]);

            int ownNum = 0;
            string itemId = needItemsInfo[i].Split(':')[0];

            // When the id is absent, TryGetValue sets ownNum to 0.
            Player.instance.items.TryGetValue(itemId, out ownNum);

            if (necCount - ownNum > 0)
            {
                missingStuff.Add(int.Parse(itemId) % 100);
            }
        }
    }

    public static List<int> missingStuff = new List<int>();

    /// <summary>
    /// Returns how many more of itemId the stored cloth needs. It counts owned items plus the
    /// GamePanel slot whose string form starts with the id before a space, and returns 0 when
    /// enough are held or the item is not listed.
    /// </summary>
    public static int CheckNum(string itemId)
    {
        ClothInfo data = TemplateManager.GetTemplateData<ClothInfoData>().GetTemplate(clothID);
        string[] needItemsInfo = data.NeedItems.Split(';');
        for (int i = 0; i < needItemsInfo.Length; i++)
        {
            int ownNum = 0;
            string id = needItemsInfo[i].Split(':')[0];
            if (itemId == id)
            {
                int necCount = int.Parse(needItemsInfo[i].Split(':')[1]);
                Player.instance.items.TryGetValue(id, out ownNum);
                for (int j = 0; j < 3; j++)
                {
                    if (id == (GamePanel.instance.stuffSp[j] + "").Split(' ')[0])
                    {
                        ownNum += GamePanel.instance.stuffCount[j];
                        break;
                    }
                }

                if (necCount - ownNum > 0)
                {
                    return necCount - ownNum;
                }
                else
                {
                    return 0;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// For each of the three numbers, loads the icon of the current level's item whose ID mod 100
    /// matches. The last match wins, and no match leaves null.
    /// </summary>
    public static Sprite[] GetSprites(int[] n)
    {
        Sprite[] sprites = new Sprite[3];

        for (int i = 0; i < 3; i++)
        {
            foreach (var item in StuffInfos[LevelPanel.level])
            {
                if (int.Parse(item.ID) % 100 == n[i])
                {
                    sprites[i] = Resources.Load<Sprite>("Image/Stuff/" + item.IconPath.Split('.')[0]);
                }
            }
        }
        return sprites;
    }

    public static Sprite[] GetBorderSprites(int[] n)
    {
        Sprite[] sprites = new Sprite[3];

        for (int i = 0; i < 3; i++)
        {
            foreach (var item in StuffInfos[LevelPanel.level])
            {
                if (int.Parse(item.ID) % 100 == n[i])
                {
                    // The path appends the third character of the icon's base name: an icon
                    // "s_5.png" loads "s_55".
                    sprites[i] = Resources.Load<Sprite>("Image/Stuff/" + item.IconPath.Split('.')[0] + item.IconPath.Split('.')[0][2]);
                }
            }

        }
        return sprites;
    }

    /// <summary>
    /// Number to item id: 3 gives "103".
    /// </summary>
    public static string GetID(int n)
    {
        return "10" + n;
    }

    /// <summary>
    /// Reads the template each call and does not use the rate cache.
    /// </summary>
    public static float GetStuffRate(string ID)
    {
        return float.Parse(TemplateManager.GetTemplateData<StuffInfoData>().GetTemplate(ID).Rate);
    }
}
