using System;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects.Configs
{
  /// <summary>
  /// Конфиг для создания аспектов. Через него под все существующие аспекты создаются конфиги с параметрами для этих аспектов.
  /// Аспекты на уровни добавляются как MonoBehaviour, сами они используются за рамками MonoBehaviour.
  /// </summary>
  public abstract class AspectConfig : Config<IAspect, IGameObject>, IGetType
  {
    /// <summary>
    /// Lets the aspect interface and concrete type be read without knowing the generic arguments.
    /// </summary>
    public abstract Type ObjectInterfaceType { get; }
    public abstract Type ObjectType { get; }
  }
}
