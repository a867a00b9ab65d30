/*
 * Serializable three-level tree. Each named StateLogic entry holds skills grouped by SkillType,
 * and each group lists SkillConfigs with an integer Priority and additional ConditionConfigs.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.AI
{
	[Serializable]
	public class SkillConfigWithType
	{
		public string Name;
		public StateLogic StateLogic;
		public SkillsWithTypes[] SkillsWithTypes;
	}
	
	[Serializable]
	public class SkillsWithTypes
	{
		public string Name;
		public SkillType SkillType;
		public SkillsWithPriorities[] SkillsWithPriorities;
	}
	
	[Serializable]
	public class SkillsWithPriorities
	{
		public string Name;
		public SkillConfig SkillConfig;
		public int Priority;
		public ConditionConfig[] AdditionalConditions;
	}
}
