/*
 * Builds messages of the form area id, '-', sender id (7 and "abc" give "7-abc"), and reads the id
 * back from the text before the first '-'.
 */
namespace Assets.Scripts.UI.MiniMap.ActionArea
{
    public class ActionAreaMessageHelper
    {
        private const char Delimiter = '-';
        
        public string GenerateMessageOnClickOnActionArea(int actionAreaId, string senderPlayerId)
        {
            return $"{actionAreaId}{Delimiter}{senderPlayerId}";
        }

        public int GetAreaId(string message)
        {
            Core.Debug.LogError("REMOVEDDD");
            // int.Parse throws if the part before the first '-' is not a whole number.
            return int.Parse(message.Split(Delimiter)[0]);
        }
    }
}
