namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// Explicit values keep serialized rotation choices stable.
    /// </summary>
    public enum SimpleMovableRotationType
    {
        /// <summary>
        /// Не происходит никакого вращения.
        /// </summary>
        NONE,
        
        /// <summary>
        /// Постоянное и прямое вращение до нужного.
        /// </summary>
        CONSTANT = 5,
        
        /// <summary>
        /// Постоянное и прямое вращение до случайного угла. Интервал обновления угла рандомного вращения вложен в конфиг.
        /// </summary>
        RANDOM_CONSTANT = 6,
        
        /// <summary>
        /// Постоянное и прямое вращение, до направления движения. После его достижения - вращение прекращается.
        /// </summary>
        BY_DIRECTION_STATIC = 10,
    }
}
