/// <summary>
/// A lesson's type from the server (lessons[].type); 4 is the teacher video-call lesson (the
/// phone icon on Home_Lesson).
/// </summary>
public enum GameExerciseType
{
    LESSON_VIDEO = 4
}
