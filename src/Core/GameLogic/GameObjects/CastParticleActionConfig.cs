namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;
    using Core.Visual.Particles;

    /// <summary>
    /// Кастим партикл в заданном месте
    /// </summary>
    [SerializeConfigInfo("Кастим партикл в заданном месте")]
    [Serializable]
    public class CastParticleActionConfig : ActionConfig
    {
        /// <summary>
        /// Сифтер поворота, в которой будет создаваться объект
        /// </summary>
        [SerializeFieldName("ObjectDirection", "Сифтер поворота, в которой будет создаваться объект")]
        public ContextSiftterIGameObjectConfig ObjectDirection;
        
        /// <summary>
        /// Взять обратный дирекшен
        /// </summary>
        [SerializeFieldName("IsBackDirection", "Взять обратный дирекшен")]
        public Boolean IsBackDirection;

        /// <summary>
        /// Alternative direction source to ObjectDirection; both use the same label text in the
        /// editor, so the field name tells them apart.
        /// </summary>
        [SerializeFieldName("CustomObjectDirection", "Сифтер поворота, в которой будет создаваться объект")]
        public CustomIGameObjectSifterConfig CustomObjectDirection;
        
        /// <summary>
        /// Конфиг партикла который нужно проиграть
        /// </summary>
        [SerializeFieldName("ParticleConfig", "Конфиг партикла который нужно проиграть")]
        public ParticleConfig ParticleConfig;

        /// <summary>
        /// кастим в тумане
        /// </summary>
        [SerializeFieldName("CastInFogOfWar" , " кастим в тумане")]
        public Boolean CastInFogOfWar;
        
        /// <summary>
        /// Экшены,которые будут выполнятся после этого
        /// </summary>
        [SerializeFieldName("PostCreateActions", "Экшены,которые будут выполнятся после этого")]
        [ObjectIsCreated]
        public ActionConfig[] PostCreateActions;

        /// <inheritdoc />
        public override void Use(ProcessContext processContext)
        {
            // Post-create actions share the caller's context; an empty array runs nothing, and a
            // null array throws here.
            foreach (ActionConfig actionConfig in PostCreateActions)
            {
                actionConfig.Use(processContext);
            }
        }
    }
}
