/*
 * Part kinds numbered 0 to 13; Video is 0, while Default is 8 and None is 13.
 */
namespace IxtaNix
{
    public enum PART_TYPE
    {
        Video,
        Vocabulary,
        Reading,
        Speaking,
        Writing,
        Quiz,
        Report,
        Jalnenix_Call,
        Default,
        Karaoke,
        Listening,
        Practice,
        ReadingWriting,
        None
    }
}
