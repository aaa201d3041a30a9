/*
 * Item kinds; Obstacle is 0, so an unset value means Obstacle, not None.
 */
namespace Dichuyentimdo
{
    public enum ItemType
    {
        Obstacle,
        Bomb,
        Answer,
        None
    }
}
