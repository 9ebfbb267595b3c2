public class UIType
{
    public const string RankPanel = "RankPanel";
    public const string NewCommerPanel = "NewCommerPanel";
    public const string MaterialShopPanel = "MaterialShopPanel";
    public const string PhotographPanel = "PhotographPanel";
    public const string RedeemCodePanel = "RedeemCodePanel";
}
