/*
 * Describes a lesson detail payload. DataLessonDetail pairs a result code with HData, which
 * carries media strings, a question list, an answer list and an untyped characters value. Each
 * HJsonAS answer has a radius and a list of HGameData resources, and each resource holds several
 * local positions, a file path and a bool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DataLessonDetail
{
    public int resultCode { get; set; }
    public HData data { get; set; }
}

public class HData
{
    public string name { get; set; }
    public string description { get; set; }
    public string image { get; set; }
    public string video { get; set; }

    public List<HJsonQS> questions { get; set; }
    public List<HJsonAS> answers { get; set; }

    public object characters { get; set; }
}

public class HJsonQS
{
    public int id { get; set; }
    public string voice { get; set; }
    public Vector3 localPos { get; set; }
    public string image { get; set; }
}

public class HJsonAS
{
    public int id { get; set; }
    public float radius { get; set; }

    public List<HGameData> resource { get; set; }
}

public class HGameData
{
    public List<Vector3> localPos { get; set; }
    public string file_path { get; set; }
    public bool value { get; set; }
}
