/*
 * Enum of particle kinds, which declares a single value, BLOOD.
 */
namespace Gameplay
{
    public enum ParticleType
    {
        BLOOD,
    }
}
