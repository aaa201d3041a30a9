/*
 * Identifies the three firework particle effects by launch direction or position.
 */
namespace MiniGameFrameWork
{
    public enum eParticleID
    {
        PARTICLE_FIREWORK_LEFT_RIGHT,
        PARTICLE_FIREWORK_CENTER,
        PARTICLE_FIREWORK_BOTTOM_TOP
    }
}
