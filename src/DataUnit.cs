/*
 * Shapes for reading unit data. Each Unit bundles three lesson lists, its info, a list of current
 * parts and a live class entry. Lesson, LessonStickerInt and LessonPartList share every field
 * except sticker. There it is a Sticker object, a nullable int and an int respectively. A part
 * links back to its lesson through LessonPartList.
 */
using System.Collections.Generic;

public class DataUnit
{
    public List<Unit> data { get; set; }
}

public class Unit
{
    /// <summary>
    /// lessons, activities and tutors all use the same Lesson shape, so their sticker values must
    /// be JSON objects or null.
    /// </summary>
    public List<Lesson> lessons { get; set; }
    public List<Lesson> activities { get; set; }
    public List<Lesson> tutors { get; set; }
    public InfoUnit info { get; set; }
    public List<CurentPartList> curentPartList { get; set; }

    public Liveclass liveclass { get; set; }
}

public class InfoUnit
{
    public string name { get; set; }
    public string description { get; set; }
    public string nameVi { get; set; }
    public string slug { get; set; }
    public int id { get; set; }
    public bool isActive { get; set; }
    public int levelId { get; set; }
    public string unitCode { get; set; }
    public string descEn { get; set; }
    public string descIndo { get; set; }
    public int week { get; set; }
    /// <summary>
    /// week and weekIndex are plain ints, so a missing value reads as 0.
    /// </summary>
    public int weekIndex { get; set; }
}

public class Lesson
{
    public int id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public bool isActive { get; set; }
    public string slug { get; set; }
    public string imgLearned { get; set; }
    public string imgNLearned { get; set; }
    public int unitId { get; set; }
    public string lessonCode { get; set; }
    public string nameVi { get; set; }
    public UnitInfoInsideALesson unit { get; set; }
    /// <summary>
    /// Newtonsoft cannot turn a JSON number into this object type, so a payload with a numeric
    /// sticker needs one of the variants below.
    /// </summary>
    public Sticker sticker { get; set; }
    public StepVideoCall step { get; set; }
    /// <summary>
    ///  type = 0 : normal, type = 1: super speak lesson, type = 2: live class, type=3: explore
    /// </summary>
    public int type { get; set; }
}

public class LessonStickerInt
{
    public int id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public bool isActive { get; set; }
    public string slug { get; set; }
    public string imgLearned { get; set; }
    public string imgNLearned { get; set; }
    public int unitId { get; set; }
    public string lessonCode { get; set; }
    public string nameVi { get; set; }
    public UnitInfoInsideALesson unit { get; set; }
    /// <summary>
    /// The nullable int accepts a numeric sticker id or null.
    /// </summary>
    public int? sticker { get; set; }
    public StepVideoCall step { get; set; }
    /// <summary>
    ///  type = 0 : normal, type = 1: super speak lesson, type = 2: live class, type=3: explore
    /// </summary>
    public int type { get; set; }
}

public class LessonPartList
{
    public int id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public bool isActive { get; set; }
    public string slug { get; set; }
    public string imgLearned { get; set; }
    public string imgNLearned { get; set; }
    public int unitId { get; set; }
    public string lessonCode { get; set; }
    public string nameVi { get; set; }
    public UnitInfoInsideALesson unit { get; set; }
    /// <summary>
    /// A plain int accepts a numeric sticker but fails on JSON null, and reads 0 when the field is
    /// absent.
    /// </summary>
    public  int sticker { get; set; }
    public StepVideoCall step { get; set; }
    /// <summary>
    ///  type = 0 : normal, type = 1: super speak lesson, type = 2: live class, type=3: explore
    /// </summary>
    public int type { get; set; }
}


public class CurentPartList
{
    public string name { get; set; }
    public string description { get; set; }
    public string slug { get; set; }
    public string imgPart { get; set; }
    public string partCode { get; set; }
    /// <summary>
    /// versionMatch is an int, so a missing value reads as 0.
    /// </summary>
    public int versionMatch { get; set; }
    public int id { get; set; }
    public int lessonId { get; set; }
    public bool isActive { get; set; }
    /// <summary>
    /// Timestamps stay raw strings; no date parsing happens while reading.
    /// </summary>
    public string createdAt { get; set; }
    public string updatedAt { get; set; }
    /// <summary>
    /// song is nullable, while vocabulary and spSentences are plain ints that fail on JSON null.
    /// </summary>
    public int? song { get; set; }
    public int vocabulary { get; set; }
    public int spSentences { get; set; }
    public int position { get; set; }
    /// <summary>
    /// The nested lesson uses LessonPartList, so its sticker must arrive as a number.
    /// </summary>
    public LessonPartList lesson { get; set; }
    public string vietnameseSubtile { get; set; }
    public string target { get; set; }
}
