/// <summary>
/// Holds score rows keyed by Index; Init adds nothing beyond the base lookup map.
/// </summary>
public class GameScoreInfoData : TemplateDict<int,GameScoreInfo>
{
    public override void Init()
    {
        base.Init();

    }
}
