/*
 * Models a banner response: BannerIxtaNix wraps a result code and DataBanner, which keeps small
 * and big banner lists, each paired with its own dayEdit string.
 */
using System.Collections.Generic;
public class BannerBig
{
    public string index { get; set; }
    public string url { get; set; }
}
public class BannerSmall
{
    public string index { get; set; }
    public string url { get; set; }
}

public class DataBanner
{
    public string dayEditBannerSmall { get; set; }
    public List<BannerSmall> bannerSmall { get; set; }
    public string dayEditBannerBig { get; set; }
    public List<BannerBig> bannerBig { get; set; }
}

public class BannerIxtaNix
{
    public DataBanner dataBanner { get; set; }
    public int resultCode { get; set; }
}
