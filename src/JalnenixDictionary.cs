/*
 * Serializable holder for two string-keyed float totals, one for parts and one for lessons.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class JalnenixDictionary
{
    public Dictionary<string, float> dicTotalPart = new Dictionary<string, float>();
    public Dictionary<string, float> dicTotalLesson = new Dictionary<string, float>();
}
