/*
 * Robot movement states; MOVELEFT is 0 and the default, and COLLECT is 4.
 */
namespace Lvl5_MayGapThu
{
    public enum RobotState
    {
        MOVELEFT,
        MOVERIGHT,
        MOVEDOWN,
        MOVEUP,
        COLLECT
    }
}
