/*
 * Serializable data for one answer choice, holding its text and an audio clip, so Unity can show
 * and save it in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class AnswerRacingRunDetails
{
    public string answer;
    public AudioClip Clip;
}
