/// <summary>
/// Lock state of a class sticker topic, as TopicStickerClass returns it: -1 VIP, 0 a free user's
/// first topic, 1 locked.
/// </summary>
public enum EClassTopicLockedStatus
{
    ALLOWED_ALL = -1,
    ALLOWED_CURRENT = 0,
    LOCKED_ALL = 1,
}
