/*
 * Shop response: ShopIxtaNix wraps a result code and DataShop, which holds banner and item lists,
 * each paired with a dayEdit string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

/// <summary>
/// Public fields under Serializable, so Unity's serializer and JsonUtility can read this as well as
/// Newtonsoft.
/// </summary>
[System.Serializable]
public class ShopItemData
{
    public int id;
    public string package;
    public string url;
    public string text_sale;
    public string text_time;
    public string text_description;
}

public class BannerShop
{
    public string index { get; set; }
    public string url { get; set; }
}

public class DataShop
{
    public string dayEditBannerShop { get; set; }
    public List<BannerShop> bannerShop { get; set; }
    public string dayEditItemShop { get; set; }
    public List<ShopItemData> itemShop { get; set; }
}

public class ShopIxtaNix
{
    public DataShop dataShop { get; set; }
    public int resultCode { get; set; }

}
