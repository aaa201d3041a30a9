/// <summary>
/// ACTION_NEXT is 0 and the default; ACTION_PREVIOUS is 1.
/// </summary>
public enum eLiveClassPageAction
{
    ACTION_NEXT,
    ACTION_PREVIOUS,
}
