namespace Core.Visual
{
	/// <summary>
	/// Sub-parts of a renderer (groups of its material slots) that can be hidden by id.
	/// </summary>
	public interface IRendererParts
	{
		void SetRenderPartVisibility(string partId, bool hide);

		/// <summary>
		/// Shows every part again.
		/// </summary>
		void Release();
	}
}
