/*
 * Two-state play flag; Playing is 0, so it is the default value.
 */
namespace Dichuyentimdo
{
    public enum GameState
    {
        Playing,
        Pause
    }
}
