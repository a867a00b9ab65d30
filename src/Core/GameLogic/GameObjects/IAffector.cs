namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// A timed effect keyed by hash, which decides how it combines with repeats.
    /// </summary>
    public interface IAffector
    {
        AffectorConfig Config { get; }
        /// <summary>
        /// The hash is given here and is later read back through AffectorHash.
        /// </summary>
        void Initialize(int hash);
        /// <summary>
        /// Settable, so the time combination rules can rewrite the remaining time.
        /// </summary>
        float RemainingLiveTime { get; set; }
        IGameObject Caster { get; }

        int AffectorHash { get; }
        AffectorTag[] AffectorTags { get; }
        
        /// <summary>
        /// Должен ли наанситель считать стаки или использовать эффект в мульти
        /// </summary>
        int CountStackAffectors { get; set; }
        void Start(IGameObject target, IGameObject caster);
        void Dispose();
        void Update();
        
        /// <summary>
        /// Причмокивает уже наложенный аффектор
        /// </summary>
        void Stack();
    }

    /// <summary>
    /// Client-side hooks for when an affector starts and ends.
    /// </summary>
    public interface IAffectorClientCallback
    {
        void OnStartAtClient(IGameObject target);
        void OnEndAtClient(IGameObject target);
    }
}
