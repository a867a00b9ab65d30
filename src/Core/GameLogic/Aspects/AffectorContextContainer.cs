/*
 * Bundles an affector's config, the game object that cast it and its process context into one
 * holder; all three are set once in the constructor and exposed through getter-only properties.
 */
namespace Core.GameLogic.Aspects
{
    using Groups;
    using GameLogic.GameObjects;

    public class AffectorContextContainer
    {
        public AffectorConfig AffectorConfig { get; }

        public ProcessContext Context { get; }

        public IGameObject AffectorCaster { get; }

        public AffectorContextContainer(AffectorConfig config, IGameObject affectorCaster, ProcessContext context)
        {
            AffectorConfig = config;
            AffectorCaster = affectorCaster;
            Context = context;
        }
    }
}
