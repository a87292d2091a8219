/*
 * Enumerates an example character's body states: idle, running and jumping.
 */
namespace Spine.Unity.Examples
{
    public enum SpineBeginnerBodyState
    {
        Idle = 0,
        Running,
        Jumping,
    }
}
