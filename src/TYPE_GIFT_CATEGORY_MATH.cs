/// <summary>
/// LESSON_CONTENT_LIMIT is 0, so an unassigned value reads as LESSON_CONTENT_LIMIT.
/// </summary>
public enum TYPE_GIFT_CATEGORY_MATH
{
    LESSON_CONTENT_LIMIT,
    LESSON_CAN_LEARN,
    NONE,
}
