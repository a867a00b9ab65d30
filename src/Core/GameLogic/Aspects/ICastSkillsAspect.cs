using System;
using System.Collections.Generic;
using Core.ComplexValue;
using Core.GameLogic.Configures;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// The skills the owner casts, by PlayFab id.
    /// </summary>
    public interface ICastSkillsAspect : IAspect, IReleasable
    {
        ComplexFloatValue SkillReloadingModificator { get; }
        Action<ISkill, SkillState> OnSkillStateChange { get; set; }

        List<ISkill> GetActiveSkills(bool ignoreConsumables);
        ISkill GetSkill(string skillId);
    }
}
