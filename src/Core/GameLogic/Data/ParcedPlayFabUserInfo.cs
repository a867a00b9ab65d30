/*
 * Declares an empty class with no members.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.Data
{
    public class ParcedPlayFabUserInfo
    {
    }
}
