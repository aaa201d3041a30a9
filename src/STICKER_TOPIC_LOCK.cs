/// <summary>
/// Lock state of a free user's sticker topic: the first topic is open, the others locked.
/// </summary>
public enum STICKER_TOPIC_LOCK
{
    NORMAL = 0,
    DRICT = 1,
}
