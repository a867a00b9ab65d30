/*
 * Numeric message type ids; names mark the 1xx values as going to the server and the 2xx values as
 * going to clients.
 */
namespace Core
{
    public class GameServerMsgTypes
    {              
        public const short TO_SERVER_USER_DATA = 101;
        public const short TO_SERVER_USER_LEAVE = 110;
        public const short TO_SERVER_PAUSE_REQUEST = 120;

        public const short TO_CLIENT_SERVER_DATA = 201;
        public const short TO_CLIENT_KICK_MESSAGE = 210;
        public const short TO_CLIENT_INGAME_USERS = 220;

        public const short OnTimeSynch = 1018;
    }
}
