/*
 * Nests teacher comment text. TeacherComment holds a list of TeacherCommentData, and each entry
 * keeps a TeacherCommentInfo in vi and in en. Each TeacherCommentInfo maps every skill to a
 * CommentWithStar of five strings, s1 to s5, plus a Summary made of gold, silver and copper
 * strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeacherComment 
{
    public List<TeacherCommentData> data { get; set; }
}

public class TeacherCommentData
{
    public TeacherCommentInfo vi;
    public TeacherCommentInfo en;
}

public class TeacherCommentInfo
{
    public CommentWithStar listen { get; set; }
    public CommentWithStar speak { get; set; }
    public CommentWithStar readwrite { get; set; }
    public CommentWithStar read { get; set; }
    public CommentWithStar write { get; set; }
    public Summary summary { get; set; }
}

public class CommentWithStar
{
    public string s1 { get; set; }
    public string s2 { get; set; }
    public string s3 { get; set; }
    public string s4 { get; set; }
    public string s5 { get; set; }
}

public class Summary
{
    public string gold { get; set; }
    public string silver { get; set; }
    public string copper { get; set; }
}
