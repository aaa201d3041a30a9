/// <summary>
/// PlayerPrefs keys of integers, used through ToString(); other files write the same names as
/// plain strings.
/// </summary>
public enum JalnenixDataKeyInt
{
    CompleteUnitTrial,
    weekStarted,
    WeeklyStickerCount,
    StickerCheckDay,
    numOfUnlockSticker,
    LevelId,
    level,
}
