/// <summary>Lean Localization keys of the network error popup.</summary>
public static class LocalizeConstants
{
    public const string TXT_POPUP_TITLE_NETWORK_ERROR = "errorNotify";
    public const string TXT_POPUP_MESSAGE_NETWORK_ERROR = "message/unknownNetworkError";
}
