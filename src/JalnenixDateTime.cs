/*
 * Serializable pair of DateTime values marking when a step starts and when it ends.
 */
using System;

[Serializable]
public class JalnenixDateTime
{
    public DateTime timeStartStep;
    public DateTime timeEndStep;
}
