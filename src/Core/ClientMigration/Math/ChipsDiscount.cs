namespace Core.ClientMigration.Math
{
	/// <summary>
	/// A discount in percent for buying a number of chips in the range minLevel to maxLevel, both
	/// included; read from title data.
	/// </summary>
	public class ChipsDiscount
	{
		public int minLevel;
		public int maxLevel;
		public float percent;
	}
}
