/*
 * Defines lesson data shapes read with Newtonsoft.Json. DataPart pairs a lesson's LessonInfoPart
 * with its list of Part entries, and each Part carries one Step with its video paths.
 * DataPartDetail pairs a part's InfoPart with its Games. Stickers, unit info and StepVideoCall are
 * standalone records. Members marked Required.Default may be missing from the JSON and then keep
 * their default value.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Security.Principal;

#region List UnitInfoInside
public class UnitInfoInsideALesson
{
    public string name { get; set; }
    public string nameVi { get; set; }
    public int id { get; set; }
    public int levelId { get; set; }
    /// <summary>
    /// When the key is absent, unitCode stays null.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public string unitCode { get; set; }
}
#endregion

#region List Sticker
public class Sticker
{
    public int id { get; set; }
    public string filePath { get; set; }
    /// <summary>
    /// voicePath and defaultPos may be absent and then stay null; defaultPos is kept as a raw
    /// string and is not parsed here.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public string voicePath { get; set; }
    public int topicId { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string defaultPos { get; set; }
    public int lessonId { get; set; }
}
#endregion

#region List Step
public class Step
{
    public int partId { get; set; }
    public string video2 { get; set; }
    public string name { get; set; }
    public int id { get; set; }
    public string partCode { get; set; }
    public string video { get; set; }
}
#endregion

#region List StepVideoCall
public class StepVideoCall
{
    public int id { get; set; }
    public string name { get; set; }
    public string video { get; set; }
    public int partId { get; set; }
}
#endregion

#region List Part
public class DataPart
{
    public List<Part> parts { get; set; }
    public LessonInfoPart info { get; set; }
}

public class LessonInfoPart
{
    public int id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string lessonCode { get; set; }
    public string type { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string sticker { get; set; }
}

public class Part
{
    public int id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public bool isActive { get; set; }
    public string slug { get; set; }
    public string imgPart { get; set; }
    public int lessonId { get; set; }
    public string partCode { get; set; }
    /// <summary>
    /// Each part holds a single Step, not a list, and that Step carries both video and video2,
    /// whereas StepVideoCall has only one video.
    /// </summary>
    public Step step { get; set; }
}
#endregion

#region List DataPartDetail
public class DataPartDetail
{
    public List<Games> games { get; set; }
    public InfoPart info { get; set; }
}

public class Games
{
    public string name { get; set; }
    public string description { get; set; }
    public string json { get; set; }
    public int id { get; set; }
    public bool isActive { get; set; }
    public int platformId { get; set; }
    public int partId { get; set; }
    /// <summary>
    /// A game is held twice: json as raw text and jsonObj as a typed Data object. Nothing here
    /// fills one from the other, so code that changes one has to keep the other in step itself.
    /// </summary>
    public Data jsonObj { get; set; }
}

public class InfoPart
{
    public string name { get; set; }
    public string description { get; set; }
    public string slug { get; set; }
    public int id { get; set; }
    public bool isActive { get; set; }
    public int lessonId { get; set; }
    public string imgPart { get; set; }
    public string lessonCode { get; set; }
    public LessonStickerInt lesson { get; set; }
}


#endregion
