/// <summary>Events the data layer posts on the global hub once a reply is parsed.</summary>
public static class EventKey
{
    public const EventID ON_DATA_LEVEL_MATH_READY = EventID.ON_DATA_LEVEL_MATH_READY;
}
