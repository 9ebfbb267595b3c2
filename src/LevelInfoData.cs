using UnityEngine;

/// <summary>
/// Holds level rows keyed by Level; Init only builds the base map.
/// </summary>
public class LevelInfoData : TemplateDict<int,LevelInfo>
{
    public override void Init()
    {
        base.Init();

    }
}
