/// <summary>
/// Values start at 1, so default(TYPE_NOTIFICATION), which is 0, matches no member.
/// </summary>
public enum TYPE_NOTIFICATION
{
    US_1 = 1,
    US_TET_1 = 2,
    US_TET_2 = 3,
    US_TET_3 = 4,
    US_TET_4 = 5,
    US_TET_5 = 6,
    US_TET_6 = 7,

}
