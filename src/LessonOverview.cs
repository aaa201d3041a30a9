/*
 * Response carrying a result code and a string-to-string map of lesson text.
 */
using System.Collections.Generic;

public class LessonOverview
{
    public int resultCode { get; set; }
    public LessonOverviewContent data { get; set; }
}
public class LessonOverviewContent
{
    public Dictionary<string, string> textLesson { get; set; }
}
