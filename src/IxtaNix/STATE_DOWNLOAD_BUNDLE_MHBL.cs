/*
 * NONE is 0 here, so an unassigned state is NONE; ERR is 3.
 */
namespace IxtaNix
{
    public enum STATE_DOWNLOAD_BUNDLE_MHBL
    {
        NONE,
        DOWNLOADING,
        DONE,
        ERR,
    }
}
