using System.Collections.Generic;

/// <summary>Reply of the shop routes read by TaskGetShopIxtaNix(FlashSale): the packages on sale.</summary>
public class ShopDataClass
{
    public int resultCode { get; set; }
    public ShopDataInfo data { get; set; }
}

public class ShopDataClassFlashSale
{
    public int resultCode { get; set; }
    public ShopDataInfo data { get; set; }
}

public class ShopDataInfo
{
    public List<ShopItemData> PackageData { get; set; } = new List<ShopItemData>();
}
