/*
 * Serializable action config describing a spread. It holds SpreadType and ProjectionType choices,
 * start and final radii, spread time, seed timeout and density per second. It also holds the
 * configs for the spread and centre objects, plus post actions. Its Use override takes a
 * ProcessContext.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.AI;

namespace Core.GameLogic.GameObjects
{
	[Serializable]
	[SerializeConfigInfo("Desctiption action")]
	public class SpreadActionConfig : ActionConfig
	{
		/// <summary>
		/// Values are explicit and non-consecutive (0, 5, 10); Unity stores enums as these numbers,
		/// so existing members must keep them.
		/// </summary>
		public enum SpreadType
		{
			BASE = 0,
			RAY_COLLIDED_CROP = 5,
			IN_CIRCLE = 10
		}

		/// <summary>
		/// ON_NAVMESH is explicitly 4, and serialized data relies on that number.
		/// </summary>
		public enum ProjectionType
		{
			NONE = 0,
			ON_NAVMESH = 4
		}

		private const float DENSITY_BASE = 10f;
		private const float DENSITY_SQUARE_BASE = 10f;
		private const float NAVMESH_SEARCH_RADIUS = 2f;
		
		[SerializeField]
		[Header("Spread options")]
		public SpreadType Type;
		[SerializeField]
		public ProjectionType Projection;
		
		[SerializeField] 
		public float StartRadius;
		
		[SerializeField] 
		public float FinalRadius = 10;

		[SerializeField] 
		public float SpreadTime = 5;

		[SerializeField] 
		public float SeedTimeout = .5f;
		
		[SerializeField] 
		public float DensityPerSecond = 1f;

		[SerializeField] 
		public bool СonstantlyAllocation;

		[SerializeField]
		[ObjectIsCreated]
		[SerializeFieldName("Post Create Actions", "Действия после выполнения")]
		[Space]
		public ActionConfig[] PostCreateActions;
		
		[SerializeField]
		[SerializeFieldName("Spreads Object Config", "Конфиг создаваемых объектов")]
		public GameObjectConfig CreatedSpreadsConfig;
		
		[SerializeField]
		[SerializeFieldName("Center Object Config", "Конфиг объекта в центре (если он другой, или начальный разиус отличается от нуля)")]
		public GameObjectConfig CreatedCenterConfig;

		public override void Use(ProcessContext context)
		{
		}
	}
}
