using System.Collections.Generic;

namespace Core.ClientMigration.Math
{
	/// <summary>
	/// How many chips unlock each character, by character id; read from title data. A character
	/// that chips don't unlock has the price 0.
	/// </summary>
	public class CharactersUnlockInfo
	{
		public Dictionary<string, int> prices = new Dictionary<string, int>();

		public int GetCharacterUnlockPrice(string characterId)
		{
			return characterId != null && prices != null && prices.TryGetValue(characterId, out int price) ? price : 0;
		}
	}
}
