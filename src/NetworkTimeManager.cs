/// <summary>Form field with the kind of order the user placed; empty when there is none.</summary>
public static class NetworkTimeManager
{
    public const string TYPE_ORDER = "type_order";

    public static string GetTypeOrder()
    {
        return InApp.IsOrder() ? $"{InApp.contentPackageMonth}_{InApp.currentVersionIndex}" : "";
    }
}
