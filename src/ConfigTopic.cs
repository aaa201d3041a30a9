/// <summary>The topic settings sent with the lesson overview request (form field config_topic).</summary>
public class ConfigTopic
{
    public static ConfigTopic Instance = new ConfigTopic();

    public ConfigTopicData Data = new ConfigTopicData();
}

[System.Serializable]
public class ConfigTopicData
{
    public int levelId;
    public int profileId;
}

public static class ConfigTopicConstants
{
    public const string CONFIG_TOPIC = "config_topic";
}
