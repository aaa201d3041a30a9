/// <summary>
/// Explicit values run from 1 to 5, so 0, the default, matches no member.
/// </summary>
public enum eDecoGroup
{
    E_DECO_GROUP_1 = 1,
    E_DECO_GROUP_2 = 2,
    E_DECO_GROUP_3 = 3,
    E_DECO_GROUP_4 = 4,
    E_DECO_GROUP_5 = 5,
}
