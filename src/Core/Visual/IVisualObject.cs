using Core.Factories;

namespace Core.Visual
{
	/// <summary>
	/// A pooled visual game object made by the game object factory.
	/// </summary>
	public interface IVisualObject : IVisualTransform, IUseCache
	{
	}
}
