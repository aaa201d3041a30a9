/// <summary>Number of months of the package the shop offers, sent with the banner request.</summary>
public static class ShopCacheRemote
{
    public static int NumberMonthPackageBuy = 1;
}
