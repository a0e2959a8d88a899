/*
 * Holds the game name and home URL, which MainScene fills in.
 */
namespace Common.Managers
{
    public class ConnectionInfoManager : Manager
    {
        public string gameName;
        public string homeURL;
    }
}
