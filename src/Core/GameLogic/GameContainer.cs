/*
 * Holds the per-game services. The constructor creates the factories, user list, pause controller
 * and hit detector. ModeData and InGameTime start unset and are assigned later; TimeController,
 * for example, assigns InGameTime in its Awake.
 */
using Core.GameLogic.GameModes;

namespace Core.GameLogic
{
    public class GameContainer
    {
        public FactoriesContainer Factories { get; }
        public InGameMode ModeData { get; set; }
        public InGameUsersController InGameUsers { get; }
        public InGameTime InGameTime { get; set; }
        public PauseController PauseController { get; }

        public GameObjectHitter GameObjectHitter { get; }

        public GameContainer()
        {
            Factories = new FactoriesContainer();
            InGameUsers = new InGameUsersController();
            PauseController = new PauseController();
            GameObjectHitter = new GameObjectHitter();
        }
    }
}
