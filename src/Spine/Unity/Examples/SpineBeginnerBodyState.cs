/*
 * Three body states a beginner example character can be in.
 */
namespace Spine.Unity.Examples
{
    public enum SpineBeginnerBodyState
    {
        Idle,
        Running,
        Jumping
    }
}
