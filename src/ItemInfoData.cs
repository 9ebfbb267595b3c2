/// <summary>
/// Holds item rows keyed by ID; Init only builds the base map.
/// </summary>
public class ItemInfoData : TemplateDict<int,ItemInfo>
{
    public override void Init()
    {
        base.Init();

    }
}
