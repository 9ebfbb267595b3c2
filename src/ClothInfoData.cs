/*
 * After the base lookup map is filled, Init sorts clothing rows into two per-level indexes. Rows
 * whose Gender equals Gender.MALE go to maleCloth and all others go to femaleCloth. Each list
 * keeps the order the rows have in data.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClothInfoData : TemplateDict<int,ClothInfo>
{
    public Dictionary<int, List<ClothInfo>> maleCloth = new Dictionary<int, List<ClothInfo>>();
    public Dictionary<int, List<ClothInfo>> femaleCloth = new Dictionary<int, List<ClothInfo>>();
    public override void Init()
    {
        // The loop below reads data.Length directly, so data must already be filled by Build,
        // BuildString or a loaded asset.
        base.Init();
        for (int i = 0; i < data.Length; i++)
        {
            // These eight IDs are left out of both gender lists, but they stay in the base map, so
            // GetTemplate still returns them.
            if (data[i].ID == 10000 || 
                data[i].ID == 10001 || 
                data[i].ID == 10002 || 
                data[i].ID == 10301 || 
                data[i].ID == 10303 || 
                data[i].ID == 10304 || 
                data[i].ID == 10305 || 
                data[i].ID == 13202 )
            {
                continue;
            }
            if (data[i].Gender == (int)Gender.MALE)
            {
                // A level's list is created the first time that level appears; for example, two
                // male rows with Level 3 both end up in maleCloth[3].
                if (!maleCloth.ContainsKey(data[i].Level))
                { 
                    maleCloth[data[i].Level] = new List<ClothInfo>();
                }
                maleCloth[data[i].Level].Add(data[i]);
            }
            else
            {
                if (!femaleCloth.ContainsKey(data[i].Level))
                {
                    femaleCloth[data[i].Level] = new List<ClothInfo>();
                }
                femaleCloth[data[i].Level].Add(data[i]);
            }
        }
    }
}
