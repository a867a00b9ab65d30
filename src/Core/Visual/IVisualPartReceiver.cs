using Core.GameLogic.Aspects.Configs.Visual;

namespace Core.Visual
{
	/// <summary>
	/// Takes visual parts (hats, skins) that are shown on top of a unit's body.
	/// </summary>
	public interface IVisualPartReceiver
	{
		void AddVisualPart(IVisualPartConfig partConfig);
		void RemoveVisualPart(IVisualPartConfig partConfig);
	}
}
