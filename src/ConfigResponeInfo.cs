/*
 * Shapes for reading a configuration response. The data node carries key/value config entries with
 * descriptions, a banner list, an integer enable flag, a theme URL and the server's current time,
 * kept as a raw string.
 */
using System.Collections.Generic;

public class DataConfig
{
    /// <summary>Folder under persistentDataPath that holds downloaded asset bundles.</summary>
    public const string STRING_AB = "AB";
    public NodeDataConfig data { get; set; }
}

public class NodeDataConfig
{
    public List<NodeConfig>     configs { get; set; }
    public List<NodeBanner>     banners { get; set; }
    public int                  enable { get; set; }
    public Themes               themes { get; set; }
    public string               current_time { get; set; }
}

public class NodeConfig
{
    public string key { get; set; }
    public string value { get; set; }
    public string description { get; set; }
}

public class NodeBanner
{
}

public class Themes
{
    public string url   { get; set; }
}
