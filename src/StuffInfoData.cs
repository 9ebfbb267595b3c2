/// <summary>
/// Holds stuff rows keyed by string ID; Init only builds the base map.
/// </summary>
public class StuffInfoData : TemplateDict<string, StuffInfo>
{
    public override void Init()
    {
        base.Init();
    }
}
