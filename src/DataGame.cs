/*
 * Shapes for reading one game's content. DataGame wraps a result code and a Data node. Data holds
 * the game's media paths, its questions, answers, characters and selections, and per-platform pack
 * file names. Positions are read straight into Unity Vector3 values from JSON objects with x, y
 * and z fields.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class DataGame
{
    public int resultCode { get; set; }
    public Data data { get; set; }
}

public class Data
{
    public int id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string image { get; set; }
    public string video { get; set; }
    public string sub_video { get; set; }

    public List<Question>        questions { get; set; }
    public List<Answer>          answers   { get; set; }
    /// <summary>
    /// Required.Default lets characters and selections be absent; they are then left null, so
    /// readers must check before iterating.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public List<Character>       characters { get; set; }
    [JsonProperty(Required = Required.Default)]
    public List<AdditionalItems> selections { set; get; }
    
    public string platform_code { get; set; }
    /// <summary>
    /// Each platform's pack file is optional and stays null when the JSON leaves it out.
    /// </summary>
    [JsonProperty(Required = Required.Default)] public string pack_file { get; set; }
    [JsonProperty(Required = Required.Default)] public string pack_file_ios { get; set; }
    [JsonProperty(Required = Required.Default)] public string pack_file_window { get; set; }
    
    public int appearanceTime { get; set; }
    public int rankingTime { get; set; }
}

public class AdditionalItems
{
    public int id { get; set; }
    /// <summary>
    /// Typed as object, index holds whatever JSON value arrives as Newtonsoft reads it, for example
    /// a long for 3 or a string for "3", so readers must check its runtime type.
    /// </summary>
    [JsonProperty(Required = Required.Default)] public object index { get; set; }
    [JsonProperty(Required = Required.Default)] public List<MappingInfo> resource { get; set; }
}

public class MappingInfo
{
    public string image { get; set; }
    public Vector3 localPos { get; set; }
}

public class Character
{
    public int id { get; set; }
    [JsonProperty(Required = Required.Default)] public object index { get; set; }
    public string code { get; set; }
    /// <summary>
    /// One character can carry several positions, unlike a question's single localPos.
    /// </summary>
    public List<Vector3> localPos { get; set; }
    public List<AnimDescription> resource { get; set; }
}

public class AnimDescription
{
    public string status { get; set; }
    public string action { get; set; }
    /// <summary>
    /// When scale is absent it stays 0, not 1.
    /// </summary>
    [JsonProperty(Required = Required.Default)] public float scale { get; set; }
    /// <summary>
    /// targetPos is optional and null when missing.
    /// </summary>
    [JsonProperty(Required = Required.Default)] public List<Vector3> targetPos { get; set; }
    public int map_action { get; set; }
    public float alpha { get; set; }
}

public class Question
{
    public int id { get; set; }
    public Vector3 localPos { get; set; }
    public string image { get; set; }
    public string voice { get; set; }
    public string video { get; set; }
    public string text { get; set; }
}

public class TuDongAm
{
    /// <summary>
    /// A public field rather than a property, keyed by string and mapping each key to a pair of
    /// word lists.
    /// </summary>
    public Dictionary<string, TrueFalse> tuDongAmIspeak;
}

public class TrueFalse
{
    /// <summary>
    /// Both lists start empty, so an entry read without these arrays still has empty lists rather
    /// than null.
    /// </summary>
    public List<string> approximate = new List<string>();
    public List<string> right = new List<string>();
}

public class Answer
{
    /// <summary>
    /// int? lets a missing or null id read as null, where a plain int would read 0 or fail on null.
    /// </summary>
    [JsonProperty(Required = Required.Default)] public int? id { get; set; }
    [JsonProperty(Required = Required.Default)] public object index { get; set; }
    public List<Node> resource { get; set; }
    /// <summary>
    /// radius applies to the whole answer, not to each node in resource.
    /// </summary>
    public float radius { get; set; }
}

public class Node
{
    public List<Vector3> localPos { set; get; }
    public string file_path {get; set;}
    public bool value { get; set; }
    public string voice_path { get; set; }
    public string text { get; set; }
    public int map_action { set; get; }
    /// <summary>
    /// timeout is typed as object, so it takes any JSON value type and readers must check what
    /// arrived.
    /// </summary>
    public object timeout { set; get; }
}
