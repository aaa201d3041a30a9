/// <summary>Form field telling the server whether the user has placed a package order.</summary>
public static class IsOrderConstants
{
    public const string IS_ORDER = "is_order";
}
