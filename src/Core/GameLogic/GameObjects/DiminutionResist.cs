/*
 * Resist type bound to DiminutionResistConfig; all of its behaviour comes from BaseResist.
 */
using Core.GameLogic.Configures;

namespace Core.GameLogic.GameObjects
{
    public class DiminutionResist : BaseResist<DiminutionResistConfig>
    {
    }
}
