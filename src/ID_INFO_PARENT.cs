/// <summary>
/// jalnenixKeyInt.idInfoParent values: 1 opens the offer (see PanelAccountDetail).
/// </summary>
public enum ID_INFO_PARENT
{
    DAILY = 1
}
