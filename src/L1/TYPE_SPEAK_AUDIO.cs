namespace L1
{
    /// <summary>
    /// Same name and members as IxtaNix.TYPE_SPEAK_AUDIO but a different type; USER is 0 and the
    /// default.
    /// </summary>
    public enum TYPE_SPEAK_AUDIO
    {
        USER,
        DEFAULT,
        NONE
    }
}
