using UnityEngine;

/// <summary>
/// Holds shop rows keyed by ID; Init only builds the base map.
/// </summary>
public class ShopInfoData : TemplateDict<int,ShopInfo>
{
    public override void Init()
    {
        base.Init();

    }
}
