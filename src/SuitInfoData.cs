using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Groups suit rows by Level into femaleSuit after the base map is built.
/// </summary>
public class SuitInfoData : TemplateDict<int,SuitInfo>
{
    public Dictionary<int,List<SuitInfo>> femaleSuit = new Dictionary<int, List<SuitInfo>>();
    public override void Init()
    {
        base.Init();
        // Every row is grouped, with no gender check, because SuitInfo has no Gender column.
        for (int i = 0; i < data.Length; i++)
        {    
            if (!femaleSuit.ContainsKey(data[i].Level))
            {
                femaleSuit[data[i].Level] = new List<SuitInfo>();
            }
            femaleSuit[data[i].Level].Add(data[i]);
        }
    }
}
