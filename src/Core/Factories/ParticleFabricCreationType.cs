/*
 * Particle fabric creation modes; Default is the only value and is 0.
 */
namespace Core.Factories
{
    public enum ParticleFabricCreationType
    {
        Default,
    }
}
