/*
 * Settings of a context-based position sifter: a context id, the OnTheBackOfAnObject and
 * DistanceOfAnObject placement settings, and a SampleToNavmesh flag.
 */
namespace Core.GameLogic.GameObjects
{
	public partial class CustomObjectPositionSifterConfig
	{
		public string ContextId;

		public bool OnTheBackOfAnObject;

		public float DistanceOfAnObject;

		public bool SampleToNavmesh;
	}
}
