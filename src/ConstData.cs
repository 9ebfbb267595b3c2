/// <summary>
/// Enums shared by the game: panels, UI layers with gapped values, and clothing slots with negative
/// values for a whole suit and for none. Also guide kinds, upgrade panel states, fabrics and
/// gender.
/// </summary>
public enum Panel:int
{
	GamePanel,
	LevelPanel,
	RankPanel,
	ShopPanel,
}

public enum UILayer
{
	None = -1,
    Bottom = 0,
	   Normal = 2,
	      Top = 4,
		Guide = 10,  

	 SystemLockJoy = 12,
	     SystemTip = 14,
		   System = 16,
		  Loading = 18,
		      temp = 22,
		dialogpanel = 24,
	  Photo = 27,
}

public enum ClothType
{
	Suit  = -2,//套装
	None = -1,
    Hair = 0,
    Dress = 1,
    Coat = 2,//外套
    Shirt = 3,
    Trousers = 4,
    Socks = 5,
    Shose = 6,
    Ornament = 7,
}

public enum GuideType
{
	none = -1,

	StaticUIGuide = 0,
	DynamicStaticUIGuide = 1,
	ImageGuide = 6,
}

public enum UpgradePanelState
{
    Opened,
    Moving,
    Closed
}
public enum StuffType
{
    /// <summary>
    /// Starts at 1, so zero is no fabric.
    /// </summary>
    Cotton = 1,
    Silk,
    Wollen,
    ChemicalFiber,
    MixedFabric,
    Leather,
}
public enum Gender
{
    UNKNOW = 0,
    MALE,
    FEMALE,
}
