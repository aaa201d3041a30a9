/// <summary>The in-app package the shop offers and whether the user has ordered one.</summary>
public static class InApp
{
    public static string contentPackageMonth = "month";
    public static int currentVersionIndex;

    /// <summary>True once the server accepted a package order from this user (not a payment).</summary>
    public static bool IsOrder()
    {
        return APIRequest.instance?.buyPackage?.resultCode == 1;
    }
}
