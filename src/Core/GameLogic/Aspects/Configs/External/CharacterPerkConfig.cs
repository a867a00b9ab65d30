using Core.GameLogic.Perks;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs.External
{
    /// <summary>
    /// A perk that a character puts on its gun. The game configs' perk list holds these, so the
    /// perk numbers that a gun model reads (as gun perks) find them.
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "CharacterPerk", menuName = "Configs/Perks/CharacterPerk")]
    public class CharacterPerkConfig : BaseGunPerkConfig
    {
    }
}
