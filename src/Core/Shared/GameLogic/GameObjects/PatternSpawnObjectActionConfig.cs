/*
 * Holds the settings, labelled in the inspector as a pattern spawn objects action, for placing
 * objects built from a set of game object configs around a center point. The pattern has two rings
 * described the same way, an outer perimeter and an inner pattern. Each ring has a point count, a
 * radius from the center, an angle step between successive points and a starting angle offset.
 * Further settings choose random rotation, a delay before creation and actions to run afterwards.
 * Each field carries an inspector name and description through its attributes.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.Visual.Particles;
using UnityEngine;
using UnityHelpers.NetworkExtension;

namespace Core.Shared.GameLogic.GameObjects {
  [Serializable]
  [SerializeConfigInfo("Pattern spawn objects action")]
  [ItsCreateIGameObject]
  public class PatternSpawnObjectActionConfig : ActionConfig {
    const float NAVMESH_SEARCH_RADIUS = 2f;

    [SerializeFieldName("Spreads Object Config", "Конфиг создаваемых объектов")]
    [SerializeField]
    public GameObjectConfig[] patternSpawnObjectConfig;

    [SerializeField] [SerializeFieldName("RandomQutarnion", "будем использовать рандомный поворот")]
    public bool RandomRotation;

    #region Настройки генрерации пререметра рисунка 

    [SerializeFieldName("Target position ", "Точка создания рисунка")]
    [SerializeField] public Vector3 centerPos = Vector3.zero;


    [SerializeFieldName("Perimetr points count", "Число точек формирующих периметр")]
    [SerializeField] public int     perimetrPointsCount  = 4;
    [SerializeFieldName("Perimetr radius", "Расстояние от центра до внешней точки периметра")] 
    [SerializeField] public float   perimetrRadius       = 10;
    /// <summary>
    /// Шаг угла, по которому будет вычисляться каждая новая точка рисунка периметра
    /// </summary>
    [SerializeFieldName("Perimetr points generation angle step", "Шаг угла, по которому будет вычисляться каждая новая точка рисунка периметра")]
    [SerializeField] public float   perimetrAngleStep    = 45;
    /// <summary>
    /// Начальное смещение угла, от которого будут отсчитываться шаги
    /// </summary>
    [SerializeFieldName("Perimetr generation angle offset", "Начальное смещение угла, от которого будут отсчитываться шаги")]
    [SerializeField] public float   perimetrStartAngleOffset = 0;
    
    /// <summary>
    /// The inner ring's defaults differ from the perimeter's: radius 7 instead of 10 and start
    /// offset 45 instead of 0, with the same 4 points and 45-degree step.
    /// </summary>
    [SerializeFieldName("Inner pattrn points count", "Число точек формирующих внутренний рисунок")]
    [SerializeField] public int     innernPatternPointsCount  = 4;
    [SerializeFieldName("Perimetr radius", "Расстояние от центра до внешней точки периметра")] 
    [SerializeField] public float   innerPatternRadius        = 7;
    /// <summary>
    /// Шаг угла, по которому будет вычисляться каждая новая точка рисунка
    /// </summary>
    [SerializeFieldName("Inner pattern points generation angle step", "Шаг угла, по которому будет вычисляться каждая новая точка рисунка")]
    [SerializeField] public float   innerPatternAngleStep     = 45;
    /// <summary>
    /// Начальное смещение угла, от которого будут отсчитываться шаги
    /// </summary>
    [SerializeFieldName("Perimetr generation angle offset", "Начальное смещение угла, от которого будут отсчитываться шаги")]
    [SerializeField] public float   innerPatternStartAngleOffset = 45;

    
    #endregion

    /// <summary>
    ///  через сколько объекты будут заспавнены
    /// </summary>
    [SerializeField] public float CreationTime = 0.42f;

    private Quaternion rootRotation    = Quaternion.identity;
    private float seedTime             = 0.1f;

    [ObjectIsCreated]
    [SerializeFieldName("Post Create Actions", "Действия после выполнения")]
    [SerializeField, Space] public ActionConfig[] PostCreateActions;

    private int createdInnerPatternPointsCouter;
    private ProcessContext copyContext;

    public override void Use(ProcessContext context) { }
  }
}
