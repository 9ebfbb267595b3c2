/// <summary>
/// Holds gift rows keyed by their string ID; Init only builds the base map.
/// </summary>
public class GiftInfoData : TemplateDict<string, GiftInfo>
{
    public override void Init()
    {
        base.Init();
    }
}
