/*
 * Holds one hero rotation as the backend returns it: the next switch time as a millisecond count
 * and the hero names. PlayFabSimpleJson fills it from a JSON string.
 */
using PlayFab.Json;

namespace SolleTia.BackEnd
{

    // JSON structure:
    /// <summary>
    /// {
    ///        "status":"grantNewRotation",
    ///        "info":{
    ///            "nextRotationTime":906653400000,
    ///            "heroes":["Amon","KingPanda","Kushi"]
    ///        }
    ///    }
    /// 
    ///    {
    ///        "status":"alreadyHasRotation",
    ///        "nextRotationTime":906653751200
    ///    }
    /// 
    ///    {
    ///        "status":"doesntHaveHeroForRotation"
    ///    }
    /// </summary>
    internal class HeroRotationInfo
    {
        public long nextRotationTime;
		public string[] heroes;
		/// <summary>
		/// The field names are the JSON keys this fills, so the info object and the stored
		/// read-only value both deserialize directly.
		/// </summary>
		public static HeroRotationInfo Deserialize(string playFabData)
		{
			return PlayFabSimpleJson.DeserializeObject<HeroRotationInfo>(playFabData);
		}
    }
}
