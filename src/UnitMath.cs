/*
 * Math course shapes, nested from levels down to parts. DataLevelMath lists LevelMath entries, and
 * DataUnitMath lists UnitMath units, each made of lessons plus InfoMath. DataPartMath pairs
 * InfoMath with PartMath entries, and each part can embed its LessonMathPart and, through that, a
 * UnitMath. PartMath and CheckListMath hold image names, paths and Unity Sprite slots next to the
 * parsed data. LevelMath starts with empty checklist and part lists that code can add to.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

#region List Unit_Math DTO
public class UnitMath
{
    public List<Lesson> lessons { get; set; }
    public InfoMath info { get; set; }
}

public class InfoMath
{
    /// <summary>
    /// title is typed object, so it takes any JSON value: Newtonsoft yields a plain .NET value for
    /// a primitive and a JObject or JArray otherwise, so callers must check which one they got.
    /// </summary>
    public object title { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string descEn { get; set; }
    public string slug { get; set; }
    public string unitCode { get; set; }
    public string nameVi { get; set; }
    public int categoryId { get; set; }
    public int id { get; set; }
    public bool isActive { get; set; }
    public int position { get; set; }
    /// <summary>
    /// createdAt and updatedAt are longs here but object in the lesson, part and level types.
    /// </summary>
    public long createdAt { get; set; }
    public long updatedAt { get; set; }
    public int levelId { get; set; }
    public string thumbnailPath { get; set; }
    public int courseId { get; set; }

    /// <summary>
    /// lessonCode and sticker may be absent and then stay null.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public string lessonCode { get; set; }
    [JsonProperty(Required = Required.Default)]
    public string sticker { get; set; }
}

public class LessonMathPart
{
    public int id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public bool isActive { get; set; }
    public string slug { get; set; }
    public object createdAt { get; set; }
    public object updatedAt { get; set; }
    public string imgLearned { get; set; }
    public string imgNLearned { get; set; }
    public string lessonCode { get; set; }
    public string nameVi { get; set; }
    public object sortLevel { get; set; }
    public object timestamp { get; set; }
    public int position { get; set; }
    public int type { get; set; }
    public UnitMath unit { get; set; }
    public int unitId { get; set; }
}

public class DataUnitMath
{
    public List<UnitMath> data { get; set; }
}

public class PartMath
{
    public string name { get; set; }
    public string description { get; set; }
    public string slug { get; set; }
    public string imgPart { get; set; }
    public string partCode { get; set; }
    public int versionMatch { get; set; }
    public int id { get; set; }
    public int lessonId { get; set; }
    public bool isActive { get; set; }
    public object createdAt { get; set; }
    public object updatedAt { get; set; }
    /// <summary>
    /// Nullable, so a JSON null or a missing key leaves null rather than 0; LevelMath keeps the
    /// same three counts as plain ints.
    /// </summary>
    public int? song { get; set; }
    public int? vocabulary { get; set; }
    public int? spSentences { get; set; }
    public int position { get; set; }
    public LessonMathPart lesson { get; set; }
    public string BG_OFF { get; set; }
    public string BG_ON { get; set; }
    public string LINE { get; set; }
    public string BG_OFF_PATH { get; set; }
    public string BG_ON_PATH { get; set; }
    public string LINE_PATH { get; set; }
    /// <summary>
    /// Sprites are Unity objects; when the payload has no matching keys they stay null until code
    /// assigns them.
    /// </summary>
    public Sprite BG_OFF_SPRITE { get; set; }
    public Sprite BG_ON_SPRITE { get; set; }
    public Sprite LINE_SPRITE { get; set; }
}

public class DataPartMath
{
    public List<PartMath> parts { get; set; }
    public InfoMath info { get; set; }
}

public class LevelMath
{
    public string name { get; set; }
    public string description { get; set; }
    public string slug { get; set; }
    public string levelCode { get; set; }
    public int song { get; set; }
    public int vocabulary { get; set; }
    public int spSentences { get; set; }
    public int levelId { get; set; }
    public int position { get; set; }
    public int id { get; set; }
    public bool isActive { get; set; }
    public object createdAt { get; set; }
    public object updatedAt { get; set; }
    public int courseId { get; set; }
    /// <summary>
    /// freeToPlay and FreeToPlay differ only in case. Newtonsoft matches a key exactly before
    /// trying case-insensitively, so a freeToPlay key fills the int, and the bool stays false
    /// unless code or an exact FreeToPlay key sets it.
    /// </summary>
    public int freeToPlay { get; set; }
    public bool FreeToPlay { get; set; }
    public int wifi { get; set; }
    public bool isWifiOnly { get; set; }
    public int levelNumber { get; set; }
    public List<CheckListMath> viewChecklist { get; set; }
    /// <summary>
    /// Both lists start empty, so code can add to them without a null check, and Newtonsoft's
    /// default handling appends matching JSON items to these existing lists; viewChecklist stays
    /// null if absent.
    /// </summary>
    public List<CheckListMath> ListCheckListMath { get; set; } = new List<CheckListMath>();
    public List<PartMath> listPartMath { get; set; } = new List<PartMath>();
}

/// <summary>A step of a math level's checklist: image names in the MHBL bundle, their paths and sprites.</summary>
public class CheckListMath
{
    public string BG_HINT_OFF { get; set; }
    public string BG_HINT_ON { get; set; }
    public string BG { get; set; }
    public string LOCK { get; set; }
    public string LINE { get; set; }
    public string BG_HINT_OFF_PATH { get; set; }
    public string BG_HINT_ON_PATH { get; set; }
    public string BG_PATH { get; set; }
    public string LOCK_PATH { get; set; }
    public string LINE_PATH { get; set; }
    public Sprite HINT_BG_CHECKLIST_OFF { get; set; }
    public Sprite HINT_BG_CHECKLIST_ON { get; set; }
    public Sprite BG_CHECKLIST { get; set; }
    public Sprite LOCK_CHECKLIST { get; set; }
    public Sprite LINE_CHECKLIST { get; set; }
}

public class DataLevelMath
{
    public List<LevelMath> data { get; set; }
}
#endregion
