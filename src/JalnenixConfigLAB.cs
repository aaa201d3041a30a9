/*
 * Holds two lab-only switches that let every lesson or every part be treated as passed. Each check
 * is true only when AppConfig reports a lab server and the matching field is YES; on any other
 * server the fields have no effect.
 */
using System;

using UnityEngine;
[Serializable]
public class JalnenixConfigLAB
{
    public ENGLISH_JALNENIX.CONFIG_LAB_PASS_ALL_LESSON PassAllLesson = ENGLISH_JALNENIX.CONFIG_LAB_PASS_ALL_LESSON.NO;
    public ENGLISH_JALNENIX.CONFIG_LAB_PASS_ALL_PART PassAllPart = ENGLISH_JALNENIX.CONFIG_LAB_PASS_ALL_PART.NO;

    public bool isPassAllLesson()
    {
        if (AppConfig.GetInstance().isServerLab() && PassAllLesson.Equals(ENGLISH_JALNENIX.CONFIG_LAB_PASS_ALL_LESSON.YES))
            return true;

        return false;
    }
    public bool isPassAllPart()
    {
        if (AppConfig.GetInstance().isServerLab() && PassAllPart.Equals(ENGLISH_JALNENIX.CONFIG_LAB_PASS_ALL_PART.YES))
            return true;

        return false;
    }
}
