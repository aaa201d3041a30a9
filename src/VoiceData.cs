/*
 * Holds results from two speech-scoring sources. VoiceKidsAPIData has raw and final scores, a star
 * count and an untyped result. ElsaAPIData wraps a success flag around ElsaVoiceDataStructure
 * entries, each with full and partial nativeness scores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VoiceKidsAPIData
{
    public int status { get; set; }
    public float total_score { get; set; }
    public float total_score_raw { get; set; }
    public int star { get; set; }
    public string audio_url { get; set; }
    public int error_code { get; set; }
    public string id { get; set; }
    public object result { get; set; }
}

[Serializable]
public class ElsaAPIData
{
    public bool success { get; set; }
    public List<ElsaVoiceDataStructure> utterance { get; set; }
}

public class ElsaVoiceDataStructure
{
    public float nativeness_score { get; set; }
    public float nativeness_score_partial { get; set; }
}
