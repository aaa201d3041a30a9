/*
 * Five background motion states; STOP is 0, so an unassigned field holds STOP.
 */
namespace Category_LaiTauVuTru
{
    public enum BackgroundMoveType
    {
        STOP,
        MOVING,
        GUILDING,
        STONE_COLLISION,
        SATELITE_COLLISION
    }
}
