using System.Collections.Generic;

/// <summary>Values shared across screens for the session: the user's flow and the home banners.</summary>
public static class GlobalData
{
    public static string FLOW = "";
    public static List<BannerBig> Banners = new List<BannerBig>();
}
