/// <summary>
/// The server's categoryType codes of the free categories.
/// </summary>
public enum Category_Type
{
    VIDEO = 1,
    STORY = 2,
    GAME = 3,
}
