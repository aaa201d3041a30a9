/// <summary>
/// A live-class topic's status code from the server (ItemTopicLiveClass.status).
/// </summary>
public enum eLiveClassStatus
{
    Comming = 0,
    Live = 1,
    Notification = 2,
    Replay = 3
}
