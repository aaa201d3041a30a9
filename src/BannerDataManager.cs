/// <summary>Holds the last banner and shop replies of the bilingual class home.</summary>
public class BannerDataManager
{
    /// <summary>
    /// Shared single instance; each Update method below replaces one stored reply.
    /// </summary>
    public static BannerDataManager Instance = new BannerDataManager();

    public DataBanner DataBanner;
    public DataBanner DataBannerFlashSale;
    public ShopDataClass DataShop;
    public ShopDataClassFlashSale DataShopFlash;

    public void UpdateDataBanner(DataBanner data)
    {
        DataBanner = data;
        // Only the main banner reply feeds GlobalData.Banners. A null reply or a null bannerBig
        // leaves it as an empty list rather than null.
        GlobalData.Banners = data?.bannerBig ?? new System.Collections.Generic.List<BannerBig>();
    }

    public void UpdateDataBannerFlashSale(DataBanner data)
    {
        // The flash-sale banner is only stored here; unlike UpdateDataBanner, it leaves
        // GlobalData.Banners untouched.
        DataBannerFlashSale = data;
    }

    public void UpdateDataShop(ShopDataClass data)
    {
        DataShop = data;
    }

    public void UpdateDataShopFlash(ShopDataClassFlashSale data)
    {
        DataShopFlash = data;
    }
}
