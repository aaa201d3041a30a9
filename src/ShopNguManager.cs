/*
 * Holds the course package lists in one shared instance. Each cache method replaces its whole
 * list, and a null argument gives an empty list instead of null.
 */
using System.Collections.Generic;

/// <summary>The course packages the bilingual shop offers, kept for its buy buttons.</summary>
public class ShopNguManager
{
    public static ShopNguManager Instance = new ShopNguManager();

    public List<ShopItemData> PackageCource = new List<ShopItemData>();
    public List<ShopItemData> PackageCourceFlashSale = new List<ShopItemData>();

    public void CacheFunctionHandlerPackageCource(List<ShopItemData> packages)
    {
        PackageCource = packages ?? new List<ShopItemData>();
    }

    public void CacheFunctionHandlerPackageCourceFlashSale(List<ShopItemData> packages)
    {
        PackageCourceFlashSale = packages ?? new List<ShopItemData>();
    }
}
