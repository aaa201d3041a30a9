/*
 * It has no access modifier, so it is internal; up is 0 and the default.
 */
namespace DuaNguaCategory
{
    enum MoveState
    {
        up,
        down,
        none
    }
}
