/*
 * Holds three unrelated response shapes: a device list, sticker topics that each carry their
 * Sticker records, and user settings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class DataListDevice
{
    public List<Devices> devices { get; set; }
}

public class Devices
{
    public string device_id { get; set; }
    public string device_model { get; set; }
    public string os { get; set; }
}

public class DataListStickerTopic
{
    public int id { get; set; }
    public string name { get; set; }
    public string icon { get; set; }
    /// <summary>
    /// icon2 may be missing and then stays null.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public string icon2 { get; set; }
    public int levelUnlock { get; set; }
    public string background { get; set; }
    public List<Sticker> stickers { get; set; }
}

public class DataGetUserSeting
{
    /// <summary>
    /// Each settings key maps to a float array; resultCode is a string here, unlike the int used
    /// elsewhere.
    /// </summary>
    public Dictionary<string,float[]> data { get; set; }
    public string message { get; set; }
    public string resultCode { get; set; }
}
