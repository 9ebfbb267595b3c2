using UnityEngine;

/// <summary>
/// Holds sign rows keyed by ID; Init only builds the base map.
/// </summary>
public class SignInfoData : TemplateDict<int,SignInfo>
{
    public override void Init()
    {
        base.Init();

    }
}
