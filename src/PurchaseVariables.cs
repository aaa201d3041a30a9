/// <summary>
/// The purchase state APIRequest caches (package list, last package order); cleared after an
/// order so the next screen asks the server again.
/// </summary>
public static class PurchaseVariables
{
    public static void Clear()
    {
        if (APIRequest.instance == null) return;
        APIRequest.instance.dataPackage = null;
        APIRequest.instance.buyPackage = null;
    }
}
