/*
 * Serializable question holding its clip, its text, the correct answer, the answer choices and a
 * flag for playing answer sounds.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class QuestionRacingRun
{
    public AudioClip clipQuestion;
    public bool isPlaySoundOfAnswer;
    public string question;
    public string answerCorrect;
    public List<AnswerRacingRunDetails> answerList;
}
