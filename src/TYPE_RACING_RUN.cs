/// <summary>
/// TURTLE is 0, so an unset racer type is TURTLE.
/// </summary>
public enum TYPE_RACING_RUN
{
    TURTLE,
    SQUIREL,
    BUNNY,
}
